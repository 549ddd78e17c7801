/// <summary>
/// League tiers from Trial, value 0, up to Diamond, value 5.
/// </summary>
public enum DecksLeague
{
    Trial,
    Bronze,
    Silver,
    Gold,
    Pink,
    Diamond
}
