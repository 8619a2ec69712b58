/*
 * Shows the selected character from a fixed roster and hides the others, handing its Animator to
 * AnimationManager so animation calls reach the visible model. Hero and villain choices are first
 * converted to a character name. Engine and unlock calls then act on the current character.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    #region Serialized Variables
    [Header("Characters")]
    public Character[] characters;

    [Header("Animator Setup")]
    public AnimationManager animationManager;
    #endregion

    #region Public Variables
    public Character CurrentCharacter { get; private set; }

    /// <summary>
    /// Reads and writes the unlock state of the current character, so a character must be selected
    /// first.
    /// </summary>
    public ElementState UnlockState
    {
        get
        {
            return CurrentCharacter.UnlockState;
        }
        set
        {
            CurrentCharacter.UnlockState = value;
        }
    }
    #endregion

    #region Public Methods
    public void SelectCharacter(SuperHero heroCharacter)
    {
        CharacterName character = Utilities.ConvertCharacterTo(heroCharacter);
        SelectCharacter(character);
    }

    public void SelectCharacter(Villain villainCharacter)
    {
        CharacterName character = Utilities.ConvertCharacterTo(villainCharacter);
        SelectCharacter(character);
    }

    public void SelectCharacter(CharacterName character)
    {
        // Cleared first, so a name with no entry leaves no hidden character current.
        CurrentCharacter = null;
        // Characters
        for (int i = 0; i < characters.Length; i++)
        {
            // With duplicate names, each match is activated and initialised, and the last one
            // stays current.
            if (characters[i].characterName == character)
            {
                CurrentCharacter = characters[i];
                animationManager.CurrentAnim = CurrentCharacter.characterAnim;
                SetCurrentCharacterActive(true);
            }
            else if (characters[i].gameObject.activeSelf)
            {
                characters[i].gameObject.SetActive(false);
            }
        }

        if (!CurrentCharacter)
        {
            Debug.LogWarning("CharacterManager.cs: Current Character == null");
        }
    }

    public void SetCurrentCharacterActive(bool value)
    {
		if (CurrentCharacter != null)
		{
			CurrentCharacter.gameObject.SetActive(value);
			CurrentCharacter.Init();
		}
    }

    public void SetupEngine(bool active)
    {
        CurrentCharacter.carFlamesActive = active;
    }

    public void SetupEngine(bool active, float speed)
    {
        CurrentCharacter.carFlamesActive = active;
        CurrentCharacter.NormalizedSpeed = speed;
    }

    /// <summary>
    /// Values outside 0 to 1 are ignored, so 1.2 leaves the speed unchanged. Nothing happens when
    /// no character is selected.
    /// </summary>
    public void EngineSpeed(float speed)
    {
        if (CurrentCharacter && speed >= 0f && speed <= 1f)
        {
            CurrentCharacter.NormalizedSpeed = speed;
        }
    }

    /// <summary>
    /// Clearing the animator as well makes AnimationManager's triggers skip until another character
    /// is selected.
    /// </summary>
    public void DismissCharacter()
    {
        if (CurrentCharacter != null)
        {
            CurrentCharacter.gameObject.SetActive(false);
            animationManager.CurrentAnim = null;
            CurrentCharacter = null;
        }
    }
    #endregion
}
