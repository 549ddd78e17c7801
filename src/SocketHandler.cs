/*
 * Lives across scenes as a single instance and posts login or logout analytics events, with the
 * stored user id, to the server's analytics route from a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class SocketHandler : MonoBehaviour
{
    public static SocketHandler Instance;

    public int userId;

    void Awake()
    {
        // A copy made later, such as when its scene loads again, is destroyed at once, so Instance
        // keeps the first.
        if (Instance)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AnalyticsEvent(bool isLogin)
    {
        StartCoroutine(SendAnalyticsEvent(isLogin ? "login" : "logout"));
    }

    IEnumerator SendAnalyticsEvent(string eventName)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("eventName", eventName);
        using (UnityWebRequest www = UnityWebRequest.Post(UserRegisterationManager.currentAPI + "analytics/event", form))
        {
            // Analytics results are only logged; nothing is retried or returned.
            www.SetRequestHeader("Authorization", PlayerPrefs.GetString("LoginToken"));
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("AnalyticsEvent " + eventName + " : " + www.downloadHandler.text);
            }
            else
            {
                Debug.Log("AnalyticsEvent error : " + www.error);
            }
        }
    }
}
