// The server's league names without their spaces, e.g. "Gold League" -> GoldLeague.
public enum GameLeaguesNames
{
    TrialLeague,
    BronzeLeague,
    SilverLeague,
    GoldLeague,
    PinkLeague,
    DiamondLeague
}
