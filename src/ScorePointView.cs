/*
 * Renders one player's cell of a score row, choosing which of its images are visible from the line
 * type and the point's fields. Set dispatches on ScoreLineType. Each branch first calls HideAll so
 * nothing from an earlier state stays visible, then enables and fills only what that type needs.
 * Sprites come from SpriteDictionary by name and the passed index.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ScorePointView:MonoBehaviour
{
    public SpriteArraysDictionary SpriteDictionary;
    public Image Prem;

    public Image Order;

    public Image Score;

    public Image Delete;

    public FloatView Sum;


    public Image CheckMark;

    public Image Dot1;
    public Image Dot2;
    public Image Dot3;


    /// <summary>
    /// Line types without a case, such as Hidden, leave the cell as it was.
    /// </summary>
    public void Set(ScoreLineType type, ScorePoint point, int index)
    {
        switch (type)
        {
            case ScoreLineType.Normal:
                SetNormal(point, index);
                break;
            case ScoreLineType.SupportingScore:
                SetPoolScore(point, index);
                break;
            case ScoreLineType.TotalScore:
                SetTotalScore(point, index);
                break;
            case ScoreLineType.NormalOrders:
                SetOrders(point, index);
                break;
        }
    }

    private void SetNormal(ScorePoint point, int imageIndex)
    {
        HideAll();
        Order.gameObject.SetActive(true);
        Score.gameObject.SetActive(true);

        // An order of 0 shows the "pas" sprite; any other order uses its number as the key.
        Order.sprite = point.Ordered == 0 ? SpriteDictionary.GetSprite("pas", imageIndex):SpriteDictionary.GetSprite(point.Ordered.ToString(), imageIndex);

        Order.SetNativeSize();

        // A score of 0 uses "shtanga", a positive score its number, and a negative one "neg_" plus
        // its absolute value, e.g. -50 uses "neg_50".
        Score.sprite = point.Score == 0 ? SpriteDictionary.GetSprite("shtanga", imageIndex) : ( point.Score > 0 ? SpriteDictionary.GetSprite(point.Score.ToString(), imageIndex) : SpriteDictionary.GetSprite("neg_" + Mathf.Abs(point.Score).ToString(), imageIndex));
        Score.SetNativeSize();

        // JokerCount 1 shows Dot1 and 2 shows Dot2 and Dot3; any other count shows no dots.
        if (point.JokerCount == 1)
        {
            Dot1.gameObject.SetActive(true);
        }

        if (point.JokerCount == 2)
        {
            Dot2.gameObject.SetActive(true);
            Dot3.gameObject.SetActive(true);
        }

        // Debited and Premium are the marks set by the interpreter; they add the "delete" overlay
        // and the "premiya_galka" check mark.
        if (point.Debited)
        {
            Delete.gameObject.SetActive(true);
            Delete.sprite = SpriteDictionary.GetSprite("delete", imageIndex);
            Delete.SetNativeSize();
        }

        if (point.Premium)
        {
            CheckMark.gameObject.SetActive(true);

            CheckMark.sprite = SpriteDictionary.GetSprite("premiya_galka", imageIndex);

            CheckMark.SetNativeSize();
        }
    }

    /// <summary>
    /// A finished pool shows the sum and either "premiya" or "no_prem" by TakenSuccess. An
    /// unfinished pool shows no sum, and shows "no_prem" only once TakenSuccess is already false.
    /// </summary>
    private void SetPoolScore(ScorePoint point, int imageIndex)
    {
        HideAll();
        if (point.Complete)
        {
            Sum.gameObject.SetActive(true);
            Sum.Set(point.Score, imageIndex);

            Prem.gameObject.SetActive(true);
            Prem.sprite = point.TakenSuccess ? SpriteDictionary.GetSprite("premiya", imageIndex) : SpriteDictionary.GetSprite("no_prem", imageIndex);
            Prem.SetNativeSize();
        }
        else
        {
            if (!point.TakenSuccess)
            {
                Prem.gameObject.SetActive(true);
                Prem.sprite = SpriteDictionary.GetSprite("no_prem", imageIndex);
                Prem.SetNativeSize();
            }

        }
    }

    /// <summary>
    /// TotalScore cells show only the running sum.
    /// </summary>
    private void SetTotalScore(ScorePoint point, int imageIndex)
    {
        HideAll();
        Sum.gameObject.SetActive(true);
        Sum.Set(point.Score, imageIndex);
    }

    /// <summary>
    /// Shows only the order sprite, with the same "pas" rule as normal rows.
    /// </summary>
    private void SetOrders(ScorePoint point, int imageIndex)
    {
        HideAll();
        Order.gameObject.SetActive(true);
        Order.sprite = point.Ordered == 0 ? SpriteDictionary.GetSprite("pas", imageIndex) : SpriteDictionary.GetSprite(point.Ordered.ToString(), imageIndex);

        Order.SetNativeSize();
    }

    private void HideAll()
    {
        Prem.gameObject.SetActive(false);
        Order.gameObject.SetActive(false);
        Score.gameObject.SetActive(false);
        Delete.gameObject.SetActive(false);
        Sum.gameObject.SetActive(false);
        CheckMark.gameObject.SetActive(false);
        Dot1.gameObject.SetActive(false);
        Dot2.gameObject.SetActive(false);
        Dot3.gameObject.SetActive(false);
    }
}
