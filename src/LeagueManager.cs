/*
 * Holds league, season and player-profile state for the session, fetched through PlayerRepository
 * at startup and on demand. Awake starts three unawaited async requests (league list, latest
 * season, daily reward) and Start fetches matching times; each fills its fields whenever it
 * completes. GetUserDetailsAPI_New fills getUserDetails, which UpdatePlayerLeagueData waits on
 * before resolving the player's GameLeague. It finds that league by matching the league name, with
 * spaces removed, against the inspector list gameLeagues. PlayerRate keeps league points in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using CCGKit;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
public class LeagueManager : MonoBehaviour
{
    public static LeagueManager Instance;
    public GetAllSeriesData getAllSeriesData;
    public List<GameLeague> gameLeagues;
    public List<Dictionary<string, int>> result;
    public List<SeriesList> seriesLists;
    public PlayerLeagueData playerLeagueData;
    public int nextLeagueRating;
    public string playerRank;
    public HomeScene homeScene;
    public TCGServerClasses.GetUserDetails userDetails;
    public GetUserDetailsResponse getUserDetails;
    public int nextLeagueIndex;
    public List<Tuple<CardType, LibraryCards, _CardViewImage>> Cards = new List<Tuple<CardType, LibraryCards, _CardViewImage>>();
    public List<Tuple<CardType, LibraryCards>> DataCards = new List<Tuple<CardType, LibraryCards>>();
    public List<LibraryCards> libraryCards = new List<LibraryCards>();
    public allLeague league;
    public UserDetail onChainUserdata ;
    /// <summary>
    /// Static and initially true, so LoadPlayerLeagueData uses the stored PlayerRate unless other
    /// code sets this to false.
    /// </summary>
    public static bool isNFTPurchased = true;
    public bool isTrue;
    public bool GameSurrender;
    public bool NormalGameEnd;
    /// <summary>
    /// Indexed by GetLeagueBadge in the order Trial, Bronze, Silver, Gold, Pink, Diamond, so it
    /// needs six entries.
    /// </summary>
    public List<Sprite> leagueBadgesList;
    /// <summary>
    /// Filled by GetLatestSeason; it stays 0 until that request succeeds, and AddDeckCardCount
    /// posts whatever value it holds.
    /// </summary>
    public int seasonIdResult;
    /// <summary>
    /// Set, along with leagueAiMatchingTime, from the GetMatchingTime response; both are 0 until it
    /// arrives.
    /// </summary>
    public int casualMatchingTime;
    public int leagueAiMatchingTime;
    public int getOwnCardsApiCount;
    /// <summary>
    /// Stored in PlayerPrefs under "PlayerRate", so it survives restarts and reads 0 when never
    /// set.
    /// </summary>
    public int PlayerRate
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerRate", 0);
        }
        set
        {
            PlayerPrefs.SetInt("PlayerRate", value);
        }

    }

    /// <summary>
    /// A newer instance replaces an existing one by destroying the old object, so the most recently
    /// loaded LeagueManager and its inspector settings win. The three async calls are not awaited,
    /// so Awake returns before any response arrives.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = this;
        }
        else
        {
            Instance = this;
        }
        DontDestroyOnLoad(gameObject);
        Leaguedata();
        GetLatestSeason();
        ClaimDailyLoginReward();
    }
    
    private void Start()
    {
        GetMatchingTime();
    }

    

    /// <summary>
    /// Checks substrings in a fixed order and takes the first match; for example, "Silver II" gives
    /// leagueBadgesList[2]. A name matching none returns null.
    /// </summary>
    public Sprite GetLeagueBadge(string leagueName)
    {
        Sprite badge = null;
        if (leagueName.Contains("Trial"))
        {
            badge = leagueBadgesList[0];
        }
        else if (leagueName.Contains("Bronze"))
        {
            badge = leagueBadgesList[1];
        }
        else if (leagueName.Contains("Silver"))
        {
            badge = leagueBadgesList[2];
        }
        else if (leagueName.Contains("Gold"))
        {
            badge = leagueBadgesList[3];
        }
        else if (leagueName.Contains("Pink"))
        {
            badge = leagueBadgesList[4];
        }
        else if (leagueName.Contains("Diamond"))
        {
            badge = leagueBadgesList[5];
        }
        return badge;
    }
    public async void GetLatestSeason()
    {

        var result = await PlayerRepository.GetLatestSeason(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"));
        // A null or empty response leaves seasonIdResult at its previous value.
        if (!string.IsNullOrEmpty(result))
        {
            SeasonResponse latestSeason = JsonUtility.FromJson<SeasonResponse>(result);
            seasonIdResult = latestSeason.data.seasonId;
        }


    }

    public async void GetMatchingTime()
    {

        var result = await PlayerRepository.GetMatchingTime(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"));
        Debug.Log("Response: of GetMatchingTime " + result);
        if (!string.IsNullOrEmpty(result))
        {
            GetMatchingTime responcedata = JsonUtility.FromJson<GetMatchingTime>(result);
            leagueAiMatchingTime = responcedata.data.LEAGUE;
            casualMatchingTime = responcedata.data.FREE_MATCH;
        }


    }

    /// <summary>
    /// Posts the user id, seasonIdResult and DeckSection's genesisCardValue as form fields, with
    /// the login token as Authorization, and only logs the outcome. getUserDetails must already be
    /// loaded or the first AddField throws.
    /// </summary>
    public IEnumerator AddDeckCardCount()
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", Instance.getUserDetails.data.userId );
        form.AddField("seasonId", seasonIdResult);
        form.AddField("cards", DeckSection.instance.genesisCardValue);
        using (UnityWebRequest www = UnityWebRequest.Post(UserRegisterationManager.currentAPI + "users/add-cards-count-to-user", form))
        {
            www.SetRequestHeader("Authorization", PlayerPrefs.GetString("LoginToken"));
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("error  " + www.error);
            }
            else
            {
                string resultdata = www.downloadHandler.text;
                Debug.Log("resultdata AddDeckCardCount : " + resultdata);

            }
        }
    }

    public void GetUserDetails()
    {
        GetUserDetailsAPI_New();
    }

    /// <summary>
    /// Replaces getUserDetails on every call: parsed data on success, or null on an empty response,
    /// which keeps UpdatePlayerLeagueData waiting.
    /// </summary>
    public async void GetUserDetailsAPI_New()
    {
       

        var result = await PlayerRepository.GetUserDetailsAPI_New(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"),UserStatics.walletAddress);
        if (!string.IsNullOrEmpty(result))
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            getUserDetails = JsonConvert.DeserializeObject<GetUserDetailsResponse>(result, settings);
            // Outside _Home the data is only stored. In _Home, league points overwrite PlayerRate,
            // and name and email are copied only when non-empty. After a 500 ms pause the home
            // screen refreshes and owned cards are requested. homeScene must be assigned.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_Home")
            {
                PlayerRate = getUserDetails.data.battle_data.leaguePoints;

                homeScene.DisplayPlayerLeagueData();
                if (!string.IsNullOrEmpty(getUserDetails.data.userName))
                {
                    PlayerPrefs.SetString("player_name", getUserDetails.data.userName);
                }
                if (!string.IsNullOrEmpty(getUserDetails.data.email))
                {
                    homeScene.playerEmail = getUserDetails.data.email;
                }

                await Task.Delay(500);
              
               homeScene.ShowPlayerData();
               UserDataManager.Instance.GetOwnCards();
            }

           
        }
        else
        {
            Debug.Log("==> Getting null data ");
            getUserDetails = null;
        }


    }

    public async void Leaguedata()
    {


        var result = await PlayerRepository.GetLeaguedata(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"));

            // Only a null result is skipped; any other string goes to the deserializer.
            if (result != null)
            {

                var settings = new JsonSerializerSettings();
                settings.NullValueHandling = NullValueHandling.Ignore;
                league = JsonConvert.DeserializeObject<allLeague>(result, settings);
            }
    }

    public void SetPlyerRank(int i)
    {
        playerRank = i.ToString();
        // Uses Unity's object test, so a destroyed HomeScene is skipped as well as a missing one.
        if (homeScene)
        {
            homeScene.Rank.text = playerRank;
        }
    }
    public async void GetSeriesDetails()
    {

        var result = await PlayerRepository.GetSeriesDetails(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"));
        
        var settings = new JsonSerializerSettings();
        settings.NullValueHandling = NullValueHandling.Ignore;
        // The result is deserialized without first checking it.
        getAllSeriesData = JsonConvert.DeserializeObject<GetAllSeriesData>(result, settings);
    }

    /// <summary>
    /// Chooses the rating: 0 when not logged in or when isNFTPurchased is false, otherwise the
    /// stored PlayerRate. In every case the coroutine finishes the update.
    /// </summary>
    public void LoadPlayerLeagueData()
    {
        if (!UserRegisterationManager.LoggedIn)
        {
            playerLeagueData.currentRatings = 0;
            StartCoroutine(UpdatePlayerLeagueData(playerLeagueData.currentRatings));
            return;
        }
        if (isNFTPurchased)
        {
            playerLeagueData.currentRatings = PlayerRate;
            StartCoroutine(UpdatePlayerLeagueData(playerLeagueData.currentRatings));
        }
        else
        {
            playerLeagueData.currentRatings = 0;
            StartCoroutine(UpdatePlayerLeagueData(playerLeagueData.currentRatings));
        }
    }

    /// <summary>
    /// Waits until user details exist and carry a league name, then sets rating, league and player
    /// id together. The league comes from the server-reported league name, not from updatedRating.
    /// </summary>
    public IEnumerator UpdatePlayerLeagueData(int updatedRating)
    {
        yield return new WaitUntil(() => getUserDetails != null);
        yield return new WaitUntil(() => !string.IsNullOrEmpty(getUserDetails.data.league_data.leagueName));
        playerLeagueData.currentRatings = updatedRating;
        playerLeagueData.currentLeague = GetPlayerLeagueBasedOnRating();
        playerLeagueData.playerId = getUserDetails.data.userId;
    }

    /// <summary>
    /// Compares each GameLeague's enum name with the user's league name, spaces removed; for
    /// example, "Silver League" becomes "SilverLeague". Returns null when no entry matches.
    /// </summary>
    public GameLeague GetPlayerLeagueBasedOnRating()
    {
        foreach (var data in gameLeagues)
        {
            string nameWithoutSpaces = getUserDetails.data.league_data.leagueName.Replace(" ", "");
            if (data.name.ToString() == nameWithoutSpaces)
            {
                return data;
            }
        }
        return null;
    }
    /// <summary>
    /// Same substring order as GetLeagueBadge, but falls back to Trial instead of null when nothing
    /// matches.
    /// </summary>
    public DecksLeague GetLeague(string leagueName)
    {
        DecksLeague decksLeague = DecksLeague.Trial;
        if (leagueName.Contains("Trial"))
        {
            decksLeague = DecksLeague.Trial;
        }
        else if (leagueName.Contains("Bronze"))
        {
            decksLeague = DecksLeague.Bronze;
        }
        else if (leagueName.Contains("Silver"))
        {
            decksLeague = DecksLeague.Silver;
        }
        else if (leagueName.Contains("Gold"))
        {
            decksLeague = DecksLeague.Gold;
        }
        else if (leagueName.Contains("Pink"))
        {
            decksLeague = DecksLeague.Pink;
        }
        else if (leagueName.Contains("Diamond"))
        {
            decksLeague = DecksLeague.Diamond;
        }
        return decksLeague;
    }

    /// <summary>
    /// Ratings above 12299 return "MAX". Otherwise the league matching leagueName (spaces removed)
    /// gives max + 1 - points; for example, max 1999 with 1500 points gives 500. Points already
    /// above max, or no matching league, give "0". The cut-off reads
    /// playerLeagueData.currentRatings, but the distance uses onChainUserdata.points.
    /// </summary>
    public string GetNextLeagueRemainingPoints(string leagueName)
    {
        if (playerLeagueData.currentRatings > 12299)
        {
            return "MAX";
        }

        foreach (GameLeague data in gameLeagues)
        {
            string nameWithoutSpaces = leagueName.Replace(" ", "");
            if (data.name.ToString() == nameWithoutSpaces)
            {
                if (data.range.max < onChainUserdata.points)
                {
                    return "0";
                }
                else
                {
                    return (data.range.max + 1 - onChainUserdata.points).ToString();
                }
            }
        }
        return "0";
    }

    /// <summary>
    /// Needs currentLeague, which UpdatePlayerLeagueData sets.
    /// </summary>
    public int GetDeckSize()
    {
        return playerLeagueData.currentLeague.maxDeckCards;
    }

    /// <summary>
    /// Sends the claim and only logs the response.
    /// </summary>
    public async void ClaimDailyLoginReward()
    {
        var result = await PlayerRepository.ClaimDailyLoginReward(UserRegisterationManager.currentAPI, PlayerPrefs.GetString("LoginToken"));
        Debug.Log("ClaimDailyLoginReward Response : " + result);
    }
}


[Serializable]
public class LeagueRange
{
    public int min;
    public int max;
}
[Serializable]
public class GameLeague
{
    /// <summary>
    /// Lookups succeed only when this enum value's ToString equals a server league name with its
    /// spaces removed.
    /// </summary>
    public GameLeaguesNames name;
    public LeagueRange range;
    public int defaultPoints;
    public int maxDeckCards;
    public int maxManaCard;
}

[Serializable]
public class PlayerLeagueData
{
    public GameLeague currentLeague;
    public int playerId;
    public int currentRatings;
}


[Serializable]
public class GetAllSeriesData
{
    public SeriesData data;
}

[Serializable]
public class SeriesData
{
    public int count;
    public List<SeriesList> rows;
}

[Serializable]
public class SeriesList
{
    public int id;
    public string name;
}

[Serializable]
public class allLeague
{
    public bool success;
    public league_Data_Onchain[] data;
    public string msg;

    /// <summary>
    /// Copies data into a new list; passing a null array to the List constructor throws.
    /// </summary>
    public List<league_Data_Onchain> getallleagues()
    {
        return new List<league_Data_Onchain>(data);
    }
}
[Serializable]
public class league_Data_Onchain
{
    public int id;
    public string name;
    public int minFuelReq;
    public float fuelConsuption;
}

[Serializable]
public class UserBattleResponce
{
    public bool success;
    public UserBattle data;
    public string msg;

}

[Serializable]
public class UserBattle 
{
    public int userDuelId;
    public int aiDuelId;

}
