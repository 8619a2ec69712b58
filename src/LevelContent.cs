/*
 * Runs one level segment. Each OnDoUpdate places at most one pooled ContentElement at the next
 * dummy anchor and returns at most one element that has moved behind z -15 to its pool. It then
 * runs the update callbacks its elements registered. Elements register their reset and update
 * methods here, and OnDoReset clears the segment's counters and calls every registered reset.
 * Dismiss moves the segment back, tells its ContentSequence, returns the remaining elements over
 * later frames and reports stunt and obstacle counts through MMFlurry.
 */
using System.Collections;
using System;
using UnityEngine;

public class LevelContent : MonoBehaviour
{
    public Transform[] contentDummies;
	public PickupType[] typeOfAdvancedPickups;

	protected Transform cachedTransform;
	protected ContentSequence parentSequence;

	Vector3 initialPosition;

	int insertContentElementIndex;
	int dismissContentElementIndex;
	ContentElement[] contentElements;
	Action DoUpdate;
	Action DoReset;

	bool containsStuntTriggers;
	int stuntsTriggeredCount;

    int obstaclesHit;

    public virtual Transform CachedTransform
	{
		get { return cachedTransform; }
	}

    private int pickupTypesIndex;

	void Awake()
	{
		cachedTransform = transform;
		initialPosition = CachedTransform.position;

		// One slot per dummy anchor; slot i holds the element placed at contentDummies[i].
		contentElements = new ContentElement[contentDummies.Length];
	}

	void Start()
	{
		// Passing true includes inactive children, so elements built into the segment itself
		// register, as well as pooled ones added later.
		foreach (ContentElement contentElement in GetComponentsInChildren<ContentElement>(true))
		{
			contentElement.RegisterActionMethods(this);
		}
	}

	public void SetParentSequence(ContentSequence contentSequence)
	{
		parentSequence = contentSequence;
	}

	public virtual void Dismiss()
	{
		ResetPosition();

		if (parentSequence != null)
		{
			parentSequence.ChildContentDismissed();
			// Cleared so a second Dismiss does not count against the same sequence twice.
			parentSequence = null;
		}

		StartCoroutine(DismissRemainingContentElements());

        if (containsStuntTriggers)
            MMFlurry.Instance.StuntContentSegmentDismissed(this.name, stuntsTriggeredCount);

        if (obstaclesHit > 0)
            MMFlurry.Instance.ObstaclesHit(this.name, obstaclesHit);
	}

    #region external callbacks

    public void OnDoUpdate()
    {
        if (insertContentElementIndex < contentDummies.Length)
        {
            Transform anchor = contentDummies[insertContentElementIndex];
            
            // The anchor's tag selects which pool supplies the element.
            ContentElement contentElement = (ContentElement)PoolManager.instance.GetPoolable(anchor.tag);
            contentElement.transform.SetParent(cachedTransform, false);
            contentElement.transform.localPosition = anchor.localPosition;
            contentElement.transform.localRotation = anchor.localRotation;
            contentElement.transform.localScale = anchor.localScale;
            
            contentElement.RegisterActionMethods(this);
            // Reset after registration so the element starts from its default state each time it
            // is reused.
            contentElement.DoReset();
            
            contentElements[insertContentElementIndex] = contentElement;
            insertContentElementIndex++;
        }

		// Elements leave in placement order, so a BlockingHero in the current slot holds back
		// every later slot until Dismiss returns them.
		if (dismissContentElementIndex < contentDummies.Length && contentElements[dismissContentElementIndex].GetType() != typeof(BlockingHero))
		{
			if (contentElements[dismissContentElementIndex].transform.position.z < - 15f)
			{
				contentElements[dismissContentElementIndex].UnregisterActionMethods(this);
				contentElements[dismissContentElementIndex].ReturnToPool();
				contentElements[dismissContentElementIndex] = null;

				dismissContentElementIndex++;
			}
		}

		if (DoUpdate != null) DoUpdate();
	}

	public PickupType GetPickupType()
	{
		// With two configured types, the third and later calls return Ammo until OnDoReset.
		if (pickupTypesIndex < typeOfAdvancedPickups.Length)
			return typeOfAdvancedPickups[pickupTypesIndex++];
		else
			return PickupType.Ammo;
	}

	public void OnDoReset()
	{
		stuntsTriggeredCount = 0;
        obstaclesHit = 0;
		containsStuntTriggers = false;
		// dismissContentElementIndex is not rewound here; DismissRemainingContentElements sets it
		// to 0 when it finishes.
		insertContentElementIndex = 0;
		pickupTypesIndex = 0;
		if (DoReset != null)
			DoReset();
	}

	public void StuntTriggered()
	{
		stuntsTriggeredCount++;
		LevelManager.Instance.StuntTriggered(stuntsTriggeredCount);
	}

    public void ObstacleHit()
    {
        obstaclesHit++;
    }

	public void MarkAsStuntSegment()
	{
		containsStuntTriggers = true;
	}

    #endregion

    public void ResetPosition()
	{
		cachedTransform.localPosition = initialPosition;
	}

    IEnumerator DismissRemainingContentElements()
    {
        // Elements are placed in order, one per frame, so the first empty slot ends the placed ones.
        while (dismissContentElementIndex < contentDummies.Length && contentElements[dismissContentElementIndex] != null)
        {
            contentElements[dismissContentElementIndex].UnregisterActionMethods(this);
            contentElements[dismissContentElementIndex].ReturnToPool();
            contentElements[dismissContentElementIndex] = null;

            dismissContentElementIndex++;

            yield return null;
        }

        // Rewound only after the last element is returned, ready for the segment's next use.
        dismissContentElementIndex = 0;
    }

    #region registration methods

    public void RegisterDoUpdate(Action childDoUpdate)
	{
		// Adding the same method twice makes it run twice; removing it once removes one copy.
		DoUpdate += childDoUpdate;
	}

	public void RegisterDoReset(Action childDoReset)
	{
		DoReset += childDoReset;
	}

	public void UnregisterDoUpdate(Action childDoUpdate)
	{
		DoUpdate -= childDoUpdate;
	}

	public void UnregisterDoReset(Action childDoReset)
	{
		DoReset -= childDoReset;
	}

    #endregion
}
