/*
 * Drives a card's motion on the table with DOTween. PlayAnimation picks a routine by name, and
 * each routine builds parallel child sequences for position, scale, rotation and the MegaBend
 * angle, then inserts them at time zero into one parent sequence. Timed callbacks on that parent
 * show the double-sided body, toggle the projector shadow, enable or reset the bend and play named
 * sounds through the audio manager. Every routine hands its parent sequence to the inherited
 * AddTweenInList, and all but PlayDOA call KillAllAnimations first. Bend gizmo and region settings
 * are shared, so whatever one routine leaves in place is what the next one starts from.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Component on a card object. The Card, the two mesh bodies, the shadow objects and the MegaBend
/// are wired in the inspector, and every Play routine animates this GameObject's own transform.
/// </summary>
public class CardAnimation : AnimationKiller
{
    /// <summary>
    /// Signature of the per-card completion callback. PlayDistribution invokes it with this
    /// component's Card when its sequence completes.
    /// </summary>
    public delegate void CardAnimationComplete(Card card);
    /// <summary>
    /// Bundle of inputs for PlayAnimation. Each routine reads only some of the fields, so the ones
    /// it ignores may be left at their defaults.
    /// </summary>
    public struct CardAnimationParams
    {
        /// <summary>
        /// Stacking index, read only by PlayDistribution. It lowers the z of the in-flight waypoint
        /// and of the final spot by one unit per index step.
        /// </summary>
        public int Index;
        /// <summary>
        /// Selects the routine in PlayAnimation and must match one of its case strings exactly; any
        /// other value plays nothing.
        /// </summary>
        public string AnimationName;
        /// <summary>
        /// Target position, in world space except in PlayMove with IsLocal set. Several routines
        /// replace its z on intermediate waypoints and use it unchanged only on the last step.
        /// </summary>
        public Vector3 DestinationPosition;
        /// <summary>
        /// Read only by PlayMove, where true tweens localPosition instead of position.
        /// </summary>
        public bool IsLocal;
        public float DestinationRotation;
        /// <summary>
        /// Final uniform scale for the hit and put-under routines. The ace and distribution
        /// routines use _handCardsScale instead.
        /// </summary>
        public float DestinationScale;
        /// <summary>
        /// Tween length in seconds, read only by PlayMove. The other routines use fixed durations.
        /// </summary>
        public float Duration;
        /// <summary>
        /// Start delay in seconds, applied with SetDelay by PlayDOA, PlayDistribution and PlayMove.
        /// The remaining routines start at once.
        /// </summary>
        public float Delay;
        /// <summary>
        /// Side the card comes from. It picks offsets and angles in the ace, distribution and
        /// opponent routines, and the opponent routines log an error for Bot.
        /// </summary>
        public Anchor StartAnchor;
        /// <summary>
        /// Only compared with PutUnder in PlayAnimation, to choose between the hit and put-under
        /// variants.
        /// </summary>
        public JokerOption JokerOption;
        /// <summary>
        /// Read only by PlayDOA, where together with StartAnchor it selects the final flip and z
        /// angle.
        /// </summary>
        public Anchor EndAnchor;
        /// <summary>
        /// DOTween callback that PlayMove attaches only when it is not null.
        /// </summary>
        public TweenCallback OnComplete;
        /// <summary>
        /// Invoked with the Card by PlayDistribution on completion, when it is not null.
        /// </summary>
        public CardAnimationComplete Callback;
    }

    /// <summary>
    /// Which card body is shown. The CurrentMeshState setter keeps exactly one of the two bodies
    /// active.
    /// </summary>
    public enum MeshState
    {
        OneSided,
        DoubleSided
    }

    [SerializeField] public Card Card;
    [SerializeField] public GameObject OneSidedBody;
    [SerializeField] public GameObject DoubleSidedBody;
    [SerializeField] public GameObject ShadowProjector;
    /// <summary>
    /// Bend modifier whose angle the routines tween. Its gizmo, region and enabled state are set
    /// per routine and keep those values until DisableBend or another routine changes them.
    /// </summary>
    [SerializeField] public MegaBend Bend;
    /// <summary>
    /// Side shadows, toggled by ShowShadowLeft, ShowShadowRight and HideShadow. None of the Play
    /// routines touch them.
    /// </summary>
    public GameObject ShadowLeft;
    public GameObject ShadowRight;
    /// <summary>
    /// Starts as OneSided, but the bodies are switched only when the CurrentMeshState setter runs.
    /// </summary>
    private MeshState _currentMeshState = MeshState.OneSided;
    /// <summary>
    /// Ease curve shared by nearly every tween. It is assigned only in Start.
    /// </summary>
    private AnimationCurve _defaultCurve;
    /// <summary>
    /// Half-widths of the random jitter added to final positions (world units) and final z angles
    /// (degrees). Random.Range(-5, 5) gives up to 5 units either way. PlayDistribution doubles the
    /// position limits and triples the angle limit.
    /// </summary>
    private float _posXShiftLimit = 5f;
    private float _posYShiftLimit = 5f;
    private float _angleZShiftLimit = 4f;
    /// <summary>
    /// The scale of cards in hand.
    /// </summary>
    private float _handCardsScale = 0.547f;

    /// <summary>
    /// Setting the state also activates the matching body and deactivates the other one. A value
    /// outside the two enum members is only stored in the field.
    /// </summary>
    [SerializeField]
    public MeshState CurrentMeshState
    {
        get { return _currentMeshState; }
        set
        {
            _currentMeshState = value;
            switch (value)
            {
                case MeshState.OneSided:
                    OneSidedBody.SetActive(true);
                    DoubleSidedBody.SetActive(false);
                    break;
                case MeshState.DoubleSided:
                    OneSidedBody.SetActive(false);
                    DoubleSidedBody.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// The projector shadow is switched on when a card lifts and off when it lands, through timed
    /// callbacks in the Play routines.
    /// </summary>
    public void EnableProjectorShadow()
    {
        ShadowProjector.SetActive(true);
    }

    public void DisableProjectorShadow()
    {
        ShadowProjector.SetActive(false);
    }

    /// <summary>
    /// Returns the bend modifier to a neutral pose: disabled, zero angle, gizmo at the origin
    /// turned 45 degrees about z, and no region. The ace and trump routines call it on completion.
    /// The hit and put-under routines do not, so their bend settings stay in place afterwards.
    /// </summary>
    public void DisableBend()
    {
        Bend.ModEnabled = false;
        Bend.angle = 0;
        Bend.gizmoPos = Vector3.zero;
        Bend.gizmoRot = new Vector3(0f, 0f, 45f);
        Bend.doRegion = false;
        Bend.from = 0f;
        Bend.to = 0;
    }

    /// <summary>
    /// Only re-enables the modifier; the angle and gizmo keep whatever values they last had.
    /// </summary>
    private void EnableBend()
    {
        Bend.ModEnabled = true;
    }

    /// <summary>
    /// Used as a timed callback. It shows the double-sided body and marks the Card as opened in the
    /// same call, so the two change together.
    /// </summary>
    public void ChangeMeshStateToDoubleSided()
    {
        CurrentMeshState = MeshState.DoubleSided;
        Card.IsOpened = true;
    }

    /// <summary>
    /// At most one side shadow is shown at a time; HideShadow turns both off.
    /// </summary>
    public void ShowShadowLeft()
    {
        ShadowRight.SetActive(false);
        ShadowLeft.SetActive(true);
    }

    public void ShowShadowRight()
    {
        ShadowRight.SetActive(true);
        ShadowLeft.SetActive(false);
    }

    public void HideShadow()
    {
        ShadowRight.SetActive(false);
        ShadowLeft.SetActive(false);
    }


    /// <summary>
    /// Dispatches on the exact AnimationName string. An unmatched name falls to default, plays
    /// nothing and leaves any running tweens untouched.
    /// </summary>
    public void PlayAnimation(CardAnimationParams animationParams)
    {
        switch (animationParams.AnimationName)
        {
            case "card drop on ace first":
                PlayDOAFirst(animationParams);
                break;
            case "card drop on ace":
                PlayDOA(animationParams);
                break;
            case "distribution":
                PlayDistribution(animationParams);
                break;
            case "set trump":
                PlaySetTrump(animationParams);
                break;
            case "move":
                PlayMove(animationParams);
                break;
            case "hit card main player":
                // PutUnder selects the put-under variant; any other joker option plays the normal
                // hit.
                if (animationParams.JokerOption == JokerOption.PutUnder)
                {
                    PlayPutUnderMainPlayer(animationParams);
                }
                else
                {
                    PlayHitMainPlayer(animationParams);
                }
                break;
            case "hit card other player":
                if (animationParams.JokerOption == JokerOption.PutUnder)
                {
                    PlayPutUnderOtherPlayer(animationParams);
                }
                else
                {
                    // The integer Random.Range excludes its upper bound, so index is 0 or 1 with
                    // equal chance and exactly one of the two hit variants runs.
                    var index = UnityEngine.Random.Range(0, 2);
                    if (index == 0)
                        PlayHitOtherPlayer1(animationParams);
                    if (index == 1)
                        PlayHitOtherPlayer2(animationParams);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the ease used by most tweens. Keys at (0,0) and (1,1) with zero tangents give a
    /// smooth ease-in-out: at t = 0.25 the curve yields 3(0.25)^2 - 2(0.25)^3 = 0.15625, and at t =
    /// 0.5 it yields 0.5. The Play routines read this field, so they rely on Start having run
    /// first.
    /// </summary>
    private void Start()
    {
        Keyframe start = new Keyframe(0, 0, 0, 0);
        Keyframe end = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(start, end);
    }

    /// <summary>
    /// First card dropped on an ace pile. The card lifts to z -300, overshoots around the target in
    /// x, flips while it turns, bends in mid-air and lands on the target plus random jitter. The
    /// longest child tracks, x and y at 0.56 s, set the total length. Delay and Callback are not
    /// read here.
    /// </summary>
    public void PlayDOAFirst(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        var rndPosXShiftOffset = Random.Range(-_posXShiftLimit, _posXShiftLimit);
        var rndPosYShiftOffset = Random.Range(-_posYShiftLimit, _posYShiftLimit);
        var rndAngleZShiftOffset = Random.Range(-_angleZShiftLimit, _angleZShiftLimit);

        float posOffsetX1 = 10, posOffsetX2 = 5, posOffsetY = 55;
        float angleX3 = 180;
        // angle starts from the current z rotation. angleFull becomes the y of the final pose, and
        // angleChange the z the card turns to in the first rotation step.
        float angle = transform.rotation.eulerAngles.z, angleFull = 0, angleChange = 0;

        switch (animationParams.StartAnchor)
        {
            case Anchor.Bot:
                posOffsetX1 = 10;
                posOffsetX2 = 5;
                posOffsetY = 55;
                angleX3 = -180;
                angleFull = 0;
                // eulerAngles.z is already in [0, 360), so (angle + 360) % 360 equals angle and
                // this line doubles it: a card at 90 degrees starts the turn from 180. angleChange
                // stays 0.
                angle += (angle + 360) % 360;
                angleChange = (angleChange + 360) % 360;
                break;
            case Anchor.Left:
                posOffsetX1 = 55;
                posOffsetX2 = 35;
                posOffsetY = 10;
                // Side anchors use the current z as the first rotation target, so the first
                // rotation step holds still and only the second one flips the card.
                angleChange = angle;
                break;
            case Anchor.Right:
                posOffsetX1 = -55;
                posOffsetX2 = -35;
                posOffsetY = 10;
                angleChange = angle;
                angleX3 = -180;
                angleFull = 0;
                break;
            case Anchor.Top:
                posOffsetX1 = -10;
                posOffsetX2 = -5;
                posOffsetY = -55;
                // Top: with a current z of 90 the start becomes 90 + 90 - 180 = 0. angleChange
                // becomes 0 + 180 = 180, so the first step targets a half turn.
                angle += (angle + 360) % 360 - 180;
                angleChange = (angleChange + 360) % 360 + 180;
                break;
        }

        // x passes the target by posOffsetX1, eases back to posOffsetX2, goes out to posOffsetX1
        // again and settles at the target plus jitter, over 0.24 + 0.08 + 0.12 + 0.12 = 0.56 s.
        // For Bot that is +10, +5, +10, then within ±5.
        var moveX = DOTween.Sequence();
        moveX.Append(
            transform.DOMoveX(animationParams.DestinationPosition.x + posOffsetX1, 0.24f).SetEase(_defaultCurve));
        moveX.Append(
            transform.DOMoveX(animationParams.DestinationPosition.x + posOffsetX2, 0.08f).SetEase(_defaultCurve));
        moveX.Append(
            transform.DOMoveX(animationParams.DestinationPosition.x + posOffsetX1, 0.12f).SetEase(_defaultCurve));
        moveX.Append(
            transform.DOMoveX(animationParams.DestinationPosition.x + rndPosXShiftOffset, 0.12f).SetEase(_defaultCurve));
        // y reaches target + posOffsetY in 0.32 s and settles at target + jitter by 0.56 s, in
        // parallel with x.
        var moveY = DOTween.Sequence();
        moveY.Append(transform.DOMoveY(animationParams.DestinationPosition.y + posOffsetY, 0.32f)
            .SetEase(_defaultCurve));
        moveY.Append(transform.DOMoveY(animationParams.DestinationPosition.y + rndPosYShiftOffset, 0.24f)
            .SetEase(_defaultCurve));
        var moveZ = DOTween.Sequence();
        // A zero-length tween snaps z to -300 at the start. After 0.24 s the card descends to the
        // target z over 0.2 s, alongside the scale change and the second rotation step.
        moveZ.Append(transform.DOMoveZ(-300, 0f).SetEase(_defaultCurve));
        moveZ.AppendInterval(0.24f);
        moveZ.Append(transform.DOMoveZ(animationParams.DestinationPosition.z, 0.2f).SetEase(_defaultCurve));
        var scale = DOTween.Sequence();
        scale.AppendInterval(0.24f);
        scale.Append(transform.DOScale(_handCardsScale, 0.2f).SetEase(_defaultCurve));

        var startValueAngle = new Vector3(0f, 0f, angle);
        var endValueAngle = new Vector3(0f, 0f, angleChange);
        var endValueAngle2 = new Vector3(angleX3, angleFull, angleChange + rndAngleZShiftOffset);

        var rotate = DOTween.Sequence();
        // The rotation is set at once, before the sequence plays, which also zeroes x and y; the
        // first DORotate then starts from this pose.
        transform.rotation = Quaternion.Euler(startValueAngle);

        rotate.Append(transform.DORotate(endValueAngle, 0.24f).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(endValueAngle2, 0.2f).SetEase(_defaultCurve));

        var bend = DOTween.Sequence();
        bend.AppendInterval(0.24f);
        // The bend peaks at 45 at 0.36 s and is flat again at 0.48 s, while the card descends.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 45, 0.12f).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.12f).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0, moveX);
        animationSeq.Insert(0, moveY);
        animationSeq.Insert(0, moveZ);
        animationSeq.Insert(0, scale);
        animationSeq.Insert(0, rotate);

        animationSeq.Insert(0f, bend);
        // DisableBend runs at the appended end (0.56 s) and again from OnComplete. The bend is
        // enabled at time zero by the callback below, so the modifier is active only during the
        // move.
        animationSeq.AppendCallback(DisableBend);
        // Time-zero callbacks: the card shows its double-sided body at once, and the bend and
        // projector shadow switch on as it lifts.
        animationSeq.InsertCallback(0, ChangeMeshStateToDoubleSided);
        animationSeq.InsertCallback(0, EnableBend);
        animationSeq.InsertCallback(0, EnableProjectorShadow);
        animationSeq.InsertCallback(0, () => { PlaySound("card pull on ace"); });
        // 0.24 + 0.06 + 0.08 + 0.06 = 0.44 s, when the z descent, the scale and the second
        // rotation finish. The drop sound follows at 0.52 s.
        animationSeq.InsertCallback(0.24f + 0.06f + 0.08f + 0.06f, DisableProjectorShadow);
        animationSeq.InsertCallback(0.24f + 0.06f + 0.08f + 0.06f + 0.08f,
            () => { PlaySound("card drop on ace first"); });
        animationSeq.OnComplete(DisableBend);
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Later cards dropped on an ace pile. The card lifts to z -300 where it stands, swings briefly
    /// to one side, glides to a point near the target and settles on the target plus jitter, while
    /// it flips and turns according to StartAnchor and EndAnchor. Unlike the other routines it does
    /// not call KillAllAnimations first, and it applies Delay.
    /// </summary>
    public void PlayDOA(CardAnimationParams animationParams)
    {
        var rndPosXShiftOffset = Random.Range(-_posXShiftLimit, _posXShiftLimit);
        var rndPosYShiftOffset = Random.Range(-_posYShiftLimit, _posYShiftLimit);
        var rndAngleZShiftOffset = Random.Range(-_angleZShiftLimit, _angleZShiftLimit);

        // prePosX/Y is the approach point relative to the target, preOffsetX/Y the first swing
        // relative to the start, angle the forced starting z, preAngle the z before the flip, and
        // preAngleX/Y the final flip axes. These defaults apply only when StartAnchor matches no
        // case.
        float prePosX = -10, prePosY = -27, preOffsetX = 30, preOffsetY = 20;
        float preAngleX = 180;
        float preAngleY = 0;
        float angle = transform.rotation.eulerAngles.z, preAngle = 0;
        switch (animationParams.StartAnchor)
        {
            case Anchor.Bot:
                prePosX = 10;
                prePosY = -27;
                preOffsetX = 30;
                preOffsetY = 20;
                // The starting z is forced to 0 for Bot and Top starts and to 90 for Left and
                // Right starts, whatever the card's current rotation.
                angle = 0;
                // Left and Right ends always give z 90 with a flip about x. Bot and Top ends give
                // z 0 from Bot or Top starts and 180 from side starts, with a flip about y.
                switch (animationParams.EndAnchor)
                {
                    case Anchor.Bot:
                        preAngle = 0;
                        preAngleX = 0;
                        preAngleY = 180;
                        break;
                    case Anchor.Left:
                        preAngle = 90;
                        preAngleX = -180;
                        preAngleY = 0;
                        break;
                    case Anchor.Right:
                        preAngle = 90;
                        preAngleX = -180;
                        preAngleY = 0;
                        break;
                    case Anchor.Top:
                        preAngle = 0;
                        preAngleX = 0;
                        preAngleY = 180;
                        break;
                }

                break;
            case Anchor.Left:
                prePosX = -27;
                prePosY = 10;
                preOffsetX = 20;
                preOffsetY = -30;
                angle = 90;
                switch (animationParams.EndAnchor)
                {
                    case Anchor.Bot:
                        preAngle = 180;
                        preAngleX = 0;
                        preAngleY = 180;
                        break;
                    case Anchor.Left:
                        preAngle = 90;
                        preAngleX = 180;
                        preAngleY = 0;
                        break;
                    case Anchor.Right:
                        preAngle = 90;
                        preAngleX = 180;
                        preAngleY = 0;
                        break;
                    case Anchor.Top:
                        preAngle = 180;
                        preAngleX = 0;
                        preAngleY = 180;
                        break;
                }

                break;
            case Anchor.Right:
                prePosX = 27;
                prePosY = -10;
                preOffsetX = -20;
                preOffsetY = 30;
                angle = 90;
                switch (animationParams.EndAnchor)
                {
                    case Anchor.Bot:
                        preAngle = 180;
                        preAngleX = 0;
                        preAngleY = -180;
                        break;
                    case Anchor.Left:
                        preAngle = 90;
                        preAngleX = -180;
                        preAngleY = 0;
                        break;
                    case Anchor.Right:
                        preAngle = 90;
                        preAngleX = -180;
                        preAngleY = 0;
                        break;
                    case Anchor.Top:
                        preAngle = 180;
                        preAngleX = 0;
                        preAngleY = 180;
                        break;
                }

                break;
            case Anchor.Top:
                prePosX = -10;
                prePosY = 27;
                preOffsetX = -30;
                preOffsetY = -20;
                angle = 0;
                switch (animationParams.EndAnchor)
                {
                    case Anchor.Bot:
                        preAngle = 0;
                        preAngleX = 0;
                        preAngleY = -180;
                        break;
                    case Anchor.Left:
                        preAngle = 90;
                        preAngleX = 180;
                        preAngleY = 0;
                        break;
                    case Anchor.Right:
                        preAngle = 90;
                        preAngleX = 180;
                        preAngleY = 0;
                        break;
                    case Anchor.Top:
                        preAngle = 0;
                        preAngleX = 0;
                        preAngleY = -180;
                        break;
                }

                break;
        }

        // The start is read now, at call time, not after Delay. z -300 keeps the card lifted for
        // the whole move.
        var start = transform.position;
        start.z = -300;
        var preMoves = DOTween.Sequence();
        // The first zero-length step snaps to the lifted start. For a Bot start the card then
        // swings to start + (30, 20), pauses 0.08 s, glides 0.56 s to target + (10, -27) and
        // settles within ±5 of the target in 0.12 s: 0.96 s in all. new Vector3(x, y) has z 0, so
        // each step keeps the z of its base point.
        preMoves.Append(transform.DOMove(start, 0f).SetEase(_defaultCurve));
        preMoves.Append(transform.DOMove(start + new Vector3(preOffsetX, preOffsetY), 0.2f).SetEase(_defaultCurve));
        preMoves.AppendInterval(0.08f);
        preMoves.Append(transform.DOMove(animationParams.DestinationPosition + new Vector3(prePosX, prePosY), 0.56f)
            .SetEase(_defaultCurve));
        preMoves.Append(transform.DOMove(animationParams.DestinationPosition + new Vector3(rndPosXShiftOffset,
            rndPosYShiftOffset), 0.12f).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        // Scale waits 0.76 s, the end of the long glide, and reaches hand size at 0.96 s with the
        // last move.
        scale.AppendInterval(0.76f);
        scale.Append(transform.DOScale(_handCardsScale, 0.2f).SetEase(_defaultCurve));

        var startValueAngle = new Vector3(0f, 0f, angle);
        var preValueAngle = new Vector3(0f, 0f, preAngle);
        var endValueAngle = new Vector3(preAngleX, preAngleY, preAngle + rndAngleZShiftOffset);

        var preAngles = DOTween.Sequence();
        // Snaps to the anchor's starting z, holds 0.36 s, turns to preAngle by 0.6 s, then flips
        // to the final pose by 0.8 s with up to ±4 degrees of z jitter.
        preAngles.Append(transform.DORotate(startValueAngle, 0f).SetEase(_defaultCurve));
        preAngles.AppendInterval(0.36f);
        preAngles.Append(transform.DORotate(preValueAngle, 0.24f).SetEase(_defaultCurve));
        preAngles.Append(transform.DORotate(endValueAngle, 0.2f).SetEase(_defaultCurve));

        var bend = DOTween.Sequence();
        // The bend peaks at 45 at 0.76 s and is flat again at 0.88 s, around the end of the glide.
        bend.AppendInterval(0.64f);
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 45, 0.12f).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.12f).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0f, preMoves);
        animationSeq.Insert(0f, scale);
        animationSeq.Insert(0f, preAngles);
        animationSeq.Insert(0f, bend);
        animationSeq.AppendCallback(DisableBend);
        animationSeq.InsertCallback(0, EnableBend);
        animationSeq.InsertCallback(0, EnableProjectorShadow);
        animationSeq.InsertCallback(0, ChangeMeshStateToDoubleSided);
        // Callback times are offsets within the sequence, so they shift with SetDelay. The pull
        // sound plays mid-glide at 0.46 s; the landing sound and shadow-off follow at 0.84 s.
        animationSeq.InsertCallback(0.46f, () => { PlaySound("card pull on ace"); });
        animationSeq.InsertCallback(0.84f, DisableProjectorShadow);
        animationSeq.InsertCallback(0.84f,
            () => { PlaySound("card drop on ace first"); });
        animationSeq.SetDelay(animationParams.Delay);
        animationSeq.OnComplete(DisableBend);
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Deals a card into a hand. The card lifts to a z layer set by Index, swings to a pivot beside
    /// its start, flies to the target on that layer and settles offset from the target, shrinking
    /// to hand size and twisting slightly on z. Position and angle jitter are wider than in the ace
    /// routines. The optional Callback runs with the Card once the sequence completes.
    /// </summary>
    public void PlayDistribution(CardAnimationParams movementParams)
    {
        KillAllAnimations();

        var rndPosXShiftOffset = Random.Range(-_posXShiftLimit * 2, _posXShiftLimit * 2);
        var rndPosYShiftOffset = Random.Range(-_posYShiftLimit * 2, _posYShiftLimit * 2);
        var rndAngleZShiftOffset = Random.Range(-_angleZShiftLimit * 3, _angleZShiftLimit * 3);

        // pivotPointOffset is the swing relative to the start. posOffset is subtracted from the
        // target on the final step, so a Bot card ends at target + (10, 12) plus jitter.
        float pivotPointOffsetX = 30, pivotPointOffsetY = 20;
        float posOffsetX = -10, posOffsetY = -12;
        switch (movementParams.StartAnchor)
        {
            case Anchor.Bot:
                pivotPointOffsetX = 30;
                pivotPointOffsetY = 20;
                posOffsetX = -10;
                posOffsetY = -12;
                break;
            case Anchor.Left:
                pivotPointOffsetX = 20;
                pivotPointOffsetY = -30;
                posOffsetX = -10;
                posOffsetY = -12;
                break;
            case Anchor.Top:
                pivotPointOffsetX = -30;
                pivotPointOffsetY = -20;
                posOffsetX = 10;
                posOffsetY = 12;
                break;
            case Anchor.Right:
                pivotPointOffsetX = -20;
                pivotPointOffsetY = 30;
                posOffsetX = 10;
                posOffsetY = -12;
                break;
        }

        var start = transform.position;
        // Each higher Index moves the card one unit further into negative z, on both the flight
        // waypoint and the final spot: Index 3 flies at z -273 and ends at DestinationPosition.z -
        // 3.
        start.z = -270 - movementParams.Index;
        var destination = movementParams.DestinationPosition;
        destination.z = -270 - movementParams.Index;
        // The current euler angles are kept, so the final rotation only adds the z jitter of up to
        // ±12 degrees.
        var preAngle = transform.rotation.eulerAngles;

        var moveSequence = DOTween.Sequence();

        // Position timeline: snap to the layered start, 0.16 s to the pivot (z 30 lower), 0.32 s
        // to the target on the flight layer, then 0.12 s to the final offset spot: 0.6 s in all.
        moveSequence.Append(transform.DOMove(start, 0f).SetEase(_defaultCurve));
        moveSequence.Append(transform
            .DOMove(start + new Vector3(pivotPointOffsetX, pivotPointOffsetY, -30), 0.16f)
            .SetEase(_defaultCurve));
        moveSequence.Append(transform.DOMove(destination, 0.32f).SetEase(_defaultCurve));
        moveSequence.Append(
            transform.DOMove(movementParams.DestinationPosition +
                             new Vector3(-posOffsetX + rndPosXShiftOffset, -posOffsetY + rndPosYShiftOffset,
                                 -movementParams.Index), 0.12f)
                .SetEase(_defaultCurve));

        // Inserted at absolute times inside the move sequence. The z twist runs 0.52–0.64 s,
        // slightly past the last move, and the scale runs 0.32–0.52 s.
        moveSequence.Insert(0.52f,
            transform.DORotate(preAngle + new Vector3(0f, 0f, rndAngleZShiftOffset), 0.12f)
                .SetEase(_defaultCurve));


        moveSequence.Insert(0.32f,
            transform.DOScale(_handCardsScale * Vector3.one, 0.2f)
                .SetEase(_defaultCurve));

        moveSequence.InsertCallback(0, EnableProjectorShadow);
        // Take sound at 0.08 s, drop sound at 0.36 s, shadow off at 0.52 s; all of them shift with
        // the Delay.
        moveSequence.InsertCallback(0.08f, () => { PlaySound("take card distribution"); });
        moveSequence.InsertCallback(0.08f + 0.12f + 0.08f + 0.08f, () => { PlaySound("drop card distribution"); });

        moveSequence.InsertCallback(0.08f + 0.12f + 0.08f + 0.08f + 0.08f + 0.08f, DisableProjectorShadow);

        moveSequence.SetDelay(movementParams.Delay);

        // The closure captures the params struct, so the Callback passed in at call time is the
        // one invoked.
        moveSequence.OnComplete(() =>
        {
            if (movementParams.Callback != null)
            {
                movementParams.Callback(Card);
            }
        });
        moveSequence.SetAutoKill();

        moveSequence.Play();
        AddTweenInList(moveSequence);
    }

    /// <summary>
    /// Reveals the trump card. The card shows its double-sided body, moves 240 units down in y and
    /// 300 toward negative z, comes back, and flips over on x after a small wobble while the bend
    /// modifier curls it. Move, rotation and bend each last 0.48 s. The move and rotation tweens
    /// have no SetEase, so they use DOTween's default ease rather than _defaultCurve.
    /// </summary>
    public void PlaySetTrump(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        // Sets the mesh directly rather than through ChangeMeshStateToDoubleSided, so
        // Card.IsOpened is not changed here.
        CurrentMeshState = MeshState.DoubleSided;
        Bend.ModEnabled = true;

        var move = DOTween.Sequence();
        // All three targets come from the position at call time: out to +(0, -240, -300) in 0.32
        // s, back over the start at z -300 in 0.16 s, then a snap to the start's z minus 2.
        move.Append(transform.DOMove(transform.position + new Vector3(0, -240, -300), 0.32f));
        move.Append(transform.DOMove(transform.position + new Vector3(0, 0, -300), 0.16f));
        move.Append(transform.DOMove(transform.position + new Vector3(0, 0, -2), 0f));

        var angle = transform.rotation.eulerAngles.z;
        var startAngle = new Vector3(0f, 0f, angle + 180);
        var endAngle1 = new Vector3(4, 0f, angle + 180);
        var endAngle2 = new Vector3(1, 0f, angle + 180);
        var endAngle3 = new Vector3(7, 0f, angle + 180);
        var endAngle4 = new Vector3(5, 0f, angle + 180);
        var endAngle5 = new Vector3(180, 0f, angle + 180);

        // Applied at once: the card turns half a turn about z, and its x and y angles are zeroed
        // before the wobble.
        transform.rotation = Quaternion.Euler(startAngle);

        var rotate = DOTween.Sequence();
        // x wobbles through 4, 1, 7 and 5 degrees over 0.24 s, then flips to 180 over the last
        // 0.24 s.
        rotate.Append(transform.DORotate(endAngle1, 0.08f));
        rotate.Append(transform.DORotate(endAngle2, 0.04f));
        rotate.Append(transform.DORotate(endAngle3, 0.08f));
        rotate.Append(transform.DORotate(endAngle4, 0.04f));
        rotate.Append(transform.DORotate(endAngle5, 0.24f));
        // Gizmo placement for the trump curl. It stays set until DisableBend runs on completion.
        Bend.gizmoPos = new Vector3(0f, -115f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, 90f);

        var bend = DOTween.Sequence();
        bend.AppendInterval(0.04f);
        // The bend goes to -51 and -55 by 0.2 s, holds 0.08 s, curls to -107 by 0.36 s and is flat
        // by 0.48 s, as the flip ends.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, -51, 0.08f).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, -55, 0.08f).SetEase(_defaultCurve));
        bend.AppendInterval(0.08f);
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, -107, 0.08f).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.12f).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0f, move);
        animationSeq.Insert(0f, rotate);
        animationSeq.Insert(0f, bend);
        animationSeq.OnComplete(DisableBend);
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Plain move with no rotation, scale or bend: one eased tween over Duration, in local or world
    /// space, after Delay.
    /// </summary>
    public void PlayMove(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        var sequence = DOTween.Sequence();
        if (animationParams.IsLocal)
            sequence.Insert(0f,
                transform
                    .DOLocalMove(animationParams.DestinationPosition, animationParams.Duration)
                    .SetEase(_defaultCurve));
        else
        {
            sequence.Insert(0f,
                transform
                    .DOMove(animationParams.DestinationPosition, animationParams.Duration)
                    .SetEase(_defaultCurve));
        }

        sequence.SetDelay(animationParams.Delay);
        // OnComplete is attached only when set, so a params struct with no callback just moves.
        if (animationParams.OnComplete != null) sequence.OnComplete(animationParams.OnComplete);

        sequence.SetAutoKill();
        sequence.Play();
        AddTweenInList(sequence);
    }

    /// <summary>
    /// Main player's card played to the table. Position, scale, bend and rotation all run 0.198 s
    /// in parallel and end turned about y with up to ±4 degrees of z jitter.
    /// </summary>
    public void PlayHitMainPlayer(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        var move = DOTween.Sequence();
        move.Append(transform.DOMove(animationParams.DestinationPosition, 0.099f * 2).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        scale.Append(transform.DOScale(animationParams.DestinationScale, 0.099f * 2).SetEase(_defaultCurve));

        var rndAngleZShiftOffset = Random.Range(-4f, 4f);
        // Absolute target of x 0, y 180 and a random z, whatever the current rotation.
        var angleFull = new Vector3(0f, 180f, rndAngleZShiftOffset);

        var rotate = DOTween.Sequence();
        rotate.Append(transform.DORotate(angleFull, 0.099f * 2).SetEase(_defaultCurve));

        // The bend is enabled and repositioned but only tweened back to 0 from whatever angle it
        // had. These settings remain after the sequence.
        Bend.ModEnabled = true;
        Bend.gizmoPos = new Vector3(-0.4f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, -45f);

        var bend = DOTween.Sequence();
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.099f * 2).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0f, move);
        animationSeq.Insert(0f, scale);
        animationSeq.Insert(0f, rotate);
        animationSeq.Insert(0f, bend);
        animationSeq.InsertCallback(0, EnableProjectorShadow);
        // At 0.2 s, just after the 0.198 s tweens, the landing sound plays and the shadow goes
        // off.
        animationSeq.InsertCallback(0.2f, () => { PlaySound("drop card main player"); });
        animationSeq.InsertCallback(0.2f, DisableProjectorShadow);
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Main player's card slid under another. The card lifts to z -140, waits, moves to a fixed
    /// world point (0, -160) at the target's depth, pauses, then moves onto the target. Every step
    /// is built on 0.396 s: move, rotation and bend each total 3 × 0.396 + 0.132 = 1.32 s.
    /// </summary>
    public void PlayPutUnderMainPlayer(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        var rndAngleZShiftOffset = Random.Range(-4f, 4f);

        // Current x and z angles, read before anything is snapped.
        var angleXCurr = transform.eulerAngles.x;
        var angleZCurr = transform.eulerAngles.z;

        Bend.ModEnabled = true;
        Bend.gizmoPos = new Vector3(0.75f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, -45f);
        // doRegion, from -100 and to 0 are set for this routine and left as they are afterwards.
        Bend.doRegion = true;
        Bend.from = -100;
        Bend.to = 0;

        var start = transform.position;
        start.z = -140;

        var move = DOTween.Sequence();
        move.Append(transform.DOMove(start, 0f).SetEase(_defaultCurve));
        move.AppendInterval(0.396f);
        // The intermediate point uses world x 0 and y -160, not an offset from the card or the
        // target.
        move.Append(transform.DOMove(new Vector3(0, -160, animationParams.DestinationPosition.z), 0.396f).SetEase(_defaultCurve));
        move.AppendInterval(0.396f / 3);
        move.Append(transform.DOMove(animationParams.DestinationPosition, 0.396f).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        scale.AppendInterval(0.396f);
        // Scale reaches DestinationScale at 0.792 s, when the card arrives at the intermediate
        // point.
        scale.Append(transform.DOScale(animationParams.DestinationScale, 0.396f).SetEase(_defaultCurve));

        var angleX = new Vector3(angleXCurr, 180f + 0.1f, angleZCurr);
        var angleX2 = new Vector3(0, 0, angleZCurr);
        var angleFull = new Vector3(0, 0, angleZCurr + rndAngleZShiftOffset);

        var rotate = DOTween.Sequence();
        // Snaps y to just past 180 while keeping x and z, rotates to z alone by 0.396 s, holds
        // until 0.924 s, then turns to z plus up to ±4 degrees of jitter by 1.32 s.
        rotate.Append(transform.DORotate(angleX, 0f).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleX2, 0.396f).SetEase(_defaultCurve));
        rotate.AppendInterval(0.396f + 0.396f / 3);
        rotate.Append(transform.DORotate(angleFull, 0.396f).SetEase(_defaultCurve));

        var bend = DOTween.Sequence();
        // The bend flattens over 0.792 s, dips to -50 by 0.924 s while the card pauses, holds
        // 0.363 s and snaps back to 0 in 0.033 s, ending at 1.32 s.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.396f * 2).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, -50, 0.396f / 3).SetEase(_defaultCurve));
        bend.AppendInterval(0.396f - 0.033f);
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.396f / 12).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0f, move);
        animationSeq.Insert(0f, scale);
        animationSeq.Insert(0f, rotate);
        animationSeq.Insert(0f, bend);
        animationSeq.InsertCallback(0, EnableProjectorShadow);
        // Sounds play at 0.96, 1.2 and 1.56 s; the last one lies beyond the 1.32 s of tweened
        // motion.
        animationSeq.InsertCallback(0.96f, () => { PlaySound("drop card main player"); });
        animationSeq.InsertCallback(1.2f, () => { PlaySound("card put under"); });
        animationSeq.InsertCallback(1.56f, () => { PlaySound("card drop opponent"); });
        // The shadow goes off at 1.0 s, shortly after the card leaves the intermediate point at
        // 0.924 s.
        animationSeq.InsertCallback(1f, DisableProjectorShadow);
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Opponent's card played to the table, first variant. The card lifts to z -300, pulls 200
    /// units toward its side, jumps 100 units further into negative z, flies to the target at z
    /// -350 and settles 3–6 units off the target on one axis, at the target's own z. Scale pops to
    /// 1.1 and eases to DestinationScale while the card tilts and then settles at y 180. Total
    /// 0.714 s.
    /// </summary>
    public void PlayHitOtherPlayer1(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        float posOffsetX = 0, posOffsetY = 0;
        var posOffsetXRnd = Random.Range(3f, 6f);
        var posOffsetYRnd = Random.Range(3f, 6f);
        float angleX = 0, angleY = 0;

        switch (animationParams.StartAnchor)
        {
            // Bot is not a valid source for an opponent. The error is logged and the zero offsets
            // are kept, so the card moves with no side pull and both random offsets stay positive.
            case Anchor.Bot:
                Debug.LogError("PlayHitOther error: other player hit for Anchor.Bot");
                break;
            case Anchor.Left:
                // Left: the pull goes 200 units toward -x, the final jitter applies only on +x,
                // and the flip tilts 80 degrees about y.
                posOffsetX = -200;
                posOffsetY = 0;
                posOffsetYRnd = 0;
                angleX = 0;
                angleY = 80;
                break;
            case Anchor.Top:
                posOffsetX = 0;
                posOffsetY = 200;
                posOffsetXRnd = 0;
                // Top negates the y jitter, so the card settles 3–6 units below the target's y;
                // Right negates the x jitter in the same way.
                posOffsetYRnd = -posOffsetYRnd;
                angleX = -80;
                angleY = 0;
                break;
            case Anchor.Right:
                posOffsetX = 200;
                posOffsetY = 0;
                posOffsetXRnd = -posOffsetXRnd;
                posOffsetYRnd = 0;
                angleX = 0;
                angleY = -80;
                break;
        }

        var start = transform.position;
        start.z = -300;

        var destination = animationParams.DestinationPosition;
        destination.z = -350;

        var move = DOTween.Sequence();
        move.Append(transform.DOMove(start, 0f).SetEase(_defaultCurve));
        move.Append(transform.DOMove(start + new Vector3(posOffsetX, posOffsetY), 0.136f * 2).SetEase(_defaultCurve));
        // Zero-length step: at 0.272 s z drops by a further 100, to -400, before the flight to the
        // layer at z -350.
        move.Append(transform.DOMove(start + new Vector3(posOffsetX, posOffsetY, -100), 0f).SetEase(_defaultCurve));
        move.Append(transform.DOMove(destination, 0.187f * 2).SetEase(_defaultCurve));
        // Settles at the target's own z in 0.068 s, ending the position track at 0.714 s.
        move.Append(transform.DOMove(animationParams.DestinationPosition + new Vector3(posOffsetXRnd, posOffsetYRnd), 0.034f * 2).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        scale.AppendInterval(0.136f * 2);
        // Scale pops to 1.1 in 0.034 s after the pull, then eases to DestinationScale, finishing
        // at 0.646 s.
        scale.Append(transform.DOScale(1.1f, 0.017f * 2).SetEase(_defaultCurve));
        scale.Append(transform.DOScale(animationParams.DestinationScale, 0.17f * 2).SetEase(_defaultCurve));

        //Angles
        var rndAngleZShiftOffset = Random.Range(-4f, 4f);

        // All three poses reuse the z angle read at call time. angleXOffset adds the anchor's tilt
        // (for Left, y 260) before the card settles at y 180.
        var angleXOffset = new Vector3(angleX, 180f + angleY, transform.rotation.eulerAngles.z);
        var angleFull = new Vector3(0f, 180f, transform.rotation.eulerAngles.z);
        var angleFullPlus = new Vector3(0f, 180f, transform.rotation.eulerAngles.z + rndAngleZShiftOffset);

        var rotate = DOTween.Sequence();
        rotate.AppendInterval(0.136f * 2);
        rotate.Append(transform.DORotate(angleXOffset, 0.017f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleFull, 0.17f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleFullPlus, 0.034f * 2).SetEase(_defaultCurve));

        Bend.ModEnabled = true;
        Bend.gizmoPos = new Vector3(-0.4f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, -45f);

        var bend = DOTween.Sequence();
        bend.AppendInterval(0.136f * 2);
        // The bend kicks to 60 at 0.306 s and relaxes to 0 by 0.646 s, alongside the flip.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 60, 0.017f * 2).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.17f * 2).SetEase(_defaultCurve));

        var seq = DOTween.Sequence();
        seq.Insert(0f, move);
        seq.Insert(0f, scale);
        seq.Insert(0f, rotate);
        seq.Insert(0f, bend);

        seq.InsertCallback(0, () => { PlaySound("take card other"); });
        // The shadow switches on when the pull ends at 0.272 s, and the double-sided body appears
        // at 0.306 s as the tilt peaks. At 0.646 s the landing sound plays and the shadow goes
        // off, before the 0.068 s settle.
        seq.InsertCallback(0.136f * 2, EnableProjectorShadow);
        seq.InsertCallback(0.136f * 2 + 0.017f * 2, ChangeMeshStateToDoubleSided);
        seq.InsertCallback(0.136f * 2 + 0.187f * 2, () =>
        {
            PlaySound("drop card main player");
            DisableProjectorShadow();
        });
        seq.SetAutoKill();
        seq.Play();
        AddTweenInList(seq);
    }

    /// <summary>
    /// Second opponent variant, picked at random by PlayAnimation. It uses the same path and
    /// timings as the first, but the card swings on z instead of tilting, the bend peaks at 40, and
    /// the z jitter is ±2.5 degrees.
    /// </summary>
    public void PlayHitOtherPlayer2(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        float posOffsetX = 0, posOffsetY = 0;
        var posOffsetXRnd = Random.Range(3f, 6f);
        var posOffsetYRnd = Random.Range(3f, 6f);

        Bend.gizmoPos = new Vector3(-0.4f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, 0f);

        switch (animationParams.StartAnchor)
        {
            case Anchor.Bot:
                Debug.LogError("PlayHitOther error: other player hit for Anchor.Bot");
                break;
            case Anchor.Left:
                posOffsetX = -200;
                posOffsetY = 0;
                posOffsetYRnd = 0;
                break;
            case Anchor.Top:
                posOffsetX = 0;
                posOffsetY = 200;
                posOffsetXRnd = 0;
                posOffsetYRnd = -posOffsetYRnd;
                break;
            case Anchor.Right:
                posOffsetX = 200;
                posOffsetY = 0;
                posOffsetXRnd = -posOffsetXRnd;
                posOffsetYRnd = 0;
                break;
        }

        var start = transform.position;
        start.z = -300;

        var destination = animationParams.DestinationPosition;
        destination.z = -350;

        var move = DOTween.Sequence();
        // No initial snap: the first step tweens from the current position straight to the
        // pulled-out point at z -300.
        move.Append(transform.DOMove(start + new Vector3(posOffsetX, posOffsetY), 0.136f * 2).SetEase(_defaultCurve));
        // z drops by 50 to -350, the same depth as the destination waypoint, so the flight to the
        // target stays level in z.
        move.Append(transform.DOMove(start + new Vector3(posOffsetX, posOffsetY, -50), 0f).SetEase(_defaultCurve));
        move.Append(transform.DOMove(destination, 0.187f * 2).SetEase(_defaultCurve));
        move.Append(transform.DOMove(animationParams.DestinationPosition + new Vector3(posOffsetXRnd, posOffsetYRnd, 0), 0.034f * 2).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        scale.AppendInterval(0.136f * 2);
        scale.Append(transform.DOScale(1.1f, 0.017f * 2).SetEase(_defaultCurve));
        scale.Append(transform.DOScale(animationParams.DestinationScale, 0.17f * 2).SetEase(_defaultCurve));

        //Angles
        var rndAngleZShiftOffset = Random.Range(-2.5f, 2.5f);

        // Targets a z 179 degrees behind the angle read at call time for 0.034 s, then returns to
        // that angle over 0.34 s, while y stays at 180.
        var angleXOffset = new Vector3(0f, 180f, transform.rotation.eulerAngles.z - 179);
        var angleFull = new Vector3(0f, 180f, transform.rotation.eulerAngles.z);
        var angleFullPlus = new Vector3(0f, 180f, transform.rotation.eulerAngles.z + rndAngleZShiftOffset);

        var rotate = DOTween.Sequence();
        rotate.AppendInterval(0.136f * 2);
        rotate.Append(transform.DORotate(angleXOffset, 0.017f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleFull, 0.17f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleFullPlus, 0.034f * 2).SetEase(_defaultCurve));

        Bend.ModEnabled = true;
        Bend.gizmoPos = new Vector3(-0.4f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, -45f);

        var bend = DOTween.Sequence();
        bend.AppendInterval(0.136f * 2);
        // The bend reaches 40 at 0.306 s and is flat again by 0.646 s.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 40, 0.017f * 2).SetEase(_defaultCurve));
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.17f * 2).SetEase(_defaultCurve));

        var seq = DOTween.Sequence();
        seq.Insert(0f, move);
        seq.Insert(0f, scale);
        seq.Insert(0f, rotate);
        seq.Insert(0f, bend);

        seq.InsertCallback(0, () => { PlaySound("take card other"); });
        seq.InsertCallback(0.136f * 2, EnableProjectorShadow);
        seq.InsertCallback(0.136f * 2 + 0.017f * 2, ChangeMeshStateToDoubleSided);
        seq.InsertCallback(0.136f * 2 + 0.187f * 2, () =>
        {
            PlaySound("drop card main player");
            DisableProjectorShadow();
        });
        seq.SetAutoKill();
        seq.Play();
        AddTweenInList(seq);
    }

    /// <summary>
    /// Opponent's card slid under another. The card pulls toward its side at its current depth,
    /// jumps to the target's depth and glides in. Meanwhile it starts turned about y, tilts, turns
    /// to face the table and ends with z jitter. Move, rotation and bend each last 0.918 s.
    /// </summary>
    public void PlayPutUnderOtherPlayer(CardAnimationParams animationParams)
    {
        KillAllAnimations();

        float posOffsetX = 0, posOffsetY = 0;
        var posOffsetXRnd = Random.Range(3f, 6f);
        var posOffsetYRnd = Random.Range(3f, 6f);

        var angle = transform.rotation.eulerAngles.z;
        var rndAngleZShiftOffset = Random.Range(-4f, 4f);

        float angleX = 0, angleY = 0;

        Bend.ModEnabled = true;
        Bend.gizmoPos = new Vector3(0.75f, 0.78f, 0f);
        Bend.gizmoRot = new Vector3(0f, 0f, -45f);
        // Region limits here are 0..100, where the main-player variant uses -100..0; both remain
        // set after the sequence.
        Bend.doRegion = true;
        Bend.to = 100;
        Bend.from = 0;

        switch (animationParams.StartAnchor)
        {
            case Anchor.Bot:
                Debug.LogError("PlayHitOther error: other player hit for Anchor.Bot");
                break;
            case Anchor.Left:
                posOffsetX = -200;
                posOffsetY = 0;
                posOffsetYRnd = 0;
                angleX = 0;
                angleY = 80;
                break;
            case Anchor.Top:
                posOffsetX = 0;
                posOffsetY = 200;
                posOffsetXRnd = 0;
                posOffsetYRnd = -posOffsetYRnd;
                angleX = -80;
                angleY = 0;
                // Top starts half a turn around on z, and all four poses below use this adjusted
                // angle.
                angle = angle + 180;
                break;
            case Anchor.Right:
                posOffsetX = 200;
                posOffsetY = 0;
                posOffsetXRnd = -posOffsetXRnd;
                posOffsetYRnd = 0;
                angleX = 0;
                angleY = -80;
                break;
        }


        // up and back share x and y; back only switches to the target's z, applied as an instant
        // step at 0.272 s.
        var up = transform.position + new Vector3(posOffsetX, posOffsetY);
        var back = transform.position + new Vector3(posOffsetX, posOffsetY);
        back.z = animationParams.DestinationPosition.z;
        // The glide to down takes 0.272 + 0.374 = 0.646 s and lands at the target's own z plus the
        // 3–6 unit jitter at 0.918 s.
        var down = animationParams.DestinationPosition + new Vector3(posOffsetXRnd, posOffsetYRnd);

        var move = DOTween.Sequence();
        move.Append(transform.DOMove(up, 0.136f * 2).SetEase(_defaultCurve));
        move.Append(transform.DOMove(back, 0f).SetEase(_defaultCurve));
        move.Append(transform.DOMove(down, 0.136f * 2 + 0.187f * 2).SetEase(_defaultCurve));

        var scale = DOTween.Sequence();
        scale.AppendInterval(0.136f * 2);
        // Scale changes only between 0.272 and 0.306 s.
        scale.Append(transform.DOScale(animationParams.DestinationScale, 0.017f * 2).SetEase(_defaultCurve));

        //Angles
        var angleOffset = new Vector3(0f, 180f, angle);
        var angleFromPoint = new Vector3(angleX, angleY, angle);
        var angleMain = new Vector3(0f, 0f, angle);
        var angleRnd = new Vector3(0f, 0f, angle + rndAngleZShiftOffset);


        var rotate = DOTween.Sequence();
        // Snaps to the y 180 pose at once, holds 0.272 s, tilts by the anchor angles, turns to z
        // alone by 0.646 s and adds up to ±4 degrees by 0.918 s.
        rotate.Append(transform.DORotate(angleOffset, 0f).SetEase(_defaultCurve));
        rotate.AppendInterval(0.136f * 2);
        rotate.Append(transform.DORotate(angleFromPoint, 0.017f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleMain, 0.17f * 2).SetEase(_defaultCurve));
        rotate.Append(transform.DORotate(angleRnd, 0.136f * 2).SetEase(_defaultCurve));

        var bend = DOTween.Sequence();
        // The bend curls to -60 during the pull, holds 0.612 s and flattens in 0.034 s, ending at
        // 0.918 s.
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, -60, 0.136f * 2).SetEase(_defaultCurve));
        bend.AppendInterval(0.136f * 2 + 0.17f * 2);
        bend.Append(DOTween.To(() => { return Bend.angle; }, x => Bend.angle = x, 0, 0.034f).SetEase(_defaultCurve));

        var animationSeq = DOTween.Sequence();
        animationSeq.Insert(0f, move);
        animationSeq.Insert(0f, scale);
        animationSeq.Insert(0f, rotate);
        animationSeq.Insert(0f, bend);
        animationSeq.InsertCallback(0, () => { PlaySound("take card other"); });
        // Shadow on and double-sided body at 0.306 s, shadow off at 0.374 s, put-under sound at
        // 0.68 s and drop sound at 0.884 s.
        animationSeq.InsertCallback(0.136f * 2 + 0.017f * 2, EnableProjectorShadow);
        animationSeq.InsertCallback(0.136f * 2 + 0.017f * 2, ChangeMeshStateToDoubleSided);
        animationSeq.InsertCallback(0.187f * 2, DisableProjectorShadow);
        animationSeq.InsertCallback(0.17f * 4,
            () => { PlaySound("card put under"); });
        animationSeq.InsertCallback(0.136f * 2 + 0.17f * 2 + 0.136f * 2,
            () => { PlaySound("card drop opponent"); });
        animationSeq.SetAutoKill();
        animationSeq.Play();
        AddTweenInList(animationSeq);
    }

    /// <summary>
    /// Every sound in this class goes through the global audio manager, selected by clip name.
    /// </summary>
    private void PlaySound(string clipName)
    {
        Managers.Instance.Audio.PlaySound(clipName);
    }
}
