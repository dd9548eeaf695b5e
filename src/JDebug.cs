/*
 * Wraps Unity logging behind the DebugLog setting. On its first call it reads Settings once and
 * caches the result, so later changes to the setting have no effect.
 */
using UnityEngine;

public class JDebug {

    private static bool _isInitiated = false;
    private static bool _isErrorsEnabled;
    private static bool _isLogEnabled;


    /// <summary>
    /// The flag is set before Settings is read, so this runs at most once.
    /// </summary>
    private static void Initiate()
    {
        if (_isInitiated)
        {
            return;
        }
        _isInitiated = true;

        if (Singleton<Managers>.Instance.Settings.DebugLog)
        {
            _isErrorsEnabled = true;
            _isLogEnabled = true;
        }
        else
        {
            
            _isErrorsEnabled = false;
            _isLogEnabled = false;
        }
    }

    #region Public

    public static void Log(string text)
    {
        if (!_isInitiated)
        {
            Initiate();
        }
        if (!_isLogEnabled)
        {
            return;
        }
        Debug.Log(text);
    }

    /// <summary>
    /// Returns early while logging is off. The two flags are always set together, so this matches
    /// the error flag.
    /// </summary>
    public static void LogError(string text)
    {
        if (!_isInitiated)
        {
            Initiate();
        }
        if (!_isLogEnabled)
        {
            return;
        }
        Debug.LogError(text);
    }

    #endregion
}
