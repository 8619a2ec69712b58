/*
 * Unity component whose only content is an Inspector-assigned PauseInGame reference.
 */
using UnityEngine;

public class AndroidPause : MonoBehaviour {

	[SerializeField] PauseInGame pauseInGame;

}
