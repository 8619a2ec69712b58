/*
 * Animates a UI panel in or out in three stages inside one coroutine. Showing slides the panel
 * from hidePosition to showPosition while the splash grows in, then slides the trail in, then
 * stretches the text background. Hiding runs these stages in reverse order. Each stage lasts about
 * 1/speed seconds, so speed must be positive or the loops never end.
 */
using UnityEngine;
using System.Collections;

public class UIShowHide : MonoBehaviour
{
    public Transform trailTransform;
    public Vector3 trailOnEnterTarget;
    public Vector3 trailOnExitTarget;

	public Transform splashTransform;
	public Transform textBackground;
	public Vector3 showPosition;
	public Vector3 hidePosition;
	public float speed;

	public void Show(bool instant=false)
	{
		// An earlier show or hide still running would write the same transforms each frame.
		StopAllCoroutines();
		StartCoroutine(ShowOrHide(true, instant));
	}

	public void Hide(bool instant=false)
	{
		StopAllCoroutines();
		// Coroutines cannot start on an inactive object, so hiding a disabled panel only cancels
		// any running sequence.
		if( isActiveAndEnabled )
			StartCoroutine( ShowOrHide( false, instant ) );
	}

	private IEnumerator ShowOrHide(bool visible, bool instant=false)
	{
		var t = 0f;

		// Instant mode moves only the panel; the splash, trail and text background keep their
		// current scale and position.
		if(instant)
		{
			if(visible)
				transform.localPosition = showPosition;
			else
				transform.localPosition = hidePosition;
		}
		else
		{
			if(visible)
			{
				splashTransform.localScale = Vector3.zero;
				textBackground.localScale = Vector3.zero;
                trailTransform.localPosition = trailOnExitTarget;

				// On the last frame t can pass 1, but Lerp clamps it, so the panel ends exactly at
				// showPosition.
				while( t < 1.0f )
				{
					t += Time.deltaTime * speed;

					transform.localPosition = Vector3.Lerp( hidePosition, showPosition, t );
					// The splash lerps toward a target that falls from 4 to 1. At t = 0.5 the
					// target is 2.5 and the scale 1.25; the scale peaks near 1.33 at t = 2/3 and
					// then settles to 1.
					splashTransform.localScale = Vector3.Lerp( Vector3.zero, Vector3.Lerp( Vector3.one * 4f, Vector3.one, t ), t );

					yield return null;
				}

                t = 0f;

                while (t < 1.0f)
                {
                    t += Time.deltaTime * speed;

                    trailTransform.localPosition = Vector3.Lerp(trailOnExitTarget, trailOnEnterTarget, t);

                    yield return null;
                }

                t = 0f;

                while (t < 1.0f)
				{
					t += Time.deltaTime * speed;

                    // Only x is scaled, on the same overshoot curve with a 3-to-1 target: x peaks
                    // at 1.125 at t = 0.75 and ends at 1.
                    textBackground.localScale = new Vector3( Mathf.Lerp( 0f, Mathf.Lerp( 3f, 1f, t ), t ), 1f, 1f );
                    
					yield return null;
				}
			}
			else
			{
                // The trail snaps to its entered spot first, so it slides out from there even if
                // it was mid-animation.
                trailTransform.localPosition = trailOnEnterTarget;

                while (t < 1.0f)
				{
					t += Time.deltaTime * speed;

                    // This works out to x = (1 + 2t)(1 − t), which rises to 1.125 at t = 0.25 and
                    // then falls to 0.
                    textBackground.localScale = new Vector3( Mathf.Lerp( Mathf.Lerp( 1f, 3f, t ), 0f, t ), 1f, 1f );

					yield return null;
				}

                t = 0f;

                while (t < 1.0f)
                {
                    t += Time.deltaTime * speed;
                    
                    trailTransform.localPosition = Vector3.Lerp(trailOnEnterTarget, trailOnExitTarget, t);
                    
                    yield return null;
                }

                t = 0f;

                while (t < 1.0f)
				{
					t += Time.deltaTime * speed;

					transform.localPosition = Vector3.Lerp( showPosition, hidePosition, t );
					splashTransform.localScale = Vector3.Lerp( Vector3.Lerp( Vector3.one, Vector3.one * 4f, t ), Vector3.zero, t );

					yield return null;
				}
			}
		}
	}
}
