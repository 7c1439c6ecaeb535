// Stand-in for the LandeTro ad SDK (rewarded video, interstitial and banner ads) behind the game's LandeTroAdapter:
// a video is always ready and a shown one completes at the next frame; interstitials and banners record that they were shown.
using System;
using System.Collections.Generic;

public class LandeTroADS
{
    static LandeTroADS s_instance;
    public static LandeTroADS Instance { get { return s_instance ?? (s_instance = new LandeTroADS()); } }

    public readonly List<string> Shown = new List<string>();
    public bool Paused;
    public bool Destroyed;
    public bool BannerVisible;

    public void onPause() { Paused = true; }
    public void onResume() { Paused = false; }
    public void onDestory() { Destroyed = true; }

    public bool IsVideoReady(string placement = null)
    {
        return true;
    }

    // Videos that ask for an app install (none unless a test turns them on).
    public bool InstallVideos;

    public bool IsInstallVideo(string placement = null)
    {
        return InstallVideos;
    }

    // done(true) at the next frame: the video was watched to the end.
    public void ShowVideo(Action<bool> done, string placement = null)
    {
        Record("video " + placement);
        SdkRunner.NextFrame(() => { if (done != null) done(true); });
    }

    public bool IsInterstitialReady(string placement = null)
    {
        return true;
    }

    public void ShowInterstitial(string placement = null)
    {
        Record("interstitial " + placement);
    }

    public void ShowBanner()
    {
        BannerVisible = true;
        Record("banner");
    }

    public void HideBanner()
    {
        BannerVisible = false;
    }

    void Record(string what)
    {
        Shown.Add(what.Trim());
        Console.WriteLine("Ads shown: " + what.Trim());
    }
}
