/*
 * Looks up serialized sprites by name. The name-to-sprite dictionary is built in Start, and also
 * on any GetSprite call that comes before Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteDictionary : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _allSprites;

    private Dictionary<string, Sprite> _dictSprites;

    private bool _initiated;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        _dictSprites = new Dictionary<string, Sprite>();
        foreach (var sprite in _allSprites)
        {
            // Dictionary.Add throws on a repeated key, so every sprite in the array needs a
            // distinct name.
            _dictSprites.Add(sprite.name, sprite);
        }

        _initiated = true;
    }

    public Sprite GetSprite(string name)
    {
        if (!_initiated)
        {
            Init();
        }

        // Unknown names return null instead of throwing.
        if (_dictSprites.ContainsKey(name))
        {
            return _dictSprites[name];
        }

        return null;
    }

    public Sprite[] GetAllSprites()
    {
        return _allSprites;
    }
}
