using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the legal container, sliding in with one policy's panel, or slides it out and hides it.
/// Sits beside the CharacterSetSelectionManager, whose legalControllerInTransition stays true
/// while it moves.
/// </summary>
public class LegalController : MonoBehaviour
{
    public Transform container;
    /// <summary>
    /// Indexed by PolicyType.
    /// </summary>
    public GameObject[] policyPanels;
    public Vector3 shownLocalPosition;
    public float slideDuration = 0.25f;

    private Vector3 hiddenLocalPosition;
    private bool isShown;
    private CharacterSetSelectionManager manager;

    void Awake()
    {
        manager = GetComponent<CharacterSetSelectionManager>();
        hiddenLocalPosition = container.localPosition;
    }

    public void DisplayPolicy(PolicyType policyType)
    {
        for (int i = 0; i < policyPanels.Length; i++)
            policyPanels[i].SetActive(i == (int)policyType);
        isShown = true;
        container.gameObject.SetActive(true);
        Slide(shownLocalPosition);
    }

    public void HideContainer()
    {
        if (isShown)
        {
            isShown = false;
            Slide(hiddenLocalPosition);
        }
    }

    void Slide(Vector3 target)
    {
        StopAllCoroutines();
        StartCoroutine(Move(target));
    }

    IEnumerator Move(Vector3 target)
    {
        manager.legalControllerInTransition = true;
        Go.killAllTweensWithTarget(container);
        yield return StartCoroutine(Go.to(container, slideDuration, new GoTweenConfig().localPosition(target, false).setEaseType(GoEaseType.SineInOut)).waitForCompletion());
        manager.legalControllerInTransition = false;
        container.gameObject.SetActive(isShown);
    }
}
