// The start: does the engine's part for the game's first scenes on the stand-in engine. It starts
// the game server stand-in, builds the sign-in scene, plays the wallet's part for the address on
// the command line, steps frames until SplashScene is active, then builds the home scene.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GameServerStub;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

string wallet = args.Length > 0 ? args[0] : "0x5e1f0000000000000000000000000000000000a1";
using GameServer server = GameServer.Start();
UserRegisterationManager.currentAPI = server.Url;
Environment.SetEnvironmentVariable("CONNECTION_TEST_HOST", new Uri(server.Url).Authority);

new GameObject("InternetCheckingManager", typeof(InternetCheckingManager));
new GameObject("UserRegisterationManager", typeof(UserRegisterationManager));
new GameObject("UserDataManager", typeof(UserDataManager));
new GameObject("SocketHandler", typeof(SocketHandler));
var walletpopup = new GameObject("walletpopup");
walletpopup.SetActive(false);
var api = new GameObject("MetaMaskTcgAPI").AddComponent<MetaMaskTcgAPI>();
api.walletpopup = walletpopup;

// The wallet's part: a fresh nonce, and a stand-in signature of it (the server stand-in checks
// only that one is given).
string nonce = Guid.NewGuid().ToString("N");
string signature = "0x" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(wallet + nonce)));
api.StartCoroutine(api.SaveUserNounce(nonce, wallet, signature));
if (!EngineLoop.StepUntil(() => SceneManager.GetActiveScene().name == "SplashScene"))
{
    Console.WriteLine("Sign-in did not finish.");
    return 1;
}
User user = UserStatics.user;
Console.WriteLine($"Signed in: {user.name} (id {user.id}, {user.walletAddress})");

_ = SceneManager.LoadSceneAsync("_Home");
EngineLoop.Step();
var leagueManager = new GameObject("LeagueManager").AddComponent<LeagueManager>();
leagueManager.gameLeagues = new List<GameLeague>();
leagueManager.leagueBadgesList = new List<Sprite>();
int[] maxima = { 999, 2999, 5999, 8999, 12299, 99999 };
for (int i = 0; i < maxima.Length; i++)
{
    var range = new LeagueRange { min = i == 0 ? 0 : maxima[i - 1] + 1, max = maxima[i] };
    leagueManager.gameLeagues.Add(new GameLeague { name = (GameLeaguesNames)i, range = range, maxDeckCards = 20 + 5 * i });
    leagueManager.leagueBadgesList.Add(new Sprite { name = (GameLeaguesNames)i + " badge" });
}
var home = new GameObject("HomeScene").AddComponent<HomeScene>();
home.leagueNameText = new GameObject("LeagueName").AddComponent<TextMeshProUGUI>();
home.leaguePointsText = new GameObject("LeaguePoints").AddComponent<TextMeshProUGUI>();
home.leagueBadgeImage = new GameObject("LeagueBadge").AddComponent<Image>();
home.playerNameText = new GameObject("PlayerName").AddComponent<TextMeshProUGUI>();
home.playerEmailText = new GameObject("PlayerEmail").AddComponent<TextMeshProUGUI>();
leagueManager.homeScene = home;
leagueManager.GetUserDetails();
if (!EngineLoop.StepUntil(() => home.playerNameText.text != null))
{
    Console.WriteLine("The home screen did not load.");
    return 1;
}
Console.WriteLine($"Home screen: league {home.leagueNameText.text} ({home.leagueBadgeImage.sprite.name}), {home.leaguePointsText.text} points, player {home.playerNameText.text}");
return 0;
