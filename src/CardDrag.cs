/*
 * Lets the player drag a card with the mouse, bending and tilting it once it is lifted above a
 * height threshold; on release the card is either played or the hand is rebuilt. All three mouse
 * handlers ignore cards that are not valid or are mid-animation. OnMouseDown stores the offset
 * that OnMouseDrag adds back each frame, and OnMouseUp checks against the same limits that
 * OnMouseDrag computes.
 */
using UnityEngine;

public class CardDrag : MonoBehaviour
{

    public Card Card;
    public MegaBend Bend;

    private Transform _thisTransform;
    private Camera _mainCam;
    private Vector3 _offset;

    void Start()
    {
        _thisTransform = transform;
        _mainCam = Camera.main;
    }

    #region DragAndDrop

    private void OnMouseDown()
    {
        if (!Card.IsValid)
        {
            return;
        }

        if (Card.IsAnimated)
        {
            return;
        }

        Card.CardAnimation.HideShadow();

        Vector2 point = Input.mousePosition;
        // The card's depth in screen space lets the mouse point convert back to a world point on
        // the card's own plane.
        float screenDepth = _mainCam.WorldToScreenPoint(_thisTransform.position).z;
        Vector3 v = _mainCam.ScreenToWorldPoint(new Vector3(point.x, point.y, screenDepth));
        _offset = _thisTransform.position - v;
    }


    private void OnMouseDrag()
    {
        if (!Card.IsValid)
        {
            return;
        }
        if (Card.IsAnimated)
        {
            return;
        }

        Vector2 point = Input.mousePosition;
        float screenDepth = _mainCam.WorldToScreenPoint(_thisTransform.position).z;
        Vector3 v = _mainCam.ScreenToWorldPoint(new Vector3(point.x, point.y, screenDepth)) + _offset;

        // Example: HeightInUnit 600 gives limitDown -287.8, and a card 200 units tall gives
        // limitUp -187.8.
        float limitDown = ((CameraScaler.HeightInUnit * -0.5f) + 12.2f);
        float limitUp = limitDown + Card.HeigthInUnits * 0.5f;
        // Below the lower limit the card is pinned in place, and it keeps its previous x as well
        // as y.
        if (v.y < limitDown)
        {
            Bend.angle = 0f;
            _thisTransform.position = new Vector3(_thisTransform.position.x, limitDown, _thisTransform.position.z);
        }
        else
        {
            if (v.y > limitUp)
            {
                // On the first frame above the limit the bend modifier is only switched on and its
                // gizmo placed, and bending starts on the next frame. With limitUp -187.8 and v.y
                // -132.8, angle is 55 / 5.5 = 10 and tilt is 55 / 6.5 ≈ 8.46 degrees.
                if (Bend.ModEnabled)
                {
                    Bend.angle = (v.y - limitUp) / 5.5f;
                    _thisTransform.rotation = Quaternion.Euler((v.y - limitUp) / 6.5f, 180f, 0f);
                }
                else
                {
                    Bend.ModEnabled = true;
                    Bend.gizmoPos = new Vector3(-0.4f, 0.78f, 0f);
                    Bend.gizmoRot = new Vector3(0f, 0f, -45f);
                }
            }
            else
            {
                Bend.angle = 0f;
            }
            _thisTransform.position = v;
        }
    }

    private void OnMouseUp()
    {
        if (!Card.IsValid)
        {
            return;
        }
        if (Card.IsAnimated)
        {
            return;
        }

        float limitDown = ((CameraScaler.HeightInUnit * -0.5f) + 12.2f);
        float limitUp = limitDown + Card.HeigthInUnits * 0.5f;
        // The check uses the card's last position, not the mouse, so a card pinned at the lower
        // limit goes back to the hand.
        if (_thisTransform.position.y > limitUp)
        {
            Card.TryHit();
        }
        else
        {
            JokerGame.Instance.RebulidMainHand();
        }
    }

    #endregion
}
