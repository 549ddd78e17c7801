using System;

// Matching times per game mode; keys as the server sends them.
[Serializable]
public class GetMatchingTime
{
    public MatchingTimeData data;
}

[Serializable]
public class MatchingTimeData
{
    public int LEAGUE;
    public int FREE_MATCH;
}
