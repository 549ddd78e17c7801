/*
 * Makes the signed-in user, a wallet-login flag and the owned card list available to other scripts
 * through Instance. GetOwnCards starts a coroutine that fetches users/own-cards with the token
 * saved under LoginToken and parses the reply into OwnCardsResponse. The list is replaced only
 * when the request succeeds and the reply has success true and non-null data. Otherwise the old
 * list stays, so readers may see stale cards until a fetch completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class UserDataManager : MonoBehaviour
{
    public static UserDataManager Instance;

    public User user;
    public bool WalletLoginTap;
    public List<LibraryCards> libraryCards = new List<LibraryCards>();

    // Outlives the sign-in scene; a later copy destroys itself, as MetaMaskTcgAPI does.
    void Awake()
    {
        if (Instance)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GetOwnCards()
    {
        StartCoroutine(GetOwnCardsRequest());
    }

    IEnumerator GetOwnCardsRequest()
    {
        using (UnityWebRequest www = UnityWebRequest.Get(UserRegisterationManager.currentAPI + "users/own-cards"))
        {
            www.SetRequestHeader("Authorization", PlayerPrefs.GetString("LoginToken"));
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                OwnCardsResponse response = JsonUtility.FromJson<OwnCardsResponse>(www.downloadHandler.text);
                if (response != null && response.success && response.data != null)
                {
                    // The parsed list replaces the old one wholesale; entries are not merged.
                    libraryCards = response.data;
                }
                else
                {
                    Debug.Log("GetOwnCards failed : " + www.downloadHandler.text);
                }
            }
            else
            {
                Debug.Log("GetOwnCards error : " + www.error);
            }
        }
    }
}

[Serializable]
public class OwnCardsResponse
{
    public bool success;
    public List<LibraryCards> data;
}
