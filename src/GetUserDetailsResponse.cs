/*
 * JsonUtility shapes for a user details reply; field names such as battle_data and league_data
 * must match the JSON keys exactly to be filled.
 */
using System;

[Serializable]
public class GetUserDetailsResponse
{
    public UserDetailsData data;
}

[Serializable]
public class UserDetailsData
{
    public int userId;
    public string userName;
    public string email;
    public UserDetailsBattleData battle_data;
    public UserDetailsLeagueData league_data;
}

[Serializable]
public class UserDetailsBattleData
{
    public int leaguePoints;
}

[Serializable]
public class UserDetailsLeagueData
{
    public string leagueName;
}
