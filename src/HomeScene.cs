/*
 * Home screen that copies the player's league name, badge and points, plus name and email, into
 * its UI fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeScene : MonoBehaviour
{
    public GameObject settingSection;
    public TextMeshProUGUI Rank;
    public string playerEmail;

    public TextMeshProUGUI leagueNameText;
    public TextMeshProUGUI leaguePointsText;
    public Image leagueBadgeImage;
    public TextMeshProUGUI playerNameText;
    public TextMeshProUGUI playerEmailText;

    public void DisplayPlayerLeagueData()
    {
        // The league details must already be loaded; a null data, league_data or battle_data
        // throws here.
        UserDetailsData data = LeagueManager.Instance.getUserDetails.data;
        string leagueName = data.league_data.leagueName;
        leagueNameText.text = leagueName;
        leagueBadgeImage.sprite = LeagueManager.Instance.GetLeagueBadge(leagueName);
        leaguePointsText.text = data.battle_data.leaguePoints.ToString();
    }

    public void ShowPlayerData()
    {
        playerNameText.text = PlayerPrefs.GetString("player_name");
        // This class never writes playerEmail, so the value shown is whatever another script or
        // the inspector set.
        playerEmailText.text = playerEmail;
    }
}
