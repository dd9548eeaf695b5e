/*
 * Holds the selected country code and shows its flag, opening and closing the country list through
 * the login screen animator. Each list item calls SetCountry, which stores the code, updates the
 * flag, closes the list and notifies OnCountryChanged. SetButtons is an editor context-menu action
 * that fills the list from the flag sprites.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseCountry : MonoBehaviour
{
    public RectTransform ListRoot;
    public SpriteDictionary FlagsDictionary;
    public GameObject ItemPrefab;
    public LoginScreenAnimator LoginScreenAnimator;
    public Action<string> OnCountryChanged;
    public Image CountryImage;

    /// <summary>
    /// Used until the user picks another country; it is also the key passed to FlagsDictionary for
    /// the flag.
    /// </summary>
    private string _countryCode = "RUS";

    public void Start()
    {
        if (CountryImage != null)
        {
            CountryImage.sprite = FlagsDictionary.GetSprite(_countryCode);
        }
    }

    public void Show()
    {
        LoginScreenAnimator.ShowChooseCountry();
    }

    public void Hide()
    {
        LoginScreenAnimator.HideChooseCountry();
    }

    public string GetCountryCode()
    {
        return _countryCode;
    }

    public void SetCountry(string countryCode)
    {
        _countryCode = countryCode;
        if (CountryImage != null)
        {
            CountryImage.sprite = FlagsDictionary.GetSprite(countryCode);
        }
        Hide();
        if (OnCountryChanged != null)
        {
            OnCountryChanged(countryCode);
        }
    }

    [ContextMenu("Set country buttons")]
    public void SetButtons()
    {
        // Each flag sprite's name becomes both the label and the country code, so SetCountry later
        // looks up the flag with that same name.
        var sprites = FlagsDictionary.GetAllSprites();
        for (int i = 0; i < sprites.Length; i++)
        {
            var item = Instantiate<GameObject>(ItemPrefab, ListRoot);
            item.transform.localScale = Vector3.one;
            item.name = "Item " + sprites[i].name;

            var label = item.GetComponentInChildren<TextMeshProUGUI>();
            // The prefab needs a child named "Image", a TextMeshProUGUI and a ChooseCountyItem, or
            // these lookups fail.
            var image = item.transform.Find("Image").GetComponent<Image>();
            var itemView = item.GetComponentInChildren<ChooseCountyItem>();

            label.text = sprites[i].name;
            image.sprite = sprites[i];

            itemView.ChooseCountry = this;
            itemView.CountryCode = sprites[i].name;

            image.SetNativeSize();
        }
    }
}
