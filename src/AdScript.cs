/*
 * Holds static ad settings (version, bundleCode, platform, game, the ad unit ID table and the
 * rateIt and moreGames lists) and the banner and interstitial entry points. Start requests a
 * banner and then an interstitial. bannerShow only writes a log line, the other methods hold no
 * statements beyond their exception handlers, and both coroutines end after yielding one frame.
 */
using UnityEngine;
using System.Collections;

public class AdScript : MonoBehaviour
{
    public bool bannerRefresh;

    public static string version = "0.4";
    public static int bundleCode = 1;


    public static bool adscriptInit = true;

    public static int platform = 1;

    public static int game = 14;

    /// <summary>
    /// Two-dimensional table of ad unit ID strings; nothing in this class assigns it.
    /// </summary>
    public static string[,] adUnitIDCollection;


    public static string[] rateIt;

    public static string[] moreGames;

    public void bannerHide()
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }


    public IEnumerator BannerPop()
    {
        yield return null;
    }

    public void bannerShow()
    {
        Debug.Log("show banner ad");
        try
        {
        }
        catch (System.Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    public void createAdRequestAndroid()
    {
    }


    public IEnumerator Init()
    {
        yield return null;
    }

    public void refreshBanner()
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    public void RequestBanner()
    {
    }

    public void RequestInterstitial()
    {
    }

    public void ShowInterstitial()
    {
    }

    void Start()
    {
        RequestBanner();
        RequestInterstitial();
    }
}
