using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lair's stud counter: shows the saved studs and shakes when a purchase is denied.
/// </summary>
public class LairUIPiggyBankController : MonoBehaviour
{
    private static LairUIPiggyBankController instance;
    public static LairUIPiggyBankController Instance { get { return instance; } }

    public Text countText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateCount();
    }

    public void UpdateCount()
    {
        countText.text = PersistedData.Instance.StudsCount.ToString();
    }

    public void StudSpendDenied()
    {
        AudioController.Instance.PlayAudio(SfxCategory.UI, (int)UISfx.UiDenied);
        Go.killAllTweensWithTarget(countText.transform);
        Go.to(countText.transform, 0.05f, new GoTweenConfig().localPosition(new Vector3(10f, 0f, 0f), true).setIterations(6, GoLoopType.PingPong));
    }
}
