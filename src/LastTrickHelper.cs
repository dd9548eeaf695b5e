/*
 * Builds a view of the last trick from card values and slides it in and out under a dimming
 * overlay. SetCards takes cards from the pool, places each by the player derived from its status,
 * and closes the view. Show and Hide tween the Mover and Blackout in one sequence. If either
 * interrupts a running tween, it scales its duration by the Mover's progress. The lock collider
 * stays active from Show until Hide completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LastTrickHelper : MonoBehaviour
{
    public Transform BotPosition;
    public Transform LeftPosition;
    public Transform TopPosition;
    public Transform RightPosition;

    public Transform BotMoverPosition;
    public Transform LeftMoverPosition;
    public Transform TopMoverPosition;
    public Transform RightMoverPosition;

    /// <summary>
    /// Filled in Start, these maps are indexed by _lastWinnerAnchor in Show and Hide, so the anchor
    /// must be one of the four keys.
    /// </summary>
    protected Dictionary<Anchor, Transform> _anchor_cardPosition;
    protected Dictionary<Anchor, Transform> _anchor_moverPosition;

    protected List<Card> _cards;
    protected Anchor _lastWinnerAnchor;

    public Transform Mover;
    public Image Blackout;
    public GameObject GamePlayLockCollider;

    private Sequence _sequence;
    private float _totalDuration = 0.24f;

    private void Start()
    {
        _cards = new List<Card>();

        _anchor_cardPosition = new Dictionary<Anchor, Transform>();
        _anchor_cardPosition.Add(Anchor.Bot, BotPosition);
        _anchor_cardPosition.Add(Anchor.Left, LeftPosition);
        _anchor_cardPosition.Add(Anchor.Top, TopPosition);
        _anchor_cardPosition.Add(Anchor.Right, RightPosition);

        _anchor_moverPosition = new Dictionary<Anchor, Transform>();
        _anchor_moverPosition.Add(Anchor.Bot, BotMoverPosition);
        _anchor_moverPosition.Add(Anchor.Left, LeftMoverPosition);
        _anchor_moverPosition.Add(Anchor.Top, TopMoverPosition);
        _anchor_moverPosition.Add(Anchor.Right, RightMoverPosition);
    }

    public void SetCards(List<CardValue> cardValues, Anchor lastWinnerAnchor)
    {
        if (cardValues == null)
        {
            return;
        }

        if (cardValues.Count == 0)
        {
            return;
        }

        // Old cards go back only once new values are known; a null or empty list keeps the
        // previous view.
        ReturnCardsToPool();
        
        _lastWinnerAnchor = lastWinnerAnchor;

        float z = 10;
        float startZ = 10;
        float deltaZ = 2;

        for (int i = 0; i < cardValues.Count; i++)
        {
            CardValue cardvalue = cardValues[i];

            GameObject card = PoolManager.GetObject("Card");

            Card cardScript = card.GetComponent<Card>();
            cardScript.SetDefaultState();
            cardScript.SetValue(cardvalue);
            cardScript.IsOpened = true;
            cardScript.IsValid = false;
            cardScript.CardAnimation.CurrentMeshState = CardAnimation.MeshState.DoubleSided;
            
            // Status wraps onto players 1 to PlayersCount. With 4 players, status 5 gives
            // ((5-1)%4)+1 = 1.
            int playerIndex = ((cardvalue.Status - 1) % GameConstants.PlayersCount) + 1;
            Anchor anchor = JokerGame.Instance.GetPlayer(playerIndex).Anchor;
            // z is 10 minus 2 per player index, so player 1 sits at 8 and player 3 at 4. PutUnder
            // cards add 8 on top of this.
            z = startZ - playerIndex * deltaZ;

            card.transform.parent = _anchor_cardPosition[anchor];
            card.transform.localPosition = new Vector3(0, 0, cardScript.Value.Option == JokerOption.PutUnder ? z + 8 : z);
            // PutUnder cards keep a 0° Y rotation while others turn 180°, and each gets a random Z
            // tilt within ±4°.
            card.transform.localRotation = Quaternion.Euler(0, cardScript.Value.Option == JokerOption.PutUnder ? 0 : 180, Random.Range(-4f, 4f));
            card.transform.localScale = Vector3.one * GameConstants.CardsOnTableScale052;

            _cards.Add(cardScript);
        }

        // The view stays closed until Show is called.
        FastHide();
    }

    public void Show()
    {
        if (_cards.Count == 0)
        {
            FastHide();
            return;
        }

        GamePlayLockCollider.SetActive(true);

        Blackout.gameObject.SetActive(true);
        Mover.gameObject.SetActive(true);

        float duration = _totalDuration;

        // When this interrupts a running tween, the time is scaled by the Mover's world distance
        // from the origin over the anchor mover's. For example, a ratio of 0.5 gives 0.12 s.
        if (_sequence != null && _sequence.IsPlaying())
        {
            duration = (Mover.position.magnitude/_anchor_moverPosition[_lastWinnerAnchor].position.magnitude)*_totalDuration;
        }
        else
        {
            // On a fresh open, the overlay starts transparent and the Mover starts at the winner's
            // mover position.
            Blackout.color = new Color(0, 0, 0, 0);
            Mover.position = _anchor_moverPosition[_lastWinnerAnchor].position;            
        }

        // Killing the old sequence keeps two tweens from driving the Mover and Blackout at once.
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        var sequence = DOTween.Sequence();
        sequence.Append(Mover.DOLocalMove(new Vector3(0, 0, -500), duration).SetEase(Ease.InOutCubic));

        var sequence2 = DOTween.Sequence();
        sequence2.Append(Blackout.DOColor(new Vector4(0, 0, 0, 0.5f), duration));

        // Both parts are inserted at time 0, so the move and the fade run in parallel.
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, sequence);
        _sequence.Insert(0, sequence2);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void Hide()
    {
        if (_cards.Count == 0)
        {
            FastHide();
            return;
        }

        float duration = _totalDuration;
        Vector3 destinationPosition = _anchor_moverPosition[_lastWinnerAnchor].position;

        GamePlayLockCollider.SetActive(true);

        if (_sequence != null &&_sequence.IsPlaying())
        {
            // This is the complement of the Show ratio. A ratio of 0.25 leaves 0.75 × 0.24 = 0.18
            // s.
            duration = (1 - (Mover.position.magnitude/_anchor_moverPosition[_lastWinnerAnchor].position.magnitude))*_totalDuration;
        }
        else
        {
            // On a fresh close, the fade starts from the fully dimmed 0.5 alpha.
            Blackout.color = new Color(0,0,0,0.5f);
        }

        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        var sequence = DOTween.Sequence();
        // The target is a world position, so the move is made in world space.
        sequence.Append(Mover.DOMove(destinationPosition, duration));

        var sequence2 = DOTween.Sequence();
        sequence2.Append(Blackout.DOColor(new Vector4(0, 0, 0, 0), duration));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, sequence);
        _sequence.Insert(0, sequence2);

        // The objects are switched off and the lock released only when the close ends; Show has no
        // such callback, so the lock stays on while the view is open.
        _sequence.InsertCallback(duration, () =>
        {
            Blackout.gameObject.SetActive(false);
            GamePlayLockCollider.SetActive(false);
            Mover.gameObject.SetActive(false);
        });

        _sequence.SetAutoKill();
        _sequence.Play();
    }

    /// <summary>
    /// Killing the sequence skips Hide's callback, so the same three objects are switched off
    /// directly.
    /// </summary>
    private void FastHide()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        Blackout.gameObject.SetActive(false);
        GamePlayLockCollider.SetActive(false);
        Mover.gameObject.SetActive(false);
    }

    public void SetDefaultState()
    {
        ReturnCardsToPool();

        FastHide();
    }

    /// <summary>
    /// The null check covers calls made before Start has created the list.
    /// </summary>
    private void ReturnCardsToPool()
    {
        if (_cards != null)
        {
            foreach (var card in _cards)
            {
                card.SetDefaultState();
                card.GetComponent<PoolObject>().ReturnToPool();
            }    
        }
        
        _cards = new List<Card>();
    }
}
