/*
 * Applies a Unity quality level. The saved index is restored at startup, each change is announced
 * through QualityChanged, and every new index is written back to the user preferences.
 */
using System;
using UnityEngine;

public class QualityManagerArgs : ManagerArgs
{
    public int QualityIndex;

    public QualityManagerArgs(int qualityIndex)
    {
        QualityIndex = qualityIndex;
    }
}

public class QualityManager : MonoBehaviour, IManager
{
    public Action<int> QualityChanged;

    public void Init(ManagerArgs args)
    {
        // args must be a QualityManagerArgs; the level is reapplied only when it differs from the
        // current one.
        int qualityIndex = ((QualityManagerArgs)(args)).QualityIndex;
        
        if (GetQuality() != qualityIndex)
            SetQuality(qualityIndex);
    }

    public void SetQuality(int index)
    {
        // true also applies expensive changes. Listeners receive the level read back from
        // QualitySettings, and the preference is saved afterwards.
        QualitySettings.SetQualityLevel(index, true);
        
        RiseQualityChangedEvent();
        
        Managers.Instance.Preferences.QualityIndex = index;
    } 
    public int GetQuality()
    {
        return QualitySettings.GetQualityLevel();
    }

    protected void RiseQualityChangedEvent()
    {
        if (QualityChanged != null)
            QualityChanged(GetQuality());
    }
}
