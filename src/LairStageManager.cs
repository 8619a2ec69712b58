using UnityEngine;

/// <summary>
/// Holds the lair's vehicle and camera and sends the vehicle from node to node.
/// </summary>
public class LairStageManager : MonoBehaviour
{
    private static LairStageManager instance;
    public static LairStageManager Instance { get { return instance; } }

    public LairVehicleController vehicle;
    public Camera lairCamera;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Undoes the vehicle's special move at its current node first.
    /// </summary>
    public void DriveVehicle(LairNodeController node)
    {
        vehicle.ResetSpecialMove(0.3f);
        vehicle.Drive(node);
    }
}
