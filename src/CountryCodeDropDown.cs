/*
 * Exposes the last-awakened instance statically so other scripts can hide the country code panel.
 */
using UnityEngine;

public class CountryCodeDropDown : MonoBehaviour
{
    public static CountryCodeDropDown instance;

    public GameObject CountryCodePanal;

    private void Awake()
    {
        instance = this;
    }

    public void ClosePanal()
    {
        CountryCodePanal.SetActive(false);
    }
}
