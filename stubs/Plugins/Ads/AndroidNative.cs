// Stands in for Stan's Assets "Android Native" (global): SA_Singleton<T>, AndroidAdMobController
// (AdMob interstitials), PermissionsManager (runtime permissions), AN_ManifestPermission and
// AN_GrantPermissionsResult. A plain stand-in: an interstitial loads at once and its show is printed;
// this machine has no runtime permissions, so every permission is granted. Only the members the
// game calls.
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// The component, made on a new GameObject named after T when there is none (or it was destroyed).
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    private string _interstitialAdUnitId;

    public event Action OnInterstitialLoaded;
    public event Action OnInterstitialFailedLoading;

    public void Init(string adUnitId, string interstitialAdUnitId)
    {
        _interstitialAdUnitId = interstitialAdUnitId;
    }

    public void LoadInterstitialAd()
    {
        if (OnInterstitialLoaded != null)
            OnInterstitialLoaded();
    }

    public void ShowInterstitialAd()
    {
        Console.WriteLine("[ads] AdMob interstitial shown (" + _interstitialAdUnitId + ")");
    }
}

public class PermissionsManager : SA_Singleton<PermissionsManager>
{
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool IsPermissionGranted(AN_ManifestPermission permission)
    {
        return true;
    }

    /// <summary>
    /// Grants them at once and raises ActionPermissionsRequestCompleted.
    /// </summary>
    public void RequestPermissions(params AN_ManifestPermission[] permissions)
    {
        Console.WriteLine("[permissions] asked and granted: " + string.Join(", ", permissions));
        if (ActionPermissionsRequestCompleted != null)
            ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult());
    }
}

public enum AN_ManifestPermission
{
    WRITE_EXTERNAL_STORAGE
}

/// <summary>
/// The answer to a permission request; the game reads nothing from it.
/// </summary>
public class AN_GrantPermissionsResult
{
}
