// Stand-in for the Everyplay replay SDK (Everyplay): recording start/stop with their events, thumbnails, metadata and the
// feed/replay screens, as ReplayVideo.cs, StartPreLoad.cs and the GameEngine files call them. Nothing is recorded on
// disk; what was asked is kept in the static fields below.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<Texture2D, bool> ThumbnailTextureReady;

    /// <summary>Whether a recording is running (stand-in state for tests).</summary>
    public static bool Recording;
    /// <summary>How many recordings were started and stopped, thumbnails taken, replays played.</summary>
    public static int RecordingsStarted, RecordingsStopped, ThumbnailsTaken, ReplaysPlayed;
    /// <summary>The metadata given for the next share, by key.</summary>
    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
    /// <summary>The Everyplay screens opened, by path.</summary>
    public static readonly List<string> PathsShown = new List<string>();
    public static Texture2D ThumbnailTarget;
    public static int AudioResamplerQuality;
    public static bool LowMemoryDevice;

    public static void SetThumbnailTargetTexture(Texture2D texture) { ThumbnailTarget = texture; }
    public static void SetAudioResamplerQuality(int quality) { AudioResamplerQuality = quality; }
    public static void SetLowMemoryDevice(bool lowMemory) { LowMemoryDevice = lowMemory; }

    public static void StartRecording()
    {
        if (Recording) return;
        Recording = true;
        RecordingsStarted++;
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!Recording) return;
        Recording = false;
        RecordingsStopped++;
        RecordingStopped?.Invoke();
    }

    /// <summary>Fills nothing (no frames here) but reports the target texture as ready, in landscape.</summary>
    public static void TakeThumbnail()
    {
        ThumbnailsTaken++;
        if (ThumbnailTarget != null) ThumbnailTextureReady?.Invoke(ThumbnailTarget, false);
    }

    public static void SetMetadata(string key, object value) { Metadata[key] = value; }
    public static void PlayLastRecording() { ReplaysPlayed++; }
    public static void ShowWithPath(string path) { PathsShown.Add(path); }
}
