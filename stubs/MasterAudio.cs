// Stand-in for Master Audio (DarkTonic.MasterAudio), the sound device: no sound is made, it keeps the bus and group volumes, the paused
// buses, the sounds played, the playlist volumes and the playlist and clip playing, so a caller can read what would be heard.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio {

public static class MasterAudio {
    private const string PLAYLIST_CONTROLLER_NAME = "PlaylistController";

    public static readonly Dictionary<string, float> BusVolumes = new Dictionary<string, float>();
    public static readonly Dictionary<string, float> GroupVolumes = new Dictionary<string, float>();
    public static readonly HashSet<string> PausedBuses = new HashSet<string>();
    public static readonly List<string> SoundsPlayed = new List<string>();
    public static float PlaylistMasterVolume { get; set; } = 1f;

    private static readonly List<SoundGroupVariation> playing = new List<SoundGroupVariation>();

    static MasterAudio() {
        Engine.OnReset += () => {
            BusVolumes.Clear();
            GroupVolumes.Clear();
            PausedBuses.Clear();
            SoundsPlayed.Clear();
            playing.Clear();
            PlaylistMasterVolume = 1f;
        };
    }

    public static string CurrentPlaylistName {
        get {
            PlaylistController controller = PlaylistController.InstanceByName(PLAYLIST_CONTROLLER_NAME);
            return controller && controller.CurrentPlaylist != null ? controller.CurrentPlaylist.playlistName : null;
        }
    }

    public static string CurrentClip {
        get {
            PlaylistController controller = PlaylistController.InstanceByName(PLAYLIST_CONTROLLER_NAME);
            return controller ? controller.CurrentClip : null;
        }
    }

    /// <summary>
    /// In this stub, the bus comes only from the sound's name prefix. Master Audio takes the bus
    /// from each group's own setting.
    /// </summary>
    private static string BusOf(string sound) {
        return sound.StartsWith("UI_") || sound.StartsWith("MENU_") ? "UI_SFX" : "SFX";
    }

    public static void SetBusVolumeByName(string busName, float newVolume) {
        BusVolumes[busName] = newVolume;
    }

    public static void PauseBus(string busName) {
        PausedBuses.Add(busName);
    }

    public static void UnpauseBus(string busName) {
        PausedBuses.Remove(busName);
    }

    public static void StopBus(string busName) {
        foreach (SoundGroupVariation variation in playing.FindAll(variation => variation.busName == busName))
            variation.Stop();
    }

    public static void SetGroupVolume(string soundGroupName, float volumeLevel) {
        GroupVolumes[soundGroupName] = volumeLevel;
    }

    /// <summary>
    /// In this stub, volumePercentage is ignored, and only the sound's name is recorded.
    /// </summary>
    public static void PlaySoundAndForget(string sound, float volumePercentage = 1f) {
        if (!PausedBuses.Contains(BusOf(sound)))
            SoundsPlayed.Add(sound);
    }

    public static PlaySoundResult PlaySound(string sound) {
        if (PausedBuses.Contains(BusOf(sound)))
            return null;
        SoundsPlayed.Add(sound);
        SoundGroupVariation variation = new SoundGroupVariation(sound, BusOf(sound));
        playing.Add(variation);
        return new PlaySoundResult { ActingVariation = variation };
    }

    public static void StopAllOfSound(string sound) {
        foreach (SoundGroupVariation variation in playing.FindAll(variation => variation.soundName == sound))
            variation.Stop();
    }

    public static void StartPlaylist(string playlistName) {
        PlaylistController controller = PlaylistController.InstanceByName(PLAYLIST_CONTROLLER_NAME);
        if (controller)
            controller.StartPlaylist(playlistName);
    }

    public static void TriggerPlaylistClip(string clipName) {
        PlaylistController controller = PlaylistController.InstanceByName(PLAYLIST_CONTROLLER_NAME);
        if (controller)
            controller.TriggerPlaylistClip(clipName);
    }

    internal static void Stopped(SoundGroupVariation variation) {
        playing.Remove(variation);
    }
}

public class PlaySoundResult {
    public SoundGroupVariation ActingVariation;
}

public class SoundGroupVariation {
    public readonly string soundName;
    public readonly string busName;
    public float Volume { get; private set; }
    public bool IsPlaying { get; private set; }

    public SoundGroupVariation(string soundName, string busName) {
        this.soundName = soundName;
        this.busName = busName;
        Volume = 1f;
        IsPlaying = true;
    }

    /// <summary>
    /// In this stub, the new volume is set at once and fadeTime is ignored, unlike Master Audio,
    /// which fades over that time.
    /// </summary>
    public void FadeToVolume(float newVolume, float fadeTime) {
        Volume = newVolume;
    }

    public void FadeOutNow() {
        Stop();
    }

    /// <summary>
    /// In this stub, fadeTime is ignored and the variation stops at once, unlike Master Audio,
    /// which fades out first.
    /// </summary>
    public void FadeOutNow(float fadeTime) {
        Stop();
    }

    internal void Stop() {
        IsPlaying = false;
        Volume = 0f;
        MasterAudio.Stopped(this);
    }
}

public class Playlist {
    public string playlistName;
}

public class PlaylistController : MonoBehaviour {
    public Playlist CurrentPlaylist { get; private set; }
    public string CurrentClip { get; private set; }
    public bool ControllerIsReady { get; private set; }
    public float PlaylistVolume { get; private set; } = 1f;

    private float fadeStartVolume;
    private float fadeTargetVolume;
    private float fadeTime;
    private float fadeElapsed;
    private bool fading;
    private System.Action fadeCallback;

    public static PlaylistController InstanceByName(string playlistControllerName) {
        GameObject controllerObject = GameObject.Find(playlistControllerName);
        return controllerObject ? controllerObject.GetComponent<PlaylistController>() : null;
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        ControllerIsReady = true;
    }

    void Update() {
        if (!fading)
            return;
        fadeElapsed += Time.deltaTime;
        if (fadeElapsed < fadeTime) {
            PlaylistVolume = Mathf.Lerp(fadeStartVolume, fadeTargetVolume, fadeElapsed / fadeTime);
            return;
        }
        PlaylistVolume = fadeTargetVolume;
        fading = false;
        System.Action callback = fadeCallback;
        fadeCallback = null;
        if (callback != null)
            callback();
    }

    public void FadeToVolume(float targetVolume, float fadeTime, System.Action callback) {
        fadeStartVolume = PlaylistVolume;
        fadeTargetVolume = targetVolume;
        this.fadeTime = fadeTime;
        fadeElapsed = 0f;
        fading = true;
        fadeCallback = callback;
    }

    /// <summary>
    /// In this stub, onlyFadingClip is ignored and the whole playlist always stops.
    /// </summary>
    public void StopPlaylist(bool onlyFadingClip) {
        CurrentPlaylist = null;
        CurrentClip = null;
    }

    internal void StartPlaylist(string playlistName) {
        CurrentPlaylist = new Playlist { playlistName = playlistName };
        CurrentClip = null;
    }

    internal void TriggerPlaylistClip(string clipName) {
        CurrentClip = clipName;
    }
}

}
