using UnityEngine;

/// <summary>
/// The lair cinema's audience: shows the popcorn eater of the vehicle's current character.
/// </summary>
public class LairCinema : MonoBehaviour
{
    private static LairCinema instance;
    public static LairCinema Instance { get { return instance; } }

    /// <summary>
    /// Indexed by CharacterName - 1 (None has no eater).
    /// </summary>
    public GameObject[] popcornEaters;

    void Awake()
    {
        instance = this;
    }

    public void UpdatePopcornAnimator(CharacterName character)
    {
        for (int i = 0; i < popcornEaters.Length; i++)
            popcornEaters[i].SetActive(i == (int)character - 1);
    }
}
