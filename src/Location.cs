using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One place to race in: its road segments, its side scenery and the content sequences played on
/// it before and after the first showdown.
/// </summary>
public class Location : MonoBehaviour
{
    public LocationType locationType;
    public LevelSegment[] levelSegments;
    public SecondaryScenerySegment[] secondaryScenerySegments;
    public ContentSequence[] preShowdownSequences;
    public ContentSequence[] postShowdownSequences;

    private ContentSequence currentSequence;
    private readonly List<ContentSequence> sequencesInUse = new List<ContentSequence>();

    public void Initialize()
    {
        foreach (ContentSequence sequence in preShowdownSequences)
            sequence.Initialize(FreeContentSequence);
        foreach (ContentSequence sequence in postShowdownSequences)
            sequence.Initialize(FreeContentSequence);
    }

    public void DoReset()
    {
        currentSequence = null;
        sequencesInUse.Clear();
        foreach (LevelSegment segment in levelSegments)
            segment.inUse = false;
    }

    /// <summary>
    /// The next content of the running sequence. When it has ended a free sequence starts, from the
    /// pre- or post-showdown list. Null while a showdown is pending.
    /// </summary>
    public LevelContent NewLevelContent(bool beforeFirstShowdown, bool showdownPending)
    {
        if (showdownPending)
            return null;

        if (currentSequence == null || currentSequence.HasEnded)
        {
            ContentSequence[] sequences = beforeFirstShowdown ? preShowdownSequences : postShowdownSequences;
            List<ContentSequence> free = new List<ContentSequence>();
            foreach (ContentSequence sequence in sequences)
                if (sequence != currentSequence && !sequencesInUse.Contains(sequence))
                    free.Add(sequence);
            // With every other sequence still in use, any one of them is restarted.
            currentSequence = free.Count > 0 ? free[Random.Range(0, free.Count)] : sequences[Random.Range(0, sequences.Length)];
            currentSequence.Reset();
            if (!sequencesInUse.Contains(currentSequence))
                sequencesInUse.Add(currentSequence);
        }

        return currentSequence.NewLevelContent();
    }

    /// <summary>
    /// A free segment made ready: active, empty and unlinked. The first segments of a run are taken
    /// in order, later ones at random.
    /// </summary>
    public LevelSegment NewLevelSegment(bool atStart)
    {
        List<LevelSegment> free = new List<LevelSegment>();
        foreach (LevelSegment segment in levelSegments)
            if (!segment.inUse)
                free.Add(segment);

        LevelSegment newSegment = atStart ? free[0] : free[Random.Range(0, free.Count)];
        newSegment.inUse = true;
        newSegment.content = null;
        newSegment.nextSegment = null;
        newSegment.gameObject.SetActive(true);
        return newSegment;
    }

    void FreeContentSequence(ContentSequence contentSequence)
    {
        sequencesInUse.Remove(contentSequence);
    }
}
