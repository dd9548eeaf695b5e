/*
 * Finds a named sprite array set in the inspector and returns a sprite by index. An unknown name
 * returns null.
 */
using System;
using UnityEngine;

public class SpriteArraysDictionary : MonoBehaviour
{
	[Serializable]
	public struct SpriteArray
	{
		public string CodeName;
		public Sprite[] Sprites;
	}

	public SpriteArray[] SpriteArrays;

	public Sprite GetSprite(string name, int imageIndex)
	{
		foreach (var sa in SpriteArrays)
		{
			if (sa.CodeName.Equals(name))
			{
                // The index wraps by modulo, so index 5 over 3 sprites gives sprite 2.
                return sa.Sprites[imageIndex % sa.Sprites.Length];
            }
		}
        
        return null;
    }
}
