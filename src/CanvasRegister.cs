using UnityEngine;

public class CanvasRegister : MonoBehaviour
{
    public AppState associatedAppState;

    #region Lyfe
    /// <summary>
    /// Needs CameraAndGUIManager.Instance set before this Awake, and a Canvas here.
    /// </summary>
    private void Awake()
    {
        CameraAndGUIManager.Instance.RegisterCanvas(GetComponent<Canvas>(), this.associatedAppState);
    }
    #endregion
}
