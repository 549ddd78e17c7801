/*
 * JsonUtility shape for the latest season reply, holding the season id.
 */
using System;

[Serializable]
public class SeasonResponse
{
    public SeasonResponseData data;
}

[Serializable]
public class SeasonResponseData
{
    public int seasonId;
}
