/*
 * Runs a wallet sign-in against the backend. The SaveUserNounce coroutine posts the wallet address
 * and nonce, and on success calls VerifyuserSignature. That method posts the nonce, signature and
 * device id; if accepted, it spreads the token and user across PlayerPrefs, UserStatics,
 * UserDataManager and SocketHandler, then loads SplashScene. If refused, it shows walletpopup, and
 * forcelogin then resends the stored nonce and signature to the destroy-devices endpoint. The four
 * small handlers only re-raise the matching public events, with this object as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MetaMaskTcgAPI : MonoBehaviour
{
    public event EventHandler onWalletConnected;
    public event EventHandler onWalletDisconnected;
    public event EventHandler onWalletReady;
    public event EventHandler onWalletPaused;
    public event EventHandler onSignSend;
    public event EventHandler onTransactionSent;

    public static MetaMaskTcgAPI Instance;
    public static string WalletAddress;

    //Wallet Authentication

    public GameObject walletpopup;
    /// <summary>
    /// Keeps one instance: a later copy destroys itself at once, and the first survives scene
    /// loads. Awake checks Instance with Unity's object truth test, so an instance destroyed by
    /// back reads false and a new copy can register.
    /// </summary>
    void Awake()
    {
        if(Instance)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public User user;

    private string signature;

    
    

    void walletConnected(object sender, EventArgs e)
    {
        Debug.LogError("Connected");
        // Every re-raised event passes EventArgs.Empty, so the incoming e is dropped.
        onWalletConnected?.Invoke(this, EventArgs.Empty);
    }

    void walletDisconnected(object sender, EventArgs e)
    {
        onWalletDisconnected?.Invoke(this, EventArgs.Empty);
    }

    void walletReady(object sender, EventArgs e)
    {
        onWalletReady?.Invoke(this, EventArgs.Empty);
    }

    void walletPaused(object sender, EventArgs e)
    {
        onWalletPaused?.Invoke(this, EventArgs.Empty);
    }

  
    void OnSign(string Signature)
    {
    }
    

   /// <summary>
   /// Set by SaveUserNounce and read by VerifyuserSignatureDestroydevice; it stays empty until a
   /// SaveUserNounce call has run.
   /// </summary>
   private string usernounce = "";

    /// <summary>
    /// async void, so callers can neither await it nor catch its exceptions. A non-success
    /// transport result logs the request's error.
    /// </summary>
    public async void VerifyuserSignature(string signature,string nonce,string walletAddress)
    {
        WWWForm formData = new WWWForm();
        // Stored so VerifyuserSignatureDestroydevice can resend the same signature without being
        // given it.
        this.signature = signature;
        formData.AddField("nonce", nonce);
        formData.AddField("signature", signature);
        formData.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);

        Debug.Log("===> FormData v2/verify-signature : sending " + formData.data.Length + " bytes");

        using UnityWebRequest requestverify = UnityWebRequest.Post(UserRegisterationManager.currentAPI + "auth/v2/verify-signature", formData);
        await requestverify.SendWebRequest();

        Debug.Log("===> Response v2/verify-signature : " + requestverify.responseCode);

        if (requestverify.result == UnityWebRequest.Result.Success)
        {
            // NullValueHandling.Ignore leaves members at their defaults where the JSON has nulls,
            // instead of overwriting them.
            var loginData = JsonConvert.DeserializeObject<Login>(requestverify.downloadHandler.text,new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            if (loginData.success)
            {
                PlayerPrefs.SetString("LoginToken", loginData.data.token);
                // The chained assignment writes the same address to both statics.
                WalletAddress = UserStatics.walletAddress = walletAddress;
                UserStatics.userToken = loginData.data.token;
               
                    UserStatics.user = user = loginData.data.user;
                    UserDataManager.Instance.user = user;
                    SocketHandler.Instance.userId = user.id; 
                    UserDataManager.Instance.WalletLoginTap = false;
                    UserStatics.isWeb2User = false;
                    SocketHandler.Instance.AnalyticsEvent(true);
                    // Runs last, so SplashScene starts with the token, user and flags already set.
                    await UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SplashScene");
                
            }
            else
            {
                // The address is stored even on refusal, and walletpopup is shown; cancel hides it
                // again.
                WalletAddress = UserStatics.walletAddress = walletAddress;
                walletpopup.SetActive(true);
            }
        }
        else
        {
            Debug.LogError(requestverify.error);
        }
    }

    /// <summary>
    /// Takes no arguments and relies on usernounce and signature from an earlier SaveUserNounce and
    /// VerifyuserSignature round. Unlike VerifyuserSignature, it sets neither WalletAddress nor the
    /// SocketHandler user id.
    /// </summary>
    public async void VerifyuserSignatureDestroydevice()
    {
        WWWForm formData = new WWWForm();
        formData.AddField("nonce", usernounce);
        formData.AddField("signature", signature);
        formData.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);

        using UnityWebRequest requestverify = UnityWebRequest.Post(UserRegisterationManager.currentAPI + "auth/v2/verify-signature-destroy-devices", formData);
        await requestverify.SendWebRequest();

        if (requestverify.result == UnityWebRequest.Result.Success)
        {
            var loginData = JsonConvert.DeserializeObject<Login>(requestverify.downloadHandler.text,new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            if (loginData.success)
            {
                PlayerPrefs.SetString("LoginToken", loginData.data.token);
                Debug.Log(" ==>VerifyuserSignatureDestroydevice RESPONCE:" + requestverify.responseCode);
                UserStatics.userToken = loginData.data.token;
                UserStatics.user  = user =loginData.data.user;
                UserDataManager.Instance.user = user;
                UserDataManager.Instance.WalletLoginTap = false;
                UserStatics.isWeb2User = false;
                await UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SplashScene");
            }
            else
            {
                Debug.LogError("something went wrong");
            }
        }
        else
        {
            Debug.LogError(requestverify.error);
        }

    }
    
     
    

    public void forcelogin()
    {
        // The async void call is not awaited, so forcelogin returns before the request finishes.
        VerifyuserSignatureDestroydevice();
    }

    public void cancel()
    {
        walletpopup.SetActive(false);
    }



    /// <summary>
    /// A coroutine, so it only runs when passed to StartCoroutine. The nonce is saved to usernounce
    /// before the request, so it is kept even if the request fails.
    /// </summary>
    public IEnumerator SaveUserNounce(string nonce, string walletAddress,string mSignature)
    {
        usernounce = nonce;
        WWWForm formData = new WWWForm();
        
        formData.AddField("walletAddress", walletAddress);
        formData.AddField("nonce", nonce);
        
        using UnityWebRequest savenounce =UnityWebRequest.Post(UserRegisterationManager.currentAPI+"auth/save-user-nonce", formData);
        
        // Sets a buffering handler so downloadHandler.text can be read below.
        savenounce.downloadHandler = new DownloadHandlerBuffer();
        yield return savenounce.SendWebRequest();
        
        Debug.Log(savenounce.downloadHandler.text);
        
        if (savenounce.result == UnityWebRequest.Result.Success)
        {
            var nonceResponse = JsonConvert.DeserializeObject<NonceResponse>(savenounce.downloadHandler.text, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            
            // A reply with success false ends the coroutine with no log and no verification.
            if (nonceResponse.success)
            {
                // Waits half a second before passing the same nonce and address on to
                // VerifyuserSignature.
                yield return new WaitForSeconds(0.5f);
                VerifyuserSignature(mSignature, nonce, walletAddress);
            }
        }
        else
        {
            Debug.LogError("SomeThing Went Wrong");
            
        }
 
    }



    public void back()
    {
        // The scene load is started but not awaited, and this object is destroyed straight away.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SplashScene");
        Destroy(gameObject);
    }
}

[System.Serializable]
public class NonceData
{
    public string nonce { get; set; }
}
/// <summary>
/// Reply shape of save-user-nonce, read through Newtonsoft, which fills these properties.
/// </summary>
[System.Serializable]
public class NonceResponse
{
    public bool success { get; set; }
    public NonceData data { get; set; }
    public string msg { get; set; }
}

[System.Serializable]
public class WalletLoginData
{
    public string token { get; set; }
    public string encryptedId { get; set; }
    public User user { get; set; }
}
/// <summary>
/// Reply shape shared by both verify endpoints; data carries the token and the User.
/// </summary>
[System.Serializable]
public class Login
{
    public bool success { get; set; }
    public WalletLoginData data { get; set; }
    public string msg { get; set; }
}

[Serializable]
public class User
{
    public int id;
    public string name;
    public string username;
    public string walletAddress;
    public string email;
    public string phoneNumber;
    public string coins;
    /// <summary>
    /// Stays true unless the JSON supplies a value.
    /// </summary>
    public bool new_login = true;
}
