using UnityEngine;

public class UserRegisterationManager : MonoBehaviour
{
    // API root, ending in "/"; defaults to the game server stand-in on this machine, hosts overwrite it.
    public static string currentAPI = "http://127.0.0.1:5080/";

    public static bool LoggedIn
    {
        get
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString("LoginToken"));
        }
    }

    public GameObject SignUpPanalwithPhone;
}
