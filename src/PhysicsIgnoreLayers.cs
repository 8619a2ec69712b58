/*
 * Declares a MonoBehaviour component that can be attached to scene objects.
 */
using UnityEngine;

public class PhysicsIgnoreLayers : MonoBehaviour
{

    void Awake()
    {
    }
}
