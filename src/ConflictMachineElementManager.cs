using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scrolling row of the conflict machine: an element per value of an enum (index 0 first),
/// elementDistance apart, wrapping around. The element nearest x = 0 is the active one.
/// </summary>
public class ConflictMachineElementManager : MonoBehaviour
{
    [SerializeField] ConflictMachineElementController elementPrefab;
    [SerializeField] float elementDistance = 2f;

    private List<ConflictMachineElementController> elements;
    private float distance;
    private float autoScrollStart;
    private bool isAutoScrolling;

    public Type conflictElementType { get; private set; }
    public int ElementListCount { get { return elements.Count; } }
    public float ElementDistance { get { return elementDistance; } }

    /// <summary>
    /// Opponents are unlocked as UnlockManager says for the index's microfig; locations and
    /// conflicts for the flag value 2^(index-1).
    /// </summary>
    public void Init(Type type, BuildMethod buildMethod)
    {
        conflictElementType = type;
        elements = new List<ConflictMachineElementController>();
        string[] names = Enum.GetNames(type);
        for (int i = 0; i < names.Length; i++)
        {
            bool isUnlocked;
            if (type == typeof(LocationType))
                isUnlocked = UnlockManager.Instance.IsUnlocked((LocationType)(int)Mathf.Pow(2f, i - 1));
            else if (type == typeof(ConflictType))
                isUnlocked = UnlockManager.Instance.IsUnlocked((ConflictType)(int)Mathf.Pow(2f, i - 1));
            else
                isUnlocked = UnlockManager.Instance.IsOpponentMicrofigUnlocked(Utilities.ConvertCharacterTo(type, i));

            ConflictMachineElementController element = Instantiate(elementPrefab);
            element.transform.SetParent(transform, false);
            element.Init(i, names[i], type, isUnlocked, i * elementDistance);
            elements.Add(element);
        }
        UpdatePositions();
    }

    public void Scroll(float deltaX)
    {
        isAutoScrolling = false;
        distance += deltaX;
        UpdatePositions();
    }

    /// <summary>
    /// Settles the element nearest the centre at x = 0.
    /// </summary>
    public void StopScroll()
    {
        distance = Mathf.Round(distance / elementDistance) * elementDistance;
        UpdatePositions();
    }

    /// <summary>
    /// Scrolls to offset from where this automatic scroll began.
    /// </summary>
    public void AutomaticScroll(float offset)
    {
        if (!isAutoScrolling)
        {
            isAutoScrolling = true;
            autoScrollStart = distance;
        }
        distance = autoScrollStart + offset;
        UpdatePositions();
    }

    public ConflictMachineElementController GetActiveElement()
    {
        ConflictMachineElementController active = null;
        foreach (ConflictMachineElementController element in elements)
            if (active == null || Mathf.Abs(element.transform.localPosition.x) < Mathf.Abs(active.transform.localPosition.x))
                active = element;
        return active;
    }

    /// <summary>
    /// Any unlocked element except index 0, which cannot be confirmed.
    /// </summary>
    public ConflictMachineElementController GetRandomUnlockedElement()
    {
        List<ConflictMachineElementController> unlocked = elements.FindAll(e => e.isUnlocked && e.conflictIndex != 0);
        return unlocked[UnityEngine.Random.Range(0, unlocked.Count)];
    }

    void UpdatePositions()
    {
        foreach (ConflictMachineElementController element in elements)
            element.SetPosition(distance, elements.Count, elementDistance);
    }
}
