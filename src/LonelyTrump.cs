/*
 * Shows a single trump-suit sprite on a container at a fixed table spot, either placed at once or
 * slid in from a screen edge with DOTween, and slides it off upward to hide it. The suit chooses
 * the sprite. One sequence field holds the running tween, so each new show or hide kills the
 * previous one first. The open flag makes a repeated animated show or hide do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class LonelyTrump : MonoBehaviour
{
    public Transform Container;
    public SpriteRenderer Renderer;
    public Sprite[] SuitSprites;
    public Transform DefaultPosition;

    /// <summary>
    /// Holds the latest tween so KillAnimations can stop it before another move starts.
    /// </summary>
    protected Sequence _sequence;
    protected bool _isOpen;


    void Start()
    {
        SetDefaultState();
    }

    /// <summary>
    /// Unlike PlayAnimationShow, this ignores the open flag and jumps straight to DefaultPosition
    /// with no tween.
    /// </summary>
    public void Show(CardSuit suit)
    {
        _isOpen = true;
        KillAnimations();
        Container.gameObject.SetActive(true);
        Container.position = DefaultPosition.position;
        Container.rotation = DefaultPosition.rotation;

        SetSprite(suit);
    }

    public void PlayAnimationShow(CardSuit suit, Anchor anchor)
    {
        if (_isOpen)
            return;
        _isOpen = true;
        KillAnimations();
        Container.gameObject.SetActive(true);
        SetSprite(suit);

        Vector3 posFrom = Vector3.zero;
        Vector3 posTo = DefaultPosition.position;
        // The slide first lands at z -350, then a 0.04 s step snaps to the real default position.
        posTo.z = -350;
        Vector3 rotTo = Vector3.zero;

        // Starts 70 units beyond the matching screen edge, turned so it rotates back to zero on
        // the way in; e.g. Left starts at x = -WidhtInUnit/2 - 70 with Z at -90.
        switch (anchor)
        {
            case Anchor.Bot:
                posFrom = new Vector3(0, -CameraScaler.HeightInUnit / 2 - 70, -350);
                rotTo = new Vector3(0, 0, 0);
                break;
            case Anchor.Left:
                posFrom = new Vector3(-CameraScaler.WidhtInUnit / 2 - 70, 0, -350);
                rotTo = new Vector3(0, 0, -90);
                break;
            case Anchor.Top:
                posFrom = new Vector3(0, CameraScaler.HeightInUnit / 2 + 70, -350);
                rotTo = new Vector3(0, 0, -180);
                break;
            case Anchor.Right:
                posFrom = new Vector3(CameraScaler.WidhtInUnit / 2 + 70, 0, -350);
                rotTo = new Vector3(0, 0, 90);
                break;
        }

        Container.position = posFrom;
        Container.rotation = Quaternion.Euler(rotTo);

        var moveOnTable = DOTween.Sequence();
        moveOnTable.Append(Container.DOMove(posTo, 0.4f));
        moveOnTable.Append(Container.DOMove(DefaultPosition.position, 0.04f));

        var rotateOnTable = DOTween.Sequence();
        rotateOnTable.Append(Container.DORotate(Vector3.zero, 0.4f));

        // Both sub-sequences are inserted at time 0, so movement and rotation run together for 0.4
        // s.
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, moveOnTable);
        _sequence.Insert(0, rotateOnTable);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void SetDefaultState()
    {
        _isOpen = false;
        KillAnimations();
        Container.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves from wherever it is to 70 units above the top screen edge, keeping x and z; the
    /// container stays active afterwards.
    /// </summary>
    public void PlayAnimationHide()
    {
        if (!_isOpen)
            return;
        _isOpen = false;
        KillAnimations();

        var posFrom = Container.position;
        var posTo = new Vector3(posFrom.x, CameraScaler.HeightInUnit / 2 + 70, posFrom.z);
        
        var moveOnHand = DOTween.Sequence();
        moveOnHand.Append(Container.DOMove(posTo, 0.4f));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, moveOnHand);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    protected void SetSprite(CardSuit suit)
    {
        // The enum's integer value indexes the array, so SuitSprites needs a slot for every suit
        // value passed in.
        Renderer.sprite = SuitSprites[(int)suit];
    }

    protected void KillAnimations()
    {
        if (_sequence != null)
            _sequence.Kill();
    }
}
