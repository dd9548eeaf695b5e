/*
 * Popup subclass whose Show and Hide overrides are empty, so no base behaviour runs.
 */
using UnityEngine;
using DG.Tweening;

public class PopupTween : Popup
{
  
    public override void Show(PopupArgs info)
    {

    }


    public override void Hide()
    {
      
    }
}
