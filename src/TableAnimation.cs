/*
 * Plays the animation that clears the cards of a trick. Cards are reparented under one of four
 * side containers by their owner's anchor, then a legacy AnimationClip is built at runtime and
 * played on this object's Animation. The clip turns the four containers, wobbles and swings the
 * root, bends the "Card/2-sided" child of each container through MegaBend, and moves everything
 * off toward the grabbing side. Init must fill the anchor map before RunAnimation. An event at the
 * clip's end calls SetDefaultState, which resets each card and returns it to its pool; the same
 * call at the start of RunAnimation clears any unfinished previous run.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableAnimation : MonoBehaviour {
    public Transform cardsContainer;
    public Transform cardBot;
    public Transform cardTop;
    public Transform cardLeft;
    public Transform cardRight;
    /// <summary>
    /// Keys are the players' Anchor values; filled by Init and read for every card in RunAnimation.
    /// </summary>
    public Dictionary<Anchor, Transform> anchor_container;

    /// <summary>
    /// Cards of the current run; null when nothing is held, which lets SetDefaultState skip
    /// pooling.
    /// </summary>
    private List<Card> _cards;
    /// <summary>
    /// Start delay in seconds added to every keyframe and event time of the clip.
    /// </summary>
    private float _timeShift;
    /// <summary>
    /// Name of the anchor that holds a PutUnder card, or "none"; compared with the clip's container
    /// path names.
    /// </summary>
    private string _putUnderAnchor;

    public void Init() {
        anchor_container = new Dictionary<Anchor, Transform>();
        anchor_container.Add(Anchor.Bot, cardBot);
        anchor_container.Add(Anchor.Top, cardTop);
        anchor_container.Add(Anchor.Left, cardLeft);
        anchor_container.Add(Anchor.Right, cardRight);
    }

    /// <summary>
    /// Puts the root container back at its local origin and the four side containers at identity
    /// rotation, so each run starts from the rest pose rather than where the previous clip left
    /// them.
    /// </summary>
    private void Prepare() {
        cardsContainer.transform.localPosition = Vector3.zero;
        cardsContainer.transform.rotation = Quaternion.identity;
        cardBot.transform.rotation = Quaternion.identity;
        cardTop.transform.rotation = Quaternion.identity;
        cardLeft.transform.rotation = Quaternion.identity;
        cardRight.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Order matters: SetDefaultState first stops the old clip and pools the previous cards,
    /// Prepare then resets transforms, and only after that are the new cards taken over. The list
    /// reference is stored, not copied, so the caller's list is what gets pooled later.
    /// </summary>
    public void RunAnimation(List<Card> cards, Anchor grabAnchor) {
        SetDefaultState();
        Prepare();

        _cards = cards;
        _putUnderAnchor = "none";
        // Анимация нескольких скидываний подяд идет нахлестом, по этому добавляем небольшой сдвиг анимации, в добавок учитываем остаток от предидущих транзакций
        _timeShift = 0.92f;

        foreach (Card card in _cards) {
            // Maps Status into 1..PlayersCount; if PlayersCount were 4, Status 5 gives (4 % 4) + 1
            // = 1 and Status 4 gives 3 + 1 = 4.
            int playerIndex = (card.Value.Status - 1) % GameConstants.PlayersCount + 1;
            Anchor anchor = JokerGame.Instance.GetPlayer(playerIndex).Anchor;
            // Reparenting lets the clip turn all of one player's cards by animating a single
            // container, addressed by the paths "Bot", "Top", "Left" and "Right".
            card.transform.parent = anchor_container[anchor];
            
            card.CardAnimation.DisableProjectorShadow();

            // Делаем 2p карты изгибающимися и пивотим немного назад
            card.CardAnimation.Bend.enabled = true;
            card.CardAnimation.Bend.ModEnabled = true;
            card.CardAnimation.Bend.gizmoPos = Vector3.zero;

            // A PutUnder card tilts the other way, marks its side for the negative bend curve, and
            // pushes the whole clip 0.3 s later; with two such cards the start becomes 0.92 + 0.6
            // = 1.52 s. If several sides have one, only the last one seen keeps the mark.
            if (card.Value.Option == JokerOption.PutUnder) {
                _putUnderAnchor = anchor.ToString();
                card.CardAnimation.Bend.gizmoRot = new Vector3(0, 0, -25);
                _timeShift += 0.3f;
            }
            else {
                card.CardAnimation.Bend.gizmoRot = new Vector3(0, 0, 25);
            }
        }

        PlayAnimationClean(grabAnchor);
    }

    public void SetDefaultState() {
        // The clip is stopped before the null check, so it halts even when no cards are held;
        // clearing _cards at the end makes a second call do nothing.
        GetComponent<Animation>().Stop();
        if (_cards == null)
            return;

        foreach (Card card in _cards) {
            // Each card is reset before it is handed back to its pool.
            card.SetDefaultState();
            card.GetComponent<PoolObject>().ReturnToPool();
        }
        _cards = null;
    }

    private void PlayAnimationClean(Anchor position) {
        // A new clip is built on every run, because every key time depends on _timeShift and many
        // values depend on the grabbing side.
        AnimationClip clip = new AnimationClip();
        clip.legacy = true;

        // All key times are _timeShift plus multiples of this frame length; the last key is at
        // frame 38.
        float frame = GameConstants.AnimationFrame1;

        // Настройки при перезапуске анимации
        float rotation_0 = 0;
        float rotation_180 = 0;
        float rotation_90 = 0;
        float rotation_m90 = 0;
        float dist = 0;
        float dist_x = 0;
        float dist_y = 0;
        float dist_back = 0;

        float wait_bot = 0;
        float wait_top = 0;
        // These start values equal the Bot case; if position matches none of the four cases, every
        // distance and container angle stays zero, so only the root's swing and the bends play.
        float wait_right = 3;
        float wait_left = 5.7931f;

        float fall_02_x = 0;
        float fall_02_y = 0;
        float fall_03_x = 0;
        float fall_03_y = 0;

        // Per grabbing side: rotation_0, _180, _90 and _m90 are the Z angles the Bot, Top, Left
        // and Right containers turn to; dist and dist_x drive the X curve, dist_y and dist_back
        // the Y curve; wait_* delay each container's turn in frames; fall_* set the X/Y tilt of
        // the root's late swing.
        switch (position) {
            case Anchor.Bot: {
                rotation_0 = 0;
                rotation_180 = 180;
                rotation_90 = 90;
                rotation_m90 = -90;
                // Bot example: X goes 0, 0, -57, +38, 0 at frames 0, 12, 16, 25, 38, while Y stays
                // 0 and ends at -350, so the pile wobbles sideways and then moves down.
                dist = -95;
                dist_x = 0;
                dist_y = 0;
                dist_back = -350;

                wait_bot = 0;
                wait_top = 0;
                wait_right = 3;
                wait_left = 5.7931f;

                fall_02_x = 0;
                fall_02_y = -180;
                fall_03_x = 0;
                fall_03_y = -180;
                break;
            }
            case Anchor.Top: {
                rotation_0 = 180;
                rotation_180 = 0;
                rotation_90 = -90;
                rotation_m90 = 90;
                dist = 95;
                dist_x = 0;
                dist_y = 0;
                dist_back = 350;

                wait_bot = 0;
                wait_top = 0;
                wait_right = 3;
                wait_left = 5.7931f;

                fall_02_x = 0;
                fall_02_y = 179.99f;
                fall_03_x = 0;
                fall_03_y = 180;
                break;
            }
            case Anchor.Left: {
                rotation_0 = -90;
                rotation_180 = 90;
                rotation_90 = 0;
                rotation_m90 = -180;
                dist = 0;
                // Left example: X stays 0 until frame 38, where it reaches 200 units beyond half
                // the width, while Y goes 0, 0, 57, -38 and back to 0; Top and Bot wait 3 and
                // 5.7931 frames before turning.
                dist_x = -CameraScaler.WidhtInUnit / 2 - 200;
                dist_y = 95;
                dist_back = 0;

                wait_bot = 5.7931f;
                wait_top = 3;
                wait_right = 0;
                wait_left = 0;

                fall_02_x = -180;
                fall_02_y = 0;
                fall_03_x = -180;
                fall_03_y = 0;
                break;
            }
            case Anchor.Right: {
                rotation_0 = 90;
                rotation_180 = -90;
                rotation_90 = 180;
                rotation_m90 = 0;
                dist = 0;
                dist_x = CameraScaler.WidhtInUnit / 2 + 200;
                dist_y = -95;
                dist_back = 0;

                wait_bot = 5.7931f;
                wait_top = 3;
                wait_right = 0;
                wait_left = 0;

                fall_02_x = 180;
                fall_02_y = 0;
                fall_03_x = 180;
                fall_03_y = 0;
                break;
            }
        }

        //Смена 2 координат
        Quaternion angleEndQ180 = Quaternion.Euler(0, 0, rotation_180);
        // Each target is a pure Z rotation; its quaternion is split into x, y, z and w below,
        // because the clip animates localRotation one component at a time.
        Quaternion angleEndQ = Quaternion.Euler(0, 0, rotation_0);
        Quaternion angleEndQP90 = Quaternion.Euler(0, 0, rotation_90);
        Quaternion angleEndQM90 = Quaternion.Euler(0, 0, rotation_m90);

        // Ноль, для церживания не конечной точки, что убиаю мусор из порта
        Quaternion angleQWaitStart = Quaternion.Euler(0, 0, 0);
        Quaternion angleQFallStart = Quaternion.Euler(0, 0, 0);
        Quaternion angleQFallShift = Quaternion.Euler(0, 0, 0);

        // Root rotation keys: identity at frames 0 and 12, 17 degrees on Z at 16, the side's fall
        // tilt with -3 on Z at 25, and the final tilt with 7 on Z at 28.
        Quaternion cardPointPos = Quaternion.Euler(0, 0, 17);
        Quaternion cardPointPosAdd = Quaternion.Euler(fall_02_x, fall_02_y, -3f);
        Quaternion cardPointPosEnd = Quaternion.Euler(fall_03_x, fall_03_y, 7);

        // curveX and curveY share the frame pattern 0, 12, 16, 25, 38: still, overshoot to 60% of
        // the offset, swing back to -40%, then the final distance.
        Keyframe keyframe0 = new Keyframe(_timeShift + 0 * frame, 0);
        Keyframe keyframe12 = new Keyframe(_timeShift + 12 * frame, 0);
        Keyframe keyframe16 = new Keyframe(_timeShift + 16 * frame, dist * 0.6f);
        Keyframe keyframe25 = new Keyframe(_timeShift + 25 * frame, -dist * 0.4f);
        Keyframe keyframe38 = new Keyframe(_timeShift + 38 * frame, dist_x);

        AnimationCurve curveX = new AnimationCurve(keyframe0, keyframe12, keyframe16, keyframe25, keyframe38);


        Keyframe keyframe0_y = new Keyframe(_timeShift + 0 * frame, 0);
        Keyframe keyframe12_y = new Keyframe(_timeShift + 12 * frame, 0);
        Keyframe keyframe16_y = new Keyframe(_timeShift + 16 * frame, dist_y * 0.6f);
        Keyframe keyframe25_y = new Keyframe(_timeShift + 25 * frame, -dist_y * 0.4f);
        Keyframe keyframe38_y = new Keyframe(_timeShift + 38 * frame, dist_back);

        AnimationCurve curveY = new AnimationCurve(keyframe0_y, keyframe12_y, keyframe16_y, keyframe25_y, keyframe38_y);


        // Each container holds identity until _timeShift plus its wait, then reaches its target at
        // frame 12; with Bot grabbing, Right starts turning at frame 3 and Left at 5.7931, so both
        // turn in less time than Bot and Top.
        Keyframe keyframeX4Wait_angle = new Keyframe(_timeShift + wait_bot * frame, angleQWaitStart.x);
        Keyframe keyframeY4Wait_angle = new Keyframe(_timeShift + wait_bot * frame, angleQWaitStart.y);
        Keyframe keyframeZ4Wait_angle = new Keyframe(_timeShift + wait_bot * frame, angleQWaitStart.z);
        Keyframe keyframeW4Wait_angle = new Keyframe(_timeShift + wait_bot * frame, angleQWaitStart.w);

        Keyframe keyframeX3Wait_angle = new Keyframe(_timeShift + wait_top * frame, angleQWaitStart.x);
        Keyframe keyframeY3Wait_angle = new Keyframe(_timeShift + wait_top * frame, angleQWaitStart.y);
        Keyframe keyframeZ3Wait_angle = new Keyframe(_timeShift + wait_top * frame, angleQWaitStart.z);
        Keyframe keyframeW3Wait_angle = new Keyframe(_timeShift + wait_top * frame, angleQWaitStart.w);

        Keyframe keyframeX1Wait_angle = new Keyframe(_timeShift + wait_left * frame, angleQWaitStart.x);
        Keyframe keyframeY1Wait_angle = new Keyframe(_timeShift + wait_left * frame, angleQWaitStart.y);
        Keyframe keyframeZ1Wait_angle = new Keyframe(_timeShift + wait_left * frame, angleQWaitStart.z);
        Keyframe keyframeW1Wait_angle = new Keyframe(_timeShift + wait_left * frame, angleQWaitStart.w);

        Keyframe keyframeX2Wait_angle = new Keyframe(_timeShift + wait_right * frame, angleQWaitStart.x);
        Keyframe keyframeY2Wait_angle = new Keyframe(_timeShift + wait_right * frame, angleQWaitStart.y);
        Keyframe keyframeZ2Wait_angle = new Keyframe(_timeShift + wait_right * frame, angleQWaitStart.z);
        Keyframe keyframeW2Wait_angle = new Keyframe(_timeShift + wait_right * frame, angleQWaitStart.w);

        // Сдвинуть колоду для рендер текстома горизонтали
        Keyframe keyframeX4_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ.x);
        Keyframe keyframeY4_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ.y);
        Keyframe keyframeZ4_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ.z);
        Keyframe keyframeW4_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ.w);

        // Сдвинуть колоду для рендер текстома вертикали
        Keyframe keyframeX3_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ180.x);
        Keyframe keyframeY3_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ180.y);
        Keyframe keyframeZ3_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ180.z);
        Keyframe keyframeW3_angle = new Keyframe(_timeShift + 12 * frame, angleEndQ180.w);

        Keyframe keyframeX1_angle = new Keyframe(_timeShift + 12 * frame, angleEndQP90.x);
        Keyframe keyframeY1_angle = new Keyframe(_timeShift + 12 * frame, angleEndQP90.y);
        Keyframe keyframeZ1_angle = new Keyframe(_timeShift + 12 * frame, angleEndQP90.z);
        Keyframe keyframeW1_angle = new Keyframe(_timeShift + 12 * frame, angleEndQP90.w);

        Keyframe keyframeX2_angle = new Keyframe(_timeShift + 12 * frame, angleEndQM90.x);
        Keyframe keyframeY2_angle = new Keyframe(_timeShift + 12 * frame, angleEndQM90.y);
        Keyframe keyframeZ2_angle = new Keyframe(_timeShift + 12 * frame, angleEndQM90.z);
        Keyframe keyframeW2_angle = new Keyframe(_timeShift + 12 * frame, angleEndQM90.w);

        // Начало падения карт
        Keyframe keyframeX2_another_angle = new Keyframe(_timeShift + 0 * frame, angleQFallStart.x);
        Keyframe keyframeY2_another_angle = new Keyframe(_timeShift + 0 * frame, angleQFallStart.y);
        Keyframe keyframeZ2_another_angle = new Keyframe(_timeShift + 0 * frame, angleQFallStart.z);
        Keyframe keyframeW2_another_angle = new Keyframe(_timeShift + 0 * frame, angleQFallStart.w);

        // Сдвиг точки падения карт
        Keyframe keyframeX2_sc_another_angle = new Keyframe(_timeShift + 12 * frame, angleQFallShift.x);
        Keyframe keyframeY2_sc_another_angle = new Keyframe(_timeShift + 12 * frame, angleQFallShift.y);
        Keyframe keyframeZ2_sc_another_angle = new Keyframe(_timeShift + 12 * frame, angleQFallShift.z);
        Keyframe keyframeW2_sc_another_angle = new Keyframe(_timeShift + 12 * frame, angleQFallShift.w);

        // Конец контейнера П точки карт
        Keyframe keyframeX_card_point = new Keyframe(_timeShift + 16 * frame, cardPointPos.x);
        Keyframe keyframeY_card_point = new Keyframe(_timeShift + 16 * frame, cardPointPos.y);
        Keyframe keyframeZ_card_point = new Keyframe(_timeShift + 16 * frame, cardPointPos.z);
        Keyframe keyframeW_card_point = new Keyframe(_timeShift + 16 * frame, cardPointPos.w);

        // Конец контейнера П одной карты
        Keyframe keyframeX_card_point_add = new Keyframe(_timeShift + 25 * frame, cardPointPosAdd.x);
        Keyframe keyframeY_card_point_add = new Keyframe(_timeShift + 25 * frame, cardPointPosAdd.y);
        Keyframe keyframeZ_card_point_add = new Keyframe(_timeShift + 25 * frame, cardPointPosAdd.z);
        Keyframe keyframeW_card_point_add = new Keyframe(_timeShift + 25 * frame, cardPointPosAdd.w);

        // Конец контейнера П всех карт
        Keyframe keyframeX_card_point_end = new Keyframe(_timeShift + 28 * frame, cardPointPosEnd.x);
        Keyframe keyframeY_card_point_end = new Keyframe(_timeShift + 28 * frame, cardPointPosEnd.y);
        Keyframe keyframeZ_card_point_end = new Keyframe(_timeShift + 28 * frame, cardPointPosEnd.z);
        Keyframe keyframeW_card_point_end = new Keyframe(_timeShift + 28 * frame, cardPointPosEnd.w);

        // Two keys per curve: the wait key and the frame-12 target, one curve for each quaternion
        // component of each container.
        AnimationCurve curveX4_angle = new AnimationCurve(keyframeX4Wait_angle, keyframeX4_angle);
        AnimationCurve curveY4_angle = new AnimationCurve(keyframeY4Wait_angle, keyframeY4_angle);
        AnimationCurve curveZ4_angle = new AnimationCurve(keyframeZ4Wait_angle, keyframeZ4_angle);
        AnimationCurve curveW4_angle = new AnimationCurve(keyframeW4Wait_angle, keyframeW4_angle);

        AnimationCurve curveX3_angle = new AnimationCurve(keyframeX3Wait_angle, keyframeX3_angle);
        AnimationCurve curveY3_angle = new AnimationCurve(keyframeY3Wait_angle, keyframeY3_angle);
        AnimationCurve curveZ3_angle = new AnimationCurve(keyframeZ3Wait_angle, keyframeZ3_angle);
        AnimationCurve curveW3_angle = new AnimationCurve(keyframeW3Wait_angle, keyframeW3_angle);

        AnimationCurve curveX1_angle = new AnimationCurve(keyframeX1Wait_angle, keyframeX1_angle);
        AnimationCurve curveY1_angle = new AnimationCurve(keyframeY1Wait_angle, keyframeY1_angle);
        AnimationCurve curveZ1_angle = new AnimationCurve(keyframeZ1Wait_angle, keyframeZ1_angle);
        AnimationCurve curveW1_angle = new AnimationCurve(keyframeW1Wait_angle, keyframeW1_angle);

        AnimationCurve curveX2_angle = new AnimationCurve(keyframeX2Wait_angle, keyframeX2_angle);
        AnimationCurve curveY2_angle = new AnimationCurve(keyframeY2Wait_angle, keyframeY2_angle);
        AnimationCurve curveZ2_angle = new AnimationCurve(keyframeZ2Wait_angle, keyframeZ2_angle);
        AnimationCurve curveW2_angle = new AnimationCurve(keyframeW2Wait_angle, keyframeW2_angle);

        // Five keys on each root rotation component, at frames 0, 12, 16, 25 and 28, give the
        // swing and final tilt.
        AnimationCurve curveX1_another_angle = new AnimationCurve(keyframeX2_another_angle, keyframeX2_sc_another_angle, keyframeX_card_point, keyframeX_card_point_add, keyframeX_card_point_end);
        AnimationCurve curveY1_another_angle = new AnimationCurve(keyframeY2_another_angle, keyframeY2_sc_another_angle, keyframeY_card_point, keyframeY_card_point_add, keyframeY_card_point_end);
        AnimationCurve curveZ1_another_angle = new AnimationCurve(keyframeZ2_another_angle, keyframeZ2_sc_another_angle, keyframeZ_card_point, keyframeZ_card_point_add, keyframeZ_card_point_end);
        AnimationCurve curveW1_another_angle = new AnimationCurve(keyframeW2_another_angle, keyframeW2_sc_another_angle, keyframeW_card_point, keyframeW_card_point_add, keyframeW_card_point_end);



        // Bend angle peaks at +/-60 at frame 18 and returns to 0 by frame 23; it shares keyframe0
        // with curveX, so it starts at 0 at _timeShift.
        Keyframe keyframe_12_any = new Keyframe(_timeShift + 12 * frame, 0.0f);
        Keyframe keyframe_18_any = new Keyframe(_timeShift + 18 * frame, 60.0f);
        Keyframe keyframe_18_m_any = new Keyframe(_timeShift + 18 * frame, -60.0f);
        Keyframe keyframe_23_any = new Keyframe(_timeShift + 23 * frame, 0.0f);

        // The "_m" variant peaks at -60 and is used only for the PutUnder side.
        AnimationCurve animation_two_p = new AnimationCurve(keyframe0, keyframe_12_any, keyframe_18_any, keyframe_23_any);
        AnimationCurve animation_two_p_m = new AnimationCurve(keyframe0, keyframe_12_any, keyframe_18_m_any, keyframe_23_any);

        // An empty path targets the object that carries this Animation, so these curves move and
        // rotate it, while the named paths reach its child containers.
        clip.SetCurve("", typeof(Transform), "localPosition.x", curveX);
        clip.SetCurve("", typeof(Transform), "localPosition.y", curveY);

        clip.SetCurve("Bot", typeof(Transform), "localRotation.x", curveX4_angle);
        clip.SetCurve("Bot", typeof(Transform), "localRotation.y", curveY4_angle);
        clip.SetCurve("Bot", typeof(Transform), "localRotation.z", curveZ4_angle);
        clip.SetCurve("Bot", typeof(Transform), "localRotation.w", curveW4_angle);

        clip.SetCurve("Top", typeof(Transform), "localRotation.x", curveX3_angle);
        clip.SetCurve("Top", typeof(Transform), "localRotation.y", curveY3_angle);
        clip.SetCurve("Top", typeof(Transform), "localRotation.z", curveZ3_angle);
        clip.SetCurve("Top", typeof(Transform), "localRotation.w", curveW3_angle);

        clip.SetCurve("Left", typeof(Transform), "localRotation.x", curveX1_angle);
        clip.SetCurve("Left", typeof(Transform), "localRotation.y", curveY1_angle);
        clip.SetCurve("Left", typeof(Transform), "localRotation.z", curveZ1_angle);
        clip.SetCurve("Left", typeof(Transform), "localRotation.w", curveW1_angle);

        clip.SetCurve("Right", typeof(Transform), "localRotation.x", curveX2_angle);
        clip.SetCurve("Right", typeof(Transform), "localRotation.y", curveY2_angle);
        clip.SetCurve("Right", typeof(Transform), "localRotation.z", curveZ2_angle);
        clip.SetCurve("Right", typeof(Transform), "localRotation.w", curveW2_angle);

        clip.SetCurve("", typeof(Transform), "localRotation.x", curveX1_another_angle);
        clip.SetCurve("", typeof(Transform), "localRotation.y", curveY1_another_angle);
        clip.SetCurve("", typeof(Transform), "localRotation.z", curveZ1_another_angle);
        clip.SetCurve("", typeof(Transform), "localRotation.w", curveW1_another_angle);

        // Each line compares the stored anchor name with its path's first segment; "none" matches
        // none of them, so without a PutUnder card every side bends to +60.
        clip.SetCurve("Bot/Card/2-sided", typeof(MegaBend), "angle", _putUnderAnchor.Equals("Bot") ? animation_two_p_m : animation_two_p);
        clip.SetCurve("Top/Card/2-sided", typeof(MegaBend), "angle", _putUnderAnchor.Equals("Top") ? animation_two_p_m : animation_two_p);
        clip.SetCurve("Left/Card/2-sided", typeof(MegaBend), "angle", _putUnderAnchor.Equals("Left") ? animation_two_p_m : animation_two_p);
        clip.SetCurve("Right/Card/2-sided", typeof(MegaBend), "angle", _putUnderAnchor.Equals("Right") ? animation_two_p_m : animation_two_p);

        // Events
        AnimationEvent endEvent = new AnimationEvent();
        // At the last key, so EndOfAnimation fires as the motion ends, inside the clip; it calls
        // SetDefaultState, which pools the cards.
        endEvent.time = _timeShift + 38 * frame;
        endEvent.functionName = "EndOfAnimation";
        clip.AddEvent(endEvent);

        AnimationEvent soundEvent = new AnimationEvent();
        // The sound fires at the clip's first key, after the start delay, not when Play is called.
        soundEvent.time = _timeShift;
        soundEvent.functionName = "PlaySound1";
        clip.AddEvent(soundEvent);

        // The clip is registered under a fixed name and played at once; its events call the
        // methods below by name on this GameObject.
        GetComponent<Animation>().AddClip(clip, "Cards Clean");
        GetComponent<Animation>().Play("Cards Clean");
    }

    /// <summary>
    /// Runs from the clip's start event; the sound is looked up by name through the Managers
    /// singleton.
    /// </summary>
    private void PlaySound1() {
        Singleton<Managers>.Instance.Audio.PlaySound("last trick take");
    }

    /// <summary>
    /// Runs from the clip's end event, so a finished clip leaves no cards held.
    /// </summary>
    public void EndOfAnimation() {
        SetDefaultState();
    }
}
