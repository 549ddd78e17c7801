/*
 * Runs MetaMaskTcgAPI's sign-in coroutine against ServerTest's server and checks the saved token,
 * the static user fields, the singletons and the scene change. Scene clears the static user state
 * and creates the singletons that sign-in writes to. It also attaches an inactive popup to the
 * API. SignIn starts SaveUserNounce with a fresh nonce. Each test then steps the engine until a
 * condition holds or the wait gives up.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SignInTests : ServerTest
{
    const string Wallet = "0xab00000000000000000000000000000000000001";
    GameObject popup;

    MetaMaskTcgAPI Scene()
    {
        // These statics keep their values between tests, so each scene starts with no wallet,
        // token or user.
        MetaMaskTcgAPI.WalletAddress = UserStatics.walletAddress = UserStatics.userToken = null;
        UserStatics.user = null;
        Make<UserDataManager>();
        Make<SocketHandler>();
        popup = new GameObject("walletpopup");
        popup.SetActive(false);
        var api = Make<MetaMaskTcgAPI>();
        api.walletpopup = popup;
        return api;
    }

    static void SignIn(MetaMaskTcgAPI api)
    {
        // Each call uses a new GUID formatted as 32 digits without hyphens, so no two runs send
        // the same nonce.
        api.StartCoroutine(api.SaveUserNounce(Guid.NewGuid().ToString("N"), Wallet, "0x516"));
    }

    static bool OnSplash() => SceneManager.GetActiveScene().name == "SplashScene";

    [Fact]
    public void SaveUserNounce_SignsInAndLoadsSplashScene()
    {
        MetaMaskTcgAPI api = Scene();

        SignIn(api);

        // Both the scene change and at least one analytics event must occur before the assertions
        // run.
        Assert.True(EngineLoop.StepUntil(() => OnSplash() && server.AnalyticsEvents.Count > 0));
        string token = PlayerPrefs.GetString("LoginToken");
        Assert.False(string.IsNullOrEmpty(token));
        Assert.Equal(token, UserStatics.userToken);
        Assert.Equal(Wallet, api.user.walletAddress);
        Assert.Same(api.user, UserStatics.user);
        Assert.Same(api.user, UserDataManager.Instance.user);
        Assert.Equal(Wallet, MetaMaskTcgAPI.WalletAddress);
        Assert.Equal(api.user.id, SocketHandler.Instance.userId);
        // The server records exactly one event, paired with the user's id and "login".
        Assert.Equal((api.user.id, "login"), Assert.Single(server.AnalyticsEvents));
    }

    [Fact]
    public void Refusal_ShowsPopup_CancelHides_ForceLoginSignsIn()
    {
        // The server treats this wallet as signed in on another device, so the first attempt is
        // refused.
        server.SignInOnOtherDevice(Wallet);
        MetaMaskTcgAPI api = Scene();

        SignIn(api);

        Assert.True(EngineLoop.StepUntil(() => popup.activeSelf));
        Assert.Equal(Wallet, MetaMaskTcgAPI.WalletAddress);
        Assert.Equal(Wallet, UserStatics.walletAddress);
        // No token is saved on refusal, and GetString returns "" when the key is absent.
        Assert.Equal("", PlayerPrefs.GetString("LoginToken"));
        api.cancel();
        Assert.False(popup.activeSelf);
        // forcelogin completes the sign-in without another SaveUserNounce call.
        api.forcelogin();
        Assert.True(EngineLoop.StepUntil(OnSplash));
        Assert.False(string.IsNullOrEmpty(UserStatics.userToken));
        Assert.Equal(UserStatics.userToken, PlayerPrefs.GetString("LoginToken"));
        Assert.Equal(Wallet, UserDataManager.Instance.user.walletAddress);
        Assert.Same(api.user, UserStatics.user);
    }

    [Fact]
    public void Back_LoadsSplashScene_AndANewApiTakesInstance()
    {
        MetaMaskTcgAPI api = Scene();

        api.back();
        EngineLoop.Step();

        Assert.True(OnSplash());
        // Loading the scene destroyed the old API, which lets a new one become Instance.
        Assert.True(api == null);
        var next = Make<MetaMaskTcgAPI>();
        Assert.True(next != null);
        Assert.Same(next, MetaMaskTcgAPI.Instance);
    }

    [Fact]
    public void FailedNonceSave_LogsError_AndSignsNobodyIn()
    {
        MetaMaskTcgAPI api = Scene();
        // Requests go to a local port the test server does not serve, so saving the nonce fails.
        UserRegisterationManager.currentAPI = "http://127.0.0.1:9/";
        bool done = false;
        // The wrapper sets done whether the coroutine succeeded or failed, so the test knows when
        // to check the results.
        IEnumerator Run()
        {
            yield return api.SaveUserNounce("n1", Wallet, "0x516");
            done = true;
        }
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Console output is captured to look for the error message and is restored in finally.
        Console.SetOut(log);
        try
        {
            api.StartCoroutine(Run());
            Assert.True(EngineLoop.StepUntil(() => done));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Error: SomeThing Went Wrong", log.ToString());
        Assert.Equal("", PlayerPrefs.GetString("LoginToken"));
        Assert.Null(UserStatics.user);
        Assert.Null(UserDataManager.Instance.user);
        Assert.False(OnSplash());
    }
}
