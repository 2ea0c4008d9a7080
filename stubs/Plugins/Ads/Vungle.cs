// Stands in for the Vungle SDK (global Vungle, AdFinishedEventArgs): rewarded videos.
// A plain stand-in: after init a video is always available, and playing it prints it and finishes
// it at once as a completed view (onAdFinishedEvent). Only the members the game calls.
using System;
using System.Collections.Generic;

public static class Vungle
{
    private static bool _inited;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        _inited = true;
    }

    public static bool isAdvertAvailable()
    {
        return _inited;
    }

    public static void setSoundEnabled(bool isEnabled)
    {
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        var shown = new List<string>();
        foreach (var option in options)
            shown.Add(option.Key + "=" + option.Value);
        Console.WriteLine("[ads] Vungle video shown and completed (" + string.Join(", ", shown) + ")");

        if (onAdFinishedEvent != null)
            onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
    }
}

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}
