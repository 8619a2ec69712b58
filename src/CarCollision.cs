/*
 * When an object tagged Player enters this trigger, both the player and villain cars play their
 * hit animation.
 */
using UnityEngine;

public class CarCollision : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            LevelManager.Instance.playerCar.animationManager.TriggerHitAnimation();
            LevelManager.Instance.villainCar.animationManager.TriggerHitAnimation();
        }
    }
}
