/*
 * Checks LeagueManager against the in-memory GameServer: loading leagues, season and matching
 * times, filling the home screen from user details, posting card counts, and the league lookups
 * made without the network. League signs the test wallet in through a server host call, stores
 * that token as LoginToken, then fills six leagues whose point ranges match the server's league
 * minimums and whose badges are named after the leagues. Network tests step EngineLoop until the
 * awaited data arrives, then compare it with what the server holds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeagueTests : ServerTest
{
    const string Wallet = "0xcd00000000000000000000000000000000000002";
    static readonly string[] Names = { "Trial League", "Bronze League", "Silver League", "Gold League", "Pink League", "Diamond League" };

    LeagueManager League()
    {
        UserStatics.walletAddress = Wallet;
        // The token belongs to a server session opened for this wallet, so the authorized routes
        // accept it.
        PlayerPrefs.SetString("LoginToken", server.SignInOnOtherDevice(Wallet));
        var lm = Make<LeagueManager>();
        lm.gameLeagues = new List<GameLeague>();
        lm.leagueBadgesList = new List<Sprite>();
        // Upper bounds per league; each minimum is the previous maximum plus one, giving 0–999,
        // 1000–2999, 3000–5999, 6000–8999, 9000–12299 and 12300–99999, with deck sizes 20, 25 up
        // to 45.
        int[] maxima = { 999, 2999, 5999, 8999, 12299, 99999 };
        for (int i = 0; i < maxima.Length; i++)
        {
            var range = new LeagueRange { min = i == 0 ? 0 : maxima[i - 1] + 1, max = maxima[i] };
            lm.gameLeagues.Add(new GameLeague { name = (GameLeaguesNames)i, range = range, maxDeckCards = 20 + 5 * i });
            lm.leagueBadgesList.Add(new Sprite { name = Names[i] });
        }
        return lm;
    }

    static HomeScene Home(LeagueManager lm)
    {
        var home = Make<HomeScene>();
        home.Rank = Make<TextMeshProUGUI>();
        home.leagueNameText = Make<TextMeshProUGUI>();
        home.leaguePointsText = Make<TextMeshProUGUI>();
        home.leagueBadgeImage = Make<Image>();
        home.playerNameText = Make<TextMeshProUGUI>();
        home.playerEmailText = Make<TextMeshProUGUI>();
        return lm.homeScene = home;
    }

    static GetUserDetailsResponse Details(string leagueName, int userId = 5)
    {
        var league = new UserDetailsLeagueData { leagueName = leagueName };
        return new GetUserDetailsResponse { data = new UserDetailsData { userId = userId, league_data = league } };
    }

    [Fact]
    public void AwakeAndStart_LoadLeaguesSeasonMatchingTimes_AndClaimDailyReward()
    {
        LeagueManager lm = League();

        // StepUntil is true once the condition holds; 3, 15 and 20 are the server's season id and
        // its FREE_MATCH and LEAGUE times.
        Assert.True(EngineLoop.StepUntil(() => lm.league != null && lm.seasonIdResult == 3 && lm.casualMatchingTime == 15 && server.DailyRewardClaims.Count > 0));
        Assert.Equal("Trial League", lm.league.getallleagues()[0].name);
        Assert.Equal(6, lm.league.data.Length);
        Assert.Equal(20, lm.leagueAiMatchingTime);
        // Exactly one claim, by user 1: the server numbers users from 1 in the order it first sees
        // their wallets.
        Assert.Equal(new[] { 1 }, server.DailyRewardClaims);
    }

    [Fact]
    public void GetUserDetails_OnHome_ShowsLeagueAndPlayer_ThenLoadsOwnCards()
    {
        LoadScene("_Home");
        Make<UserDataManager>();
        // 3500 lies in 3000–5999, so the server names Silver League and the badge is index 2.
        server.SetLeaguePoints(Wallet, 3500);
        LeagueManager lm = League();
        HomeScene home = Home(lm);

        lm.GetUserDetails();

        // Waits for the three cards of the server's own-cards route, which arrive after the
        // details are shown.
        Assert.True(EngineLoop.StepUntil(() => UserDataManager.Instance.libraryCards.Count == 3));
        Assert.Equal(1, lm.getUserDetails.data.userId);
        Assert.Equal(3500, lm.PlayerRate);
        Assert.Equal("Player1", PlayerPrefs.GetString("player_name"));
        Assert.Equal("Silver League", home.leagueNameText.text);
        Assert.Same(lm.leagueBadgesList[2], home.leagueBadgeImage.sprite);
        Assert.Equal("3500", home.leaguePointsText.text);
        Assert.Equal("Player1", home.playerNameText.text);
        Assert.Equal("player1@example.test", home.playerEmailText.text);
    }

    [Fact]
    public void GetUserDetails_OnAnotherScene_KeepsDetails_LeavesHomeAlone()
    {
        // Not the home scene: the details are kept, but the home texts stay null and PlayerRate
        // stays 0.
        LoadScene("SplashScene");
        server.SetLeaguePoints(Wallet, 3500);
        LeagueManager lm = League();
        HomeScene home = Home(lm);

        lm.GetUserDetails();

        Assert.True(EngineLoop.StepUntil(() => lm.getUserDetails != null));
        // An extra second leaves time for any late update to reach the home texts.
        StepSeconds(1);
        Assert.Equal("Silver League", lm.getUserDetails.data.league_data.leagueName);
        Assert.Null(home.leagueNameText.text);
        Assert.Null(home.playerNameText.text);
        Assert.Equal(0, lm.PlayerRate);
    }

    [Fact]
    public void GetSeriesDetails_KeepsTheSeries()
    {
        LeagueManager lm = League();

        lm.GetSeriesDetails();

        Assert.True(EngineLoop.StepUntil(() => lm.getAllSeriesData != null));
        Assert.Equal(new[] { "Genesis", "Origins" }, lm.getAllSeriesData.data.rows.ConvertAll(r => r.name));
    }

    [Fact]
    public void AddDeckCardCount_PostsGenesisCountForUserAndSeason()
    {
        LeagueManager lm = League();
        lm.GetUserDetails();
        Assert.True(EngineLoop.StepUntil(() => lm.getUserDetails != null && lm.seasonIdResult == 3));
        // 7 is the genesis count the post must carry, along with user 1 and season 3.
        Make<DeckSection>().genesisCardValue = 7;

        lm.StartCoroutine(lm.AddDeckCardCount());

        Assert.True(EngineLoop.StepUntil(() => server.CardCounts.Count > 0));
        Assert.Equal((1, 3, 7), server.CardCounts[0]);
    }

    [Fact]
    public void LeagueRules()
    {
        LeagueManager lm = League();
        for (int i = 0; i < Names.Length; i++)
        {
            Assert.Same(lm.leagueBadgesList[i], lm.GetLeagueBadge(Names[i]));
            Assert.Equal((DecksLeague)i, lm.GetLeague(Names[i]));
        }
        // An unknown name gives no badge and falls back to Trial.
        Assert.Null(lm.GetLeagueBadge("Copper League"));
        Assert.Equal(DecksLeague.Trial, lm.GetLeague("Copper League"));

        lm.getUserDetails = Details("Copper League");
        Assert.Null(lm.GetPlayerLeagueBasedOnRating());
        lm.getUserDetails = Details("Gold League");
        Assert.Same(lm.gameLeagues[3], lm.GetPlayerLeagueBasedOnRating());

        lm.playerLeagueData = new PlayerLeagueData();
        lm.onChainUserdata = new UserDetail { points = 2500 };
        // Bronze ends at 2999, so 2500 points are 3000 - 2500 = 500 short; 3500 is past that and
        // reads 0, not -500; Diamond, the last league, reads MAX.
        Assert.Equal("500", lm.GetNextLeagueRemainingPoints("Bronze League"));
        lm.onChainUserdata.points = 3500;
        Assert.Equal("0", lm.GetNextLeagueRemainingPoints("Bronze League"));
        lm.playerLeagueData.currentRatings = 12300;
        Assert.Equal("MAX", lm.GetNextLeagueRemainingPoints("Diamond League"));

        // With no details and an empty token the load waits: five frames pass without a league,
        // and it ends only once getUserDetails is set.
        LeagueManager.isNFTPurchased = true;
        lm.PlayerRate = 1500;
        lm.getUserDetails = null;
        lm.playerLeagueData = new PlayerLeagueData();
        PlayerPrefs.SetString("LoginToken", "");
        lm.LoadPlayerLeagueData();
        EngineLoop.Step(5);
        Assert.Null(lm.playerLeagueData.currentLeague);
        lm.getUserDetails = Details("Bronze League");
        Assert.True(EngineLoop.StepUntil(() => lm.playerLeagueData.currentLeague != null));
        // The empty token gives rating 0, not PlayerRate; the league follows the details' name,
        // playerId their userId 5, and Bronze's deck size is 20 + 5 = 25.
        Assert.Equal(0, lm.playerLeagueData.currentRatings);
        Assert.Same(lm.gameLeagues[1], lm.playerLeagueData.currentLeague);
        Assert.Equal(5, lm.playerLeagueData.playerId);
        Assert.Equal(25, lm.GetDeckSize());

        // With a non-empty token the same load takes PlayerRate's 1500 as the rating.
        PlayerPrefs.SetString("LoginToken", "t");
        lm.playerLeagueData = new PlayerLeagueData();
        lm.LoadPlayerLeagueData();
        Assert.True(EngineLoop.StepUntil(() => lm.playerLeagueData.currentLeague != null));
        Assert.Equal(1500, lm.playerLeagueData.currentRatings);

        HomeScene home = Home(lm);
        lm.SetPlyerRank(7);
        Assert.Equal("7", home.Rank.text);
    }
}
