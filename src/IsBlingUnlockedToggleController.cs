/*
 * Shows or hides the sprites and 2D colliders on this same object to match whether one bling item
 * is unlocked. The state is polled every frame, so an unlock made elsewhere shows up on the next
 * frame.
 */
using UnityEngine;

public class IsBlingUnlockedToggleController : MonoBehaviour
{
    [SerializeField] Bling blingType;

    SpriteRenderer[] sprites;
    Collider2D[] colliders;


    void Awake()
    {
        sprites = GetComponents<SpriteRenderer>();
        colliders = GetComponents<Collider2D>();
    }

    void Update ()
    {
        bool blingUnlocked = UnlockManager.Instance.IsBlingUnlockd(blingType);
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].enabled = blingUnlocked;
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = blingUnlocked;
        }

    }
}
