/*
 * Shows one chat product as a clickable item and passes itself to the callback given in Init.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhraseView : MonoBehaviour
{
    public TextMeshProUGUI PhraseText;
    public TextMeshProUGUI PriceText;
    public Image Smile;
    public RawImage RSmile;
    public ServerProduct Product;
    public SpriteDictionary Smiles;
    
    private Action<PhraseView> _callback;

    /// <summary>
    /// PriceText is always filled; PhraseText and the Smile sprite are set only when assigned.
    /// Smile keeps its earlier sprite when Smiles has none for the codename.
    /// </summary>
    public void Init(ServerProduct product, Action<PhraseView> callback)
    {
        Product = product;
        if (null != PhraseText)
        {
            PhraseText.text = product.name_rus;
        }

        PriceText.text = product.price.ToString();

        if (null != Smile)
        {
            Sprite sprite = Smiles.GetSprite(product.codename);
            if (null != sprite)
            {
                Smile.sprite = sprite;
            }
        }
        _callback = callback;
    }

    public void OnClick()
    {
        if (null != _callback)
        {
            _callback(this);
        }
    }
}
