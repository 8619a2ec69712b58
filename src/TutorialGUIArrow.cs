/*
 * Plays a one-shot tutorial arrow: started from Start, it rises 750 units while fading to clear,
 * then destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialGUIArrow : MonoBehaviour
{
    public AnimationCurve movementCurve;
    public float movementSpeed = 0.75f;

    void Start()
    {
        StartCoroutine(MoveArrow());
    }

    IEnumerator MoveArrow()
    {
        float t = 0f;
        Vector3 startPos = transform.localPosition;
        Vector3 endPos = startPos + new Vector3(0f, 750, 0f);
        Color startColor = transform.GetComponent<Image>().color;
        while (t < 1f)
        {
            // At the default speed of 0.75 the loop takes about 1.33 seconds; one curve value
            // drives both movement and fade, keeping them in step.
            t += Time.deltaTime * movementSpeed;
            Vector3 newPos = Vector3.Lerp(startPos, endPos, movementCurve.Evaluate(t));
            transform.GetComponent<RectTransform>().localPosition = newPos;
            Color newColor = Color.Lerp(startColor, Color.clear, movementCurve.Evaluate(t));
            transform.GetComponent<Image>().color = newColor;
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
