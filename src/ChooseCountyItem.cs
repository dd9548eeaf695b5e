/*
 * A list entry that reports its stored country code to its ChooseCountry.
 */
using UnityEngine;

public class ChooseCountyItem : MonoBehaviour
{
    public ChooseCountry ChooseCountry;
    public string CountryCode;

    public void SetCountry()
    {
        ChooseCountry.SetCountry(CountryCode);
    }
}
