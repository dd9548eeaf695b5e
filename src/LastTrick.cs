/*
 * Alternates two table animations between tricks, so back-to-back tricks never share an animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class LastTrick : MonoBehaviour
{
    public TableAnimation TableAnimation1;
    public TableAnimation TableAnimation2;

    protected Dictionary<Anchor, Transform> _anchor_viewCardPosition;

    /// <summary>
    /// Because the counter starts at 1, the first trick goes to TableAnimation2, then
    /// TableAnimation1, and so on.
    /// </summary>
    private int _tableAnimationCounter = 1;

    private void Start()
    {
        TableAnimation1.Init();
        TableAnimation2.Init();
    }

    public void GrabTrick(List<Card> cards, Anchor anchor)
    {
        if (_tableAnimationCounter % 2 == 0)
        {
            TableAnimation1.RunAnimation(cards, anchor);
        }
        else
        {
            TableAnimation2.RunAnimation(cards, anchor);
        }

        _tableAnimationCounter++;
    }

    public void SetDefaultState()
    {
        TableAnimation1.SetDefaultState();
        TableAnimation2.SetDefaultState();
    }
}
