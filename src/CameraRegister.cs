using UnityEngine;

public class CameraRegister : MonoBehaviour
{
	public AppState associatedAppState;

	#region Lyfe
	/// <summary>
	/// Needs CameraAndGUIManager.Instance set before this Awake, and a Camera here.
	/// </summary>
	private void Awake()
	{
        CameraAndGUIManager.Instance.RegisterCamera(GetComponent<Camera>(), this.associatedAppState);
    }
	#endregion
}
