/*
 * Shows a shadow sprite only for stacks of more than five cards and fades its alpha up over a
 * short timer. Activate starts the fade and can move the sprite relative to the last card, and
 * Deactivate hides it.
 */
using UnityEngine;

public class DeckShadowStay : MonoBehaviour {

    public SpriteRenderer spriteRenderer;


    bool _launched = false;
    float _duration = 0.3f, _timer = 0.3f;

    public void Activate(int cardsCount, bool shift, Vector3 lastCardPosition, Vector3 lastCardRtation)
    {
        if (cardsCount > 5)
        {
            spriteRenderer.enabled = true;
            if (shift)
            {
                // The rotation uses the negated z angle of the last card.
                transform.localPosition = new Vector3(lastCardPosition.x - 14.68549f, lastCardPosition.y - 26.7f, transform.localPosition.z);
                transform.localRotation = Quaternion.Euler(0, 0, -lastCardRtation.z);
            }
            // The timer starts at 0.2 of the 0.3 duration, so the fade begins near alpha (1 -
            // 0.2/0.3)/2.2 ≈ 0.15, not zero.
            _timer = 0.2f;
            _launched = true;
        }
        else spriteRenderer.enabled = false;
    }

    public void Deactivate()
    {
        spriteRenderer.enabled = false;
        _launched = false;
    }
    // Use this for initialization
    void Start () {
        Deactivate();
    }

    // Update is called once per frame
    void Update () {
		if(_launched)
        {
            if(_timer >= 0)
            {
                // Alpha grows as the timer falls and is at most 1/2.2 ≈ 0.45 when the timer nears
                // zero.
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, (1 - (_timer / _duration)) / 2.2f);
                _timer -= Time.deltaTime;
            }
            else
            {
                _launched = false;
            }
        }
	}
}
