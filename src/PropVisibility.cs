/*
 * Declares an empty StateMachineBehaviour type that can be attached to Animator states.
 */
using UnityEngine;

public class PropVisibility : StateMachineBehaviour {
}
