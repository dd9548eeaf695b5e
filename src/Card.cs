/*
 * Unity component for one playing card that keeps its value and its open and valid flags, and
 * shows them on a flat sprite and on the second material of a double-sided mesh. Each change to
 * the value or either flag reruns the sprite update, which looks sprites up by code in an array
 * set in the inspector. SetDefaultState resets both flags and the CardAnimation state. Taps go
 * through TryHit, which passes the card to the game singleton.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    public CardAnimation CardAnimation;
    public MeshRenderer DoubleSidedBodyMeshRenderer;

    [System.Serializable]
    public struct CardSprite
    {
        public string code;
        public Sprite sprite;
    }

    public CardSprite[] CardSprites;
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D BoxCollider;

    protected CardValue _value;

    public CardValue Value { get { return _value; } }

    /// <summary>
    /// The base width of 180 is scaled by local x scale, so a scale of 0.5 gives 90.
    /// </summary>
    public float WidthInUnits { get { return 180.0f * transform.localScale.x; } }
    public float HeigthInUnits { get { return 265.0f * transform.localScale.y; } }

    protected bool _isOpened;
    public bool IsOpened
    {
        get { return _isOpened; }
        set
        {
            _isOpened = value;
            UpdateCardSprite();
        }
    }

    protected bool _isValid;
    public bool IsValid
    {
        get { return _isValid; }
        set
        {
            _isValid = value;
            UpdateCardSprite();
        }
    }

    public void SetValue(CardValue value)
    {
        // A null value is logged but still stored, and the card then shows the empty-code sprite.
        if(value == null)
        {
            Debug.LogError("Card set value ERROR: value is null!!!");
        }
        _value = value;
        UpdateCardSprite();
    }

    void UpdateCardSprite()
    {
        if (_isOpened && _value != null)
        {
            Sprite s = FindSprite(_value.GetCode());
            spriteRenderer.sprite = s;
            // A missing face sprite leaves the flat renderer blank and material 1 unchanged,
            // without logging.
            if (s == null)
            {
                return;
            }
            DoubleSidedBodyMeshRenderer.materials[1].mainTexture = s.texture;
            // Offset and scale map the sprite's rect inside its texture into UV space. For
            // example, rect x 256 in a 1024-wide texture gives an offset of 0.25.
            DoubleSidedBodyMeshRenderer.materials[1].mainTextureOffset = new Vector2(s.textureRect.x / s.texture.width, s.textureRect.y / s.texture.height);
            DoubleSidedBodyMeshRenderer.materials[1].mainTextureScale = new Vector2(s.textureRect.width / s.texture.width, s.textureRect.height / s.texture.height);
        }
        else
        {
            // When closed, the flat renderer shows the empty-code sprite, but material 1 still
            // receives the value's face.
            Sprite s = FindSprite(CardValue.GetEmptyCode());
            spriteRenderer.sprite = s;
            if(_value != null)
            {
                s = FindSprite(_value.GetCode());
                if(s == null)
                {
                    Debug.LogError("Card. sprite not found. code: " + _value.GetCode());
                    return;
                }
                DoubleSidedBodyMeshRenderer.materials[1].mainTexture = s.texture;
                DoubleSidedBodyMeshRenderer.materials[1].mainTextureOffset = new Vector2(s.textureRect.x / s.texture.width, s.textureRect.y / s.texture.height);
                DoubleSidedBodyMeshRenderer.materials[1].mainTextureScale = new Vector2(s.textureRect.width / s.texture.width, s.textureRect.height / s.texture.height);
            }
            
        }
    }

    Sprite FindSprite(string code)
    {
        // This is a linear search for an exact code match, so with duplicate codes the first entry
        // wins. It returns null when no code matches.
        for (int i = 0; i < CardSprites.Length; i++)
        {
            if (CardSprites[i].code.Equals(code))
                return CardSprites[i].sprite;
        }
        return null;
    }

    public void SetDefaultState()
    {
        IsOpened = false;
        IsValid = false;
        CardAnimation.DisableProjectorShadow();
        CardAnimation.KillAllAnimations();
        CardAnimation.DisableBend();
        CardAnimation.HideShadow();
        CardAnimation.CurrentMeshState = CardAnimation.MeshState.OneSided;
    }

    public bool IsAnimated
    {
        get { return CardAnimation.IsAnimated(); }
    }

    public void TryHit()
    {
        if(!_isOpened)
        {
            return;
        }

        if(!_isValid)
        {
            return;
        }
        Debug.Log("Card TryHit");
        // Clearing IsValid before dispatch makes further taps do nothing until the flag is set
        // again.
        IsValid = false;

        // A joker suit opens the option panel instead of sending the hit directly.
        if(Value.Suit != CardSuit.J)
        {
            JokerGame.Instance.SendHit(Value);
        } else
        {
            JokerGame.Instance.OpenJokerOptionPanel(Value);
        }
    }

    /// <summary>
    /// This editor menu action copies each sprite's asset name into its code, so lookups match
    /// sprite names.
    /// </summary>
    [ContextMenu("Set Sprites")]
    void SetSprites()
    {
        for (int i = 0; i < CardSprites.Length; i++)
        {
            CardSprites[i].code = CardSprites[i].sprite.name;
        }
    }

    private void OnDestroy()
    {
        CardAnimation.KillAllAnimations();
    }

}
