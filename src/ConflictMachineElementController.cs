/*
 * Places one selectable element on the conflict machine's wrapping strip and shows the matching
 * mesh. Init stores the element's index, name, enum type, lock state and start offset, then
 * LoadMesh activates only the child whose enum value matches the index; SetPosition places the
 * element for a given scroll distance, wrapping it around the strip.
 */
using System;
using UnityEngine;

public class ConflictMachineElementController : MonoBehaviour
{
    [SerializeField]
    private TextMesh textMesh;
    [SerializeField]
    private LairConflictMachineElement[] elements;

    /// <summary>
    /// Copy of the local position taken at Init; only x is changed afterwards.
    /// </summary>
    private Vector3 position;

    public int conflictIndex { get; private set; }

    public string conflictName { get; private set; }

    public Type conflictElementType { get; private set; }

    public bool isUnlocked { get; private set; }

    public LairConflictMachineElement conflictElement { get; private set; }

    public float startPosX { get; private set; }

    public void Init(int conflictIndex, string conflictName, Type conflictElementType, bool isUnlocked, float startPosX)
    {
        this.conflictIndex = conflictIndex;
        this.conflictName = conflictName;
        this.conflictElementType = conflictElementType;
        this.isUnlocked = isUnlocked;
        this.startPosX = startPosX;

        this.position = this.transform.localPosition;
        LoadMesh();
    }

    /// <summary>
    /// Wraps x into [-half, half) of the strip: with 5 elements 2 apart the strip is 10, so
    /// distance 7 and startPosX 2 give Repeat(14,10)-5 = -1.
    /// </summary>
    public void SetPosition(float distance, int elementCount, float elementDistance)
    {
        var length = elementCount * elementDistance;
        var halfLength = length / 2;

        position.x = Mathf.Repeat(distance + startPosX + halfLength, length) - halfLength;

        transform.localPosition = position;
        
    }

    private void LoadMesh()
    {
        textMesh.text = conflictName;
        // Index 0 activates nothing and leaves conflictElement unset.
        if (conflictIndex != 0)
        {
            for (var i = 0; i < elements.Length; i++)
            {
                if (conflictElementType == typeof(SuperHero) || conflictElementType == typeof(Villain))
                {
                    // Which side's enum is compared comes from
                    // ConflictManager.Instance.playingAsVillain at this moment, not from
                    // conflictElementType.
                    if (ConflictManager.Instance.playingAsVillain)
                    {
                        if ((int) elements[i].superHero == conflictIndex)
                        {
                            conflictElement = elements[i];
                        }
                        elements[i].SetActive((int)elements[i].superHero == conflictIndex, GetElementState());
                    }
                    else
                    {
                        if ((int)elements[i].villain == conflictIndex)
                        {
                            conflictElement = elements[i];
                        }
                        elements[i].SetActive((int)elements[i].villain == conflictIndex, GetElementState());
                    }
                }
                    
                if (conflictElementType == typeof(LocationType))
                {
                    // Location and conflict enums are matched as bit flags: index 1 gives 1, 2
                    // gives 2, 3 gives 4.
                    if ((int) elements[i].locationType == (int) Mathf.Pow(2f, conflictIndex - 1))
                    {
                        conflictElement = elements[i];
                    }
                    elements[i].SetActive((int)elements[i].locationType == (int)Mathf.Pow(2f, conflictIndex - 1), GetElementState());
                }
                if (conflictElementType == typeof(ConflictType))
                {
                    if ((int) elements[i].conflictType == (int) Mathf.Pow(2f, conflictIndex - 1))
                    {
                        conflictElement = elements[i];

                    }
                    elements[i].SetActive((int) elements[i].conflictType == (int) Mathf.Pow(2f, conflictIndex - 1),
                        GetElementState());
                }
            }
        }
    }

    private ElementState GetElementState()
    {
        if (isUnlocked)
        {
            return ElementState.Unlocked;
        }
        else
        {
            return ElementState.Locked;
        }
    }
}
