// Stand-in for Audio Toolkit's AudioController (sound and music player): there is no sound device, so it records the
// sounds and music played (one printed line each), the current music, the paused flags and the enabled flags.
using System;
using System.Collections.Generic;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public static readonly List<string> SoundsPlayed = new List<string>();
    public static readonly List<string> MusicPlayed = new List<string>();
    public static string CurrentMusic;
    public static bool MusicPaused;
    public static bool AllPaused;

    static bool s_disableAudio;
    static bool s_musicEnabled = true;

    // Sound effects off.
    public bool DisableAudio { get { return s_disableAudio; } set { s_disableAudio = value; } }

    public bool musicEnabled
    {
        get { return s_musicEnabled; }
        set { EnableMusic(value); }
    }

    public static void Play(string audioID)
    {
        if (s_disableAudio)
            return;
        SoundsPlayed.Add(audioID);
        Console.WriteLine("Audio play: " + audioID);
    }

    public static void PlayMusic(string audioID)
    {
        if (!s_musicEnabled)
            return;
        CurrentMusic = audioID;
        MusicPaused = false;
        MusicPlayed.Add(audioID);
        Console.WriteLine("Audio music: " + audioID);
    }

    public static void EnableMusic(bool b)
    {
        s_musicEnabled = b;
        if (!b)
            CurrentMusic = null;
    }

    public static void StopMusic(float fadeOut = 0)
    {
        CurrentMusic = null;
        MusicPaused = false;
    }

    public static void PauseMusic(float fadeOut = 0)
    {
        MusicPaused = true;
    }

    public static void UnpauseMusic(float fadeIn = 0)
    {
        MusicPaused = false;
    }

    public static void PauseAll()
    {
        AllPaused = true;
    }

    public static void UnpauseAll()
    {
        AllPaused = false;
    }
}
