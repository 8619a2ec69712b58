/*
 * Hands out LevelContent pieces one at a time and counts them back as they are dismissed. The
 * array is chosen by whether the player is a villain or by which hero is selected. When every
 * piece handed out so far has been dismissed, it calls the callback given to Initialize, so
 * Initialize must run first. Reset rewinds the counters for reuse.
 */
using System;
using UnityEngine;

[Serializable]
public class ContentSequence
{
	public string name;
	public bool isCharacterSpecific;
	public LevelContent[] levelContents;
	public LevelContent[] batmanContent;
	public LevelContent[] robinContent;
	public LevelContent[] theFlashContent;
	public LevelContent[] villainContent;

	int contentIndex;
	int contentDismissed;
	bool hasEnded;

    public bool HasEnded { get { return hasEnded; } }

    Action<ContentSequence> freeContentSequenceCallback;

    public void Initialize(Action<ContentSequence> freeContentSequenceCallback)
    {
		this.freeContentSequenceCallback = freeContentSequenceCallback;
	}
    
	/// <summary>
	/// Must only be called while HasEnded is false. One index is shared by all arrays, so a
	/// character-specific sequence reads the array for the current selection at that position.
	/// </summary>
	public LevelContent NewLevelContent()
	{
        LevelContent levelContent = null;

        int maxCount = 0;

        if (isCharacterSpecific)
        {
            if(ConflictManager.Instance.playingAsVillain)
            {
                levelContent = villainContent[contentIndex];
                maxCount = villainContent.Length;
            }
            else
            {
                switch (ConflictManager.Instance.superHero)
                {
                    case SuperHero.Batman:
                        levelContent = batmanContent[contentIndex];
                        maxCount = batmanContent.Length;
                        break;
                    case SuperHero.Robin:
                        levelContent = robinContent[contentIndex];
                        maxCount = robinContent.Length;
                        break;
                    case SuperHero.TheFlash:
                        levelContent = theFlashContent[contentIndex];
                        maxCount = theFlashContent.Length;
                        break;
                }
            }
        }
        else
        {
            levelContent = levelContents[contentIndex];
            maxCount = levelContents.Length;
        }

        levelContent.SetParentSequence(this);

		contentIndex++;
		// With three pieces, the third call sets HasEnded.
		if (contentIndex == maxCount)
			hasEnded = true;

		return levelContent;
	}

	public void Reset()
	{
		contentIndex = 0;
		contentDismissed = 0;
		hasEnded = false;
	}

	public void ChildContentDismissed()
	{
		contentDismissed++;
		// Compares against pieces handed out so far, not the array length. If two of three have
		// been handed out, the second dismissal already fires the callback.
		if (contentDismissed == contentIndex)
            freeContentSequenceCallback(this);
    }

    public void ForceDismiss()
    {
        freeContentSequenceCallback(this);
    }
}
