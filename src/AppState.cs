/// <summary>
/// States GameManager moves through; CameraAndGUIManager shows whatever is registered per state.
/// </summary>
public enum AppState
{
    Loading, CharacterSelection, Cinematic, Game, Reward, Lair
}
