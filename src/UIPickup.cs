using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled HUD pickup icon that flies along a randomised Bezier curve to its counter, or sprays away
/// when studs are lost.
/// </summary>
public class UIPickup : Poolable
{
    public PickupType pickupType;                                               //! The pickup type.
    public Sprite pickupSprite;                                                 //! The pickup's GUI sprite.
    public int studValue;                                                       //! How may studs the pickup is worth. Rarely used.     
    public bool loseStuds;                                                      //! Bool to lose studs (used by the GUI 'lose stud' feature).
    public Vector3 startPos;                                                    //! The position that the pickup will travel from.
    public Vector3 targetPos;                                                   //! The position that the pickup wlll travel to.
    public Transform controlPoint1;                                             //! The position of the first control point that will be used by the move coroutine.
    public Transform controlPoint2;                                             //! The position of the second control point that will be used by the move coroutine.
        
    //! Method that initiates the move (coin flying around effect).
    public void Init()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = pickupSprite;
        // Coroutines can't start on an inactive object, so an inactive pickup only gets its
        // sprite.
        if (isActiveAndEnabled)
        {
            StartCoroutine(IEMoveCoin());
        }
    }

    //! Method that will return the target scale of the pickup, based on its type.
    Vector3 GetTargetSize()
    {
        // Unknown types scale to zero and stay invisible.
        Vector3 size = Vector3.zero;
        switch (pickupType)
        {
            case PickupType.Stud:
                size = Vector3.one;
                break;
            case PickupType.Ammo:
                size = Vector3.one * 4f;
                break;
            case PickupType.Blueprint:
                size = Vector3.one * 4f;
                break;
            default:
                break;
        }
        return size;
    }

    IEnumerator IEMoveCoin()
    {
        // Reveals the matching counter before the icon flies there.
        if (!loseStuds) // If we aren't losing studs, update the GUI on ammo/blueprint collection.
        {
            switch (pickupType)
            {
                case PickupType.Ammo:
                    UIPickupManager.Instance.ShowHideAmmoCollected(true);
                    break;
                case PickupType.Blueprint:
                    UIPickupManager.Instance.ShowHideBlueprintsCollected(true);
                    break;
            }
        }

        float t = 0;
        Vector3 controlPointStart = controlPoint1.transform.position;
        Vector3 controlPointEnd = controlPoint2.transform.position;
        Vector3 newScale = transform.localScale;
        float rSpeed = UIPickupManager.Instance.pickupBaseSpeed + Random.Range(UIPickupManager.Instance.speedMultiplierMin, UIPickupManager.Instance.speedMultiplierMax);

        // Setup different variables for losing studs.
        if (loseStuds)
        {
            // For lost studs the path is reversed: starting at the counter and scattering around
            // the second control point.
            startPos = targetPos;
            targetPos = controlPointEnd + new Vector3(Random.Range(-UIPickupManager.Instance.loseStudsSprayFactor, UIPickupManager.Instance.loseStudsSprayFactor), 0, 0);
            newScale *= 3.0f;
            rSpeed = UIPickupManager.Instance.loseStudsBaseSpeed + Random.Range(UIPickupManager.Instance.speedMultiplierMin, UIPickupManager.Instance.speedMultiplierMax);
        }

        // Randomise our control points slightly to give a more random movement arc.
        float rX = Random.Range(UIPickupManager.Instance.curvePointMinX, UIPickupManager.Instance.curvePointMaxX);
        float rY = Random.Range(UIPickupManager.Instance.curvePointMinY, UIPickupManager.Instance.curvePointMaxY);
        float r = Random.value;
        // The control points are pushed in opposite directions, with a random side, so the arc
        // bends either way.
        if (r < 0.5f)
        {
            controlPointStart += new Vector3(rX, rY, 0);
            controlPointEnd -= new Vector3(rX, rY, 0);
        }
        else
        {
            controlPointStart -= new Vector3(rX, rY, 0);
            controlPointEnd += new Vector3(rX, rY, 0);
        }

        
        GetComponent<UnityEngine.UI.Image>().color = Color.white;

        while (t < 1f)
        {
            t += Time.deltaTime * rSpeed;
            Vector3 newPos = Utilities.BezierCurve(startPos, controlPointStart, controlPointEnd, targetPos, UIPickupManager.Instance.pickupMoveCurve.Evaluate(t));
            if (!loseStuds)
            {
                newScale = Vector3.Lerp(Vector3.zero, GetTargetSize(), UIPickupManager.Instance.pickupScaleCurve.Evaluate(t));
            }
            else
            {
                // Shrinks with a random factor each frame, so lost studs fade out at uneven rates.
                newScale = Vector3.Lerp(newScale, Vector3.zero, t * Random.value);
            }
            transform.position = newPos;
            transform.localScale = newScale;
            yield return null;
        }

        // Counters are increased only on arrival so the number changes as the icon lands.
        if (!loseStuds) // If we aren't losing studs, update counter values.
        {
            switch (pickupType)
            {
                case PickupType.Stud:
                    UIPickupManager.Instance.GuiStudCount += studValue;
                    break;
                case PickupType.Ammo:
                    UIPickupManager.Instance.GuiAmmoCount += 1;
                    break;
                case PickupType.Blueprint:
                    UIPickupManager.Instance.GuiBlueprintCount += 1;
                    break;
                default:
                    break;
            }
        }
        ReturnToPool();
    }
}
