using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Showdown danger-zone marker that follows the villain and turns to the danger colour while the
/// villain is locked on.
/// </summary>
public class TutorialGUIShowdown : MonoBehaviour
{
    public Color actionPassiveZoneColor = Color.white;              //! The colour of the action zone when the villain is not locked on.
    public Color actionDangerZoneColor = Color.red;                 //! The colour of the action zone when the villain IS locked on.
    public float colorTransitionSpeed = 2.5f;                       //! How fast to play the action zone colour change.

    [Range(0f, 1f)]
    public float actionZoneAlphaHigh = 0.25f;                       //! How strong the alpha of the action zone should be when it is 'high'
    [Range(0f, 1f)]
    public float actionZoneAlphaLow = 0.1f;                         //! How weak the alpha of the action zone should be when it is 'low'
    public float actionZoneFlashSpeed = 0.85f;                      //! How fast the action zone should flash/pulse.

    public GameObject attackButton;
    /// <summary>
    /// These two flags ensure a colour transition starts once per lock-on change instead of every
    /// frame.
    /// </summary>
    bool canUpdateDangerColor;                                      //! Whether we can update the color of the action zone.
    bool canUpdatePassiveColor;                                     //! Whether we can update the color of the action zone.
    private static TutorialGUIShowdown instance;                    //! Singleton instance.
    public AnimationCurve flashCurve;

    Color actionZoneColor;                                          //! The actual colour of the action zone. Set by the ColorLerp coroutine.
    Color highColor;                                                //! The actual 'high' colour of the zone's alpha. Set by the ColorLerp coroutine.
    Color lowColor;                                                 //! The actual 'low' colour of the zone's alpha. Set by the ColorLerp coroutine.

    UnityEngine.UI.Image actionZone;                                //! Instance of the image for the action zone, to make it easier to work with.

    public static TutorialGUIShowdown Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // The latest instance always wins.
        instance = this;
        actionZone = transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
    }

    void Update()
    {
        if (LevelManager.Instance.gameState == GameState.Showdown)
        {
            Vector3 villainPos = LevelManager.Instance.villainCar.carTransform.position;
            // Pinned just above the ground so the marker stays flat under the villain.
            villainPos.y = 0.1f;
            transform.position = villainPos;

            if (LevelManager.Instance.villainCar.IsLockedOnTarget)
            {
                if (!canUpdateDangerColor)
                {
                    canUpdateDangerColor = true;
                    canUpdatePassiveColor = false;
                    StartCoroutine(ColorLerp(actionPassiveZoneColor, actionDangerZoneColor, colorTransitionSpeed));
                }
            }
            else
            {
                if (!canUpdatePassiveColor)
                {
                    canUpdatePassiveColor = true;
                    canUpdateDangerColor = false;
                    StartCoroutine(ColorLerp(actionDangerZoneColor, actionPassiveZoneColor, colorTransitionSpeed));
                }
            }
        }
    }

    /// <summary>
    /// Only updates the high and low colours; the pulse coroutine reads them each frame.
    /// </summary>
    IEnumerator ColorLerp(Color from, Color to, float speed = 5)
    {
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            actionZoneColor = Color.Lerp(from, to, t);
            highColor = new Color(actionZoneColor.r, actionZoneColor.g, actionZoneColor.b, actionZoneAlphaHigh);
            lowColor = new Color(actionZoneColor.r, actionZoneColor.g, actionZoneColor.b, actionZoneAlphaLow);
            yield return null;
        }
    }

    public void ShowTutorial(bool visible = true)
    {
        if (visible)
        {
            StartCoroutine(IEShowTutorialActionZone());
        }
        else
        {
            actionZone.enabled = visible;
        }
    }

    //! Coroutine that fades in and pulses the action zone sprite.
    IEnumerator IEShowTutorialActionZone()
    {
        actionZone.enabled = true;
        float t = 0f;
        Color currentColor = actionZone.color;

        while (t < 1f)
        {
            t += Time.deltaTime;
            // Fades in over about one second toward the high colour.
            Color targetColor = Color.Lerp(currentColor, highColor, t);
            actionZone.color = targetColor;
            yield return null;
        }

        t = 0;
        // Pulses between high and low alpha until the showdown ends, then hides.
        while (LevelManager.Instance.gameState == GameState.Showdown)
        {
            while (t < 1f)
            {
                t += Time.deltaTime * actionZoneFlashSpeed;
                Color targetColor = Color.Lerp(highColor, lowColor, flashCurve.Evaluate(t));
                actionZone.color = targetColor;
                yield return null;
            }
            t = 0f;
            yield return null;
        }

        actionZone.enabled = false;
    }

}
