/*
 * Parses a JSON string with Unity's JsonUtility into a country name and calling code.
 */
using UnityEngine;

[System.Serializable]
public class IpApiData 
{
    public string country_name;
    public string country_calling_code;
    public static IpApiData CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<IpApiData>(jsonString);
    }

}
