using UnityEngine;

/// <summary>
/// Shape of a ramp the player car drives up: height gained per unit of z, pitch in degrees.
/// </summary>
public class Ramp : MonoBehaviour
{
    public float slope;
    public float angle;
    public bool rotatedBoxCollider;
    public float yMinOffset;
}
