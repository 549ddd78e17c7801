/*
 * Async helpers for the player's server routes: each builds a GET or POST UnityWebRequest from the
 * base address plus a route and passes it to Send. Send sets the token as the Authorization
 * header, awaits the request, disposes it on leaving, and returns the body text. Any failure is
 * logged and gives null instead, so callers must check for null before parsing.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public static class PlayerRepository
{
    public static async Task<string> GetLatestSeason(string api, string token)
    {
        // Routes are appended directly, so api must end with a slash.
        return await Send(UnityWebRequest.Get(api + "seasons/latest"), token);
    }

    public static async Task<string> GetMatchingTime(string api, string token)
    {
        return await Send(UnityWebRequest.Get(api + "matching-time"), token);
    }

    public static async Task<string> GetLeaguedata(string api, string token)
    {
        return await Send(UnityWebRequest.Get(api + "leagues"), token);
    }

    public static async Task<string> GetSeriesDetails(string api, string token)
    {
        return await Send(UnityWebRequest.Get(api + "series"), token);
    }

    public static async Task<string> ClaimDailyLoginReward(string api, string token)
    {
        // This POST sends an empty form; only the route and token carry meaning.
        return await Send(UnityWebRequest.Post(api + "users/claim-daily-login-reward", new WWWForm()), token);
    }

    public static async Task<string> GetUserDetailsAPI_New(string api, string token, string walletAddress)
    {
        return await Send(UnityWebRequest.Get(api + "users/details?walletAddress=" + walletAddress), token);
    }

    // The answer's text on success; null (and a log line) otherwise.
    static async Task<string> Send(UnityWebRequest request, string token)
    {
        using (request)
        {
            request.SetRequestHeader("Authorization", token);
            await request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                return request.downloadHandler.text;
            }
            Debug.Log("PlayerRepository error : " + request.error);
            return null;
        }
    }
}
