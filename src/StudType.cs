/// <summary>Read as an index into LevelManager.studValues.</summary>
public enum StudType
{
    Silver, Blue, Gold, Purple, None
}
