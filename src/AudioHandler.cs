/*
 * Drives all game audio through the MasterAudio library: one-shot sound effects and UI sounds, a
 * looping bullet sound whose volume follows the nearest bullet, and music that switches between a
 * title playlist and thirteen in-game playlists. Music is driven as a state machine: callers only
 * request start or stop through CueMusicStart and CueMusicStop, and Update carries out the request
 * once the playlist controller exists and is ready. In-game music steps its intensity clip up or
 * down every twenty seconds of idle play, using a counter that gameplay events raise or lower.
 * Once music has played long enough, the next CheckForMusicUpdate call fades out, moves to the
 * next playlist and fades back in.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
    /// <summary>
    /// Sound group names passed to the MasterAudio play and stop calls below.
    /// </summary>
    private const string SFX_JUMP = "PLAYER_JUMP";
    private const string SFX_DIE = "PLAYER_DEATH";
    private const string SFX_DEATHBURST = "DEATH_BURST";
    private const string SFX_LAND = "PLAYER_LAND";
    private const string SFX_TIME = "TIME_PICKUP";
    private const string SFX_ARROW = "TURBO";
    private const string SFX_GOAL = "GOAL_SOLO";
    private const string SFX_GOAL_TENSION = "GOAL_SINGLE";
    private const string SFX_GOAL_WHOOSH = "GOAL_SWOOSH";
    private const string SFX_GOAL_WUB = "GOAL_WUB";
    private const string SFX_ENTER_WUB = "ENTER_WUB";
    private const string SFX_BULLET = "BULLET_BY_LOOP";
    private const string SFX_TELEPORT = "TELEPORT";

    /// <summary>
    /// UI sounds; the three MENU_MOVE variants are chosen in UIMove by which music is playing.
    /// </summary>
    private const string UI_MOVE_A = "MENU_MOVE_A";
    private const string UI_MOVE_B = "MENU_MOVE_B";
    private const string UI_MOVE_C = "MENU_MOVE_C";
    private const string UI_MOVE = "UI_MOVE";
    private const string UI_SELECT = "UI_SELECT";
    private const string UI_BACK = "UI_BACK";
    private const string UI_QUIT = "UI_QUIT";
    private const string UI_PAUSE = "UI_PAUSE";
    private const string UI_UNPAUSE = "UI_PAUSE";
    private const string UI_REWARD = "UI_REWARD";
    private const string UI_LAUNCHLEVEL = "UI_LAUNCHLEVEL";
    private const string UI_TITLE_WUB = "UI_TITLE_WUB";
    private const string UI_TITLE_MAP_TRANSITION = "UI_TITLE_MAP_TRANSITION";
    private const string UI_TITLE = "STATIC_01";
    private const string UI_ANTWORKSHOP = "ANT_WORKSHOP";

    /// <summary>
    /// Bus names. PauseGame pauses and QuitGame stops only the SFX bus, so sounds on the UI bus
    /// keep playing while the game is paused.
    /// </summary>
    private const string BUS_SFX = "SFX";
    private const string BUS_UI_SFX = "UI_SFX";

    /// <summary>
    /// Order matters: GetNextDynamicTrack steps through these values and wraps from Ingame_13 to
    /// Ingame_01. MAX_TRACKS is the count of real tracks (13) and the exclusive upper bound for
    /// GetRandomDynamicTrack.
    /// </summary>
    private enum DynamicTrack
    {
        Ingame_01,
        Ingame_02,
        Ingame_03,
        Ingame_04,
        Ingame_05,
        Ingame_06,
        Ingame_07,
        Ingame_08,
        Ingame_09,
        Ingame_10,
        Ingame_11,
        Ingame_12,
        Ingame_13,
        MAX_TRACKS
    };

    /// <summary>
    /// Each name's ToString() is used as a clip name inside a dynamic playlist, for example
    /// "Intensity3". Its integer value indexes intensityMin, intensityMax and intensityRanges.
    /// </summary>
    public enum Intensity
    {
        Intensity0,
        Intensity1,
        Intensity2,
        Intensity3,
        Intensity4,
        Intensity5,
        Intensity6
    };

    public enum MusicEvents
    {
        Debug_lower,
        Debug_higher,
        Timer_drop,
        Timer_increase,
        Level_complete,
        Player_died,
        Pickup_collected,
        Level_quit,
        Player_on_goal
    };

    /// <summary>
    /// StartPlaying and StopPlaying are pending requests that Update acts on. Stopped and Playing
    /// are settled states.
    /// </summary>
    public enum MusicState
    {
        Stopped,
        StartPlaying,
        Playing,
        StopPlaying
    }

    public enum MusicTrack
    {
        None,
        Title,
        Dynamic
    }

    /// <summary>
    /// Steps of a timed track change: FadingDown until the fade-out callback runs, ChangingTrack
    /// until the next Update in Playing starts the fade-in, and FadingUp until EndTransition
    /// returns it to None. Intensity changes are skipped while this is not None.
    /// </summary>
    enum TransitionState
    {
        None,
        FadingDown,
        ChangingTrack,
        FadingUp
    }

    private const float CENTER_TIME_INTERVAL = 5f;
    private const float CENTER_TIME_INTERVAL_AFTER_INTENSITY_CHANGE = 15f;
    private const float TITLE_MUSIC_FADE_OUT_TIME = 0.5f;
    /// <summary>
    /// Fade-out used by CheckForMusicUpdate before it moves to the next track.
    /// </summary>
    private const float TRANSITION_MUSIC_FADE_OUT_TIME = 2f;
    private const float MUSIC_FADE_IN_TIME = 2f;
    /// <summary>
    /// Seconds between repeated Player_on_goal music events while PlayerOnGoal keeps being called.
    /// </summary>
    private const float PLAYER_ON_GOAL_TIME_LIMIT = 5f;
    /// <summary>
    /// Idle play seconds between automatic intensity steps in CheckForIntensityChange.
    /// </summary>
    private const float INTENSITY_PLAY_TIME_LIMIT = 20f;
    /// <summary>
    /// Once musicPlayTimer reaches this, CheckForMusicUpdate starts a track transition. Intensity
    /// steps stop 20 seconds before it, once musicPlayTimer passes 160.
    /// </summary>
    private const float MUSIC_PLAY_TIME_LIMIT = 180f;

    /// <summary>
    /// Bullets closer than this, after the 1 unit subtracted in RegisterBulletDistance, are
    /// audible. It is also the per-frame reset value for lowestBulletDistanceThisFrame.
    /// </summary>
    private const float DEFAULT_BULLET_DISTANCE = 6f;

    /// <summary>
    /// These three values only apply until SetValuesForMaxIntensity replaces them from
    /// intensityRanges when a dynamic track starts. Each array has one entry per Intensity value.
    /// </summary>
    public Intensity defaultIntensity = Intensity.Intensity2;
    public int[] intensityMin = new int[] { 0, 2, 5, 15, 25, 35, 45 };
    public int[] intensityMax = new int[] { 5, 10, 20, 30, 40, 50, 60 };

    /// <summary>
    /// Indexed by the track's maximum Intensity. Each entry supplies the starting intensity and the
    /// min and max counter arrays for tracks with that maximum.
    /// </summary>
    public IntensityValues[] intensityRanges;

    /// <summary>
    /// Set in Awake by the first instance to load. Any later instance is destroyed.
    /// </summary>
    public static AudioHandler Instance;

    private MusicState musicState = MusicState.Stopped;
    private MusicTrack currentTrack = MusicTrack.None;
    private DynamicTrack currentDynamicTrack = DynamicTrack.Ingame_01;
    private PlaylistController playlistController;
    private Intensity currentIntensity = Intensity.Intensity0;
    /// <summary>
    /// Net score of gameplay events since the last intensity step. A value above zero makes the
    /// next timed step go up and a value at or below zero makes it go down.
    /// </summary>
    private int intensityCounter = 0;        // Used to record player map interactions
    private int defaultIntensityCounterValue = 0;
    /// <summary>
    /// Lets only the first Player_died event in a frame change the counter. Update clears it.
    /// </summary>
    private bool receivedPlayerDiedThisFrame = false;
    private float musicCenterTimer = 0;
    /// <summary>
    /// Highest intensity clip the current dynamic track has, set per playlist in PlayMusic.
    /// </summary>
    private Intensity currentMaxIntensity;
    /// <summary>
    /// Counts down while PlayerOnGoal is called. It starts at 0, so the first call fires the event
    /// at once.
    /// </summary>
    private float playerOnGoalTimer = 0;
    private float intensityTimer = 0;
    private float musicPlayTimer = 0;            // Time music has been playing for
    private TransitionState transitioning = TransitionState.None;

    /// <summary>
    /// Handle to the goal tension sound. PlayerOnGoal uses it to fade an existing sound back in
    /// instead of starting a new one.
    /// </summary>
    private PlaySoundResult goalTension;
    private bool playingGoalTension = false;

    /// <summary>
    /// Holds DEFAULT_BULLET_DISTANCE to the fourth power (6^4 = 1296), the value a fourth-power
    /// distance is divided by to get the bullet volume.
    /// </summary>
    private float MULTIPLIED_BULLET_DISTANCE;
    /// <summary>
    /// Smallest clamped distance reported by RegisterBulletDistance since the last Update. Update
    /// reads it and then resets it to 6.
    /// </summary>
    public float lowestBulletDistanceThisFrame;
    public float bulletVolume = 0;

    //**************************************************
    //CALLBACKS
    //**************************************************

    void Awake()
    {
        // Keeps one persistent handler. A copy created when a later scene loads removes itself
        // before it can register or play anything.
        if (Instance)
        {
            Debug.LogWarning("TWO AUDIO HANDLERS SITTING IN A TREE");
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        // The handler survives scene loads, so music state and timers carry from the front end
        // into levels.
        DontDestroyOnLoad(gameObject);
    }

    //**************************************************

    void Start()
    {
        SetSFXVolume();
        SetMusicVolume();
        // 6 * 6 * 6 * 6 = 1296.
        MULTIPLIED_BULLET_DISTANCE = DEFAULT_BULLET_DISTANCE * DEFAULT_BULLET_DISTANCE * DEFAULT_BULLET_DISTANCE * DEFAULT_BULLET_DISTANCE;

        // Tells the loader, if there is one, that the handler has applied volumes and can be used.
        if (Loader.Instance)
        {
            Loader.Instance.AudioReady = true;
        }
    }

    //**************************************************

    void Update()
    {
        // Acts on the music state once per frame. StartPlaying can take several frames: the
        // controller is looked up on one frame and PlayMusic runs only on a later frame where it
        // reports ready.
        switch (musicState)
        {
            case MusicState.Playing:
                CheckForIntensityChange();

                // PlayMusic, run from the fade-out callback during a transition, has already
                // switched state to Playing. This branch runs on the next frame and starts the
                // fade-in whose callback ends the transition.
                if (transitioning == TransitionState.ChangingTrack)
                {
                    Debug.Log("Fading in music track after transition");
                    playlistController.FadeToVolume(1f, MUSIC_FADE_IN_TIME, EndTransition);
                    transitioning = TransitionState.FadingUp;
                }
                break;

            case MusicState.StartPlaying:
                if (playlistController == null)
                {
                    // Looked up by name once and cached. If the lookup fails, the state stays
                    // StartPlaying and the lookup is tried again on every frame.
                    playlistController = PlaylistController.InstanceByName("PlaylistController");

                    if (playlistController == null)
                    {
                        Debug.LogError("Something's gone wrong with playlist controller");
                    }
                }
                else if(playlistController.ControllerIsReady)
                {
                    PlayMusic();
                }
                break;

            case MusicState.StopPlaying:
                StopMusic();
                break;
        }

        // Cleared after this frame's events have been handled, so a Player_died event in the next
        // frame counts again.
        if (receivedPlayerDiedThisFrame)
        {
            receivedPlayerDiedThisFrame = false;
        }

        // The bullet loop only updates while the level is idle. In other states the volume stays
        // as it was, and the distance is still reset below.
        if(LevelManager.Instance && (LevelManager.Instance.State == LevelManager.LevelState.Idle))
        {
            // if the bullet is close enough to the player to be heard
            if (lowestBulletDistanceThisFrame < DEFAULT_BULLET_DISTANCE)
            {
                //distance of 6 doesn't play, 0 - 1, volume is 1
                float distance = DEFAULT_BULLET_DISTANCE - lowestBulletDistanceThisFrame;  //0-6 range
                // Raises the closeness to the fourth power. Example: nearest distance 3 gives 6 -
                // 3 = 3, and 3^4 = 81, so the volume is 81 / 1296 = 0.0625. Distance 0 gives 1296
                // / 1296 = 1.
                distance *= distance * distance * distance;  // increasing rate of volume
                bulletVolume = Mathf.Clamp(distance / MULTIPLIED_BULLET_DISTANCE, 0, 1);
                MasterAudio.SetGroupVolume(SFX_BULLET, bulletVolume);

                MasterAudio.PlaySoundAndForget(SFX_BULLET);
            }
            else
            {
                // otherwise gradually reduce it to silence
                bulletVolume = Mathf.Clamp(bulletVolume - (Time.deltaTime * 0.04f), 0, 1);
                // The volume falls by 0.04 per second, so a full-volume loop takes 25 seconds to
                // fade to silence once no bullet is in range.
                if (bulletVolume > 0)
                {
                    MasterAudio.SetGroupVolume(SFX_BULLET, bulletVolume);
                    MasterAudio.PlaySoundAndForget(SFX_BULLET);
                }
                else
                {
                    SilenceBullet(false);  //just emptys the sound list since it should have stopped playing
                }
            }
        }

        // Reset to a value of 6 for next frame
        lowestBulletDistanceThisFrame = DEFAULT_BULLET_DISTANCE;
    }

    //**************************************************

    public void StartLevel()
    {
        // Called at level start to cut off any bullet loop and goal tension sound left over from
        // the previous attempt.
        Instance.SilenceBullet();

        // Stop playing the player on goal sound
        Instance.KillPlayerOnGoal();
    }

    //**************************************************
    //SETTINGS
    //**************************************************

    public void SetSFXVolume()
    {
        // Saved volumes use a 0 to 10 scale. For example, 7 becomes a bus volume of 0.7. Both SFX
        // buses share the one setting.
        MasterAudio.SetBusVolumeByName(BUS_SFX, Save.SFXVolume / 10f);
        MasterAudio.SetBusVolumeByName(BUS_UI_SFX, Save.SFXVolume / 10f);
    }

    //**************************************************

    public void SetMusicVolume()
    {
        MasterAudio.PlaylistMasterVolume = Save.MusicVolume / 10f;
    }

    //**************************************************
    //PUBLIC FUNCTIONS
    //**************************************************

    public void PauseGame()
    {
        // Gameplay sounds are paused while UI sounds stay live. The music drops to its lowest
        // intensity clip while paused.
        MasterAudio.PauseBus(BUS_SFX);

        MasterAudio.TriggerPlaylistClip(Intensity.Intensity0.ToString());
        // A pause is one point where an over-time track can start its fade-out transition.
        CheckForMusicUpdate();

        UIPause();
    }

    //**************************************************

    public void UnpauseGame()
    {
        MasterAudio.UnpauseBus(BUS_SFX);

        // Restores the clip for the intensity that was active before the pause.
        MasterAudio.TriggerPlaylistClip(currentIntensity.ToString());

        UIUnPause();
    }

    //**************************************************

    public void QuitGame()
    {
        MasterAudio.StopBus(BUS_SFX);
        // Reuses the unpause path to unpause the SFX bus (already stopped) and restore the music
        // clip.
        UnpauseGame();
    }

    //**************************************************
    //UI
    //**************************************************

    public void UIMove()
    {
        // On in-game music, the move sound is chosen per track, between two variants. Any other
        // music, including none, uses variant A.
        if (currentTrack == MusicTrack.Dynamic)
        {
            switch (currentDynamicTrack)
            {
                case DynamicTrack.Ingame_01:
                case DynamicTrack.Ingame_03:
                case DynamicTrack.Ingame_04:
                case DynamicTrack.Ingame_05:
                case DynamicTrack.Ingame_06:
                case DynamicTrack.Ingame_08:
                case DynamicTrack.Ingame_09:
                case DynamicTrack.Ingame_10:
                case DynamicTrack.Ingame_13:
                    MasterAudio.PlaySoundAndForget(UI_MOVE_B);
                    break;
                case DynamicTrack.Ingame_02:
                case DynamicTrack.Ingame_07:
                case DynamicTrack.Ingame_11:
                case DynamicTrack.Ingame_12:
                    MasterAudio.PlaySoundAndForget(UI_MOVE_C);
                    break;
            }
        }
        else
        {
            MasterAudio.PlaySoundAndForget(UI_MOVE_A);
        }
    }

    //**************************************************

    public void UIUnlock()
    {
        UIMove();
    }

    //**************************************************

    public void UISelect()
    {
        MasterAudio.PlaySoundAndForget(UI_SELECT);
    }

    //**************************************************

    public void UIBack()
    {
        MasterAudio.PlaySoundAndForget(UI_BACK);
    }

    //**************************************************

    public void UIPause()
    {
        MasterAudio.PlaySoundAndForget(UI_PAUSE);
    }

    //**************************************************

    public void UIUnPause()
    {
        MasterAudio.PlaySoundAndForget(UI_UNPAUSE);
    }

    //**************************************************

    public void UIReward()
    {
        MasterAudio.PlaySoundAndForget(UI_REWARD);
    }

    //**************************************************

    public void UIQuit()
    {
        MasterAudio.PlaySoundAndForget(UI_QUIT);
    }

    //**************************************************

    public void UIAntWorkshop()
    {
        MasterAudio.PlaySoundAndForget(UI_ANTWORKSHOP);
    }

    //**************************************************

    public void UITitle()
    {
        MasterAudio.PlaySoundAndForget(UI_TITLE);
    }

    //**************************************************

    public void UITitleMapTransition()
    {
        UISelect();
    }

    //**************************************************

    public void UIMapZoomIn()
    {
        MasterAudio.PlaySoundAndForget(UI_TITLE_MAP_TRANSITION);
    }

    //**************************************************

    public void UITitleWub()
    {
        MasterAudio.PlaySoundAndForget(UI_TITLE_WUB);
    }

    //**************************************************

    public void UILaunchLevel()
    {
        MasterAudio.PlaySoundAndForget(UI_LAUNCHLEVEL);

        // Starting a level from the title stops the title music. The request is carried out by
        // Update, which fades it out over 0.5 seconds.
        if (currentTrack == MusicTrack.Title && musicState != MusicState.Stopped)
        {
            CueMusicStop();
        }
    }

    //**************************************************

    public void UIStopPlayListControllerForFirstLevelTransition()
    {
        // Only stops the title playlist when it has already been cued to stop. The fade in
        // StopMusic is bypassed, so the stop happens at once. currentTrack stays Title, so the
        // next PlayMusic picks a random in-game track.
        if (currentTrack == MusicTrack.Title && musicState == MusicState.Stopped)
        {
            StopPlayListController();
        }
    }

    //**************************************************
    //PLAYER
    //**************************************************

    public void PlayerJump()
    {
        MasterAudio.PlaySoundAndForget(SFX_JUMP);
    }

    //**************************************************

    public void PlayerDie()
    {
        MasterAudio.PlaySoundAndForget(SFX_DIE);
        MasterAudio.PlaySoundAndForget(SFX_DEATHBURST);
    }

    //**************************************************

    public void PlayerLand(float distance)
    {
        float travelDistance = 10f;
        // The landing volume grows with fall distance up to 10 units. For example, a fall of 5
        // plays at 0.5 and any fall of 10 or more plays at 1.
        MasterAudio.PlaySoundAndForget(SFX_LAND, Mathf.Clamp(distance / travelDistance, 0, 1));
    }

    //**************************************************

    public void PlayerOnGoal()
    {
        // The tension sound is started or restored once per stay on the goal, not on every call.
        if (!playingGoalTension)
        {
            // If the previous tension sound is gone or has finished, a new one is started. If it
            // is still playing, for example while fading out after the player stepped off, it is
            // faded back up to full over 0.5 seconds.
            if(goalTension == null || goalTension.ActingVariation == null || !goalTension.ActingVariation.IsPlaying)
            {
                goalTension = MasterAudio.PlaySound(SFX_GOAL_TENSION);
            }
            else
            {
                goalTension.ActingVariation.FadeToVolume(1, 0.5f);
            }
            playingGoalTension = true;
        }

        playerOnGoalTimer -= Time.deltaTime;

        // Fires on the first call and then after every 5 seconds of further calls. Each firing
        // adds 1 to the intensity counter.
        if (playerOnGoalTimer <= 0)
        {
            playerOnGoalTimer = PLAYER_ON_GOAL_TIME_LIMIT;
            DynamicMusicEvent(MusicEvents.Player_on_goal);
        }
    }

    //**************************************************

    public void StopPlayerOnGoal(float fade = -1)
    {
        // Only acts if a tension sound exists and is marked as playing. The timer reset below
        // happens either way, so the next PlayerOnGoal call fires its event at once.
        if (goalTension != null && goalTension.ActingVariation != null && playingGoalTension)
        {
            // A fade of 0 stops the sound and drops its handle. -1 uses the variation's default
            // fade-out. Any other value is used as the fade-out time.
            if(fade == 0)
            {
                KillPlayerOnGoal();
            }
            else if(fade != -1)
            {
                goalTension.ActingVariation.FadeOutNow(fade);
            }
            else
            {
                goalTension.ActingVariation.FadeOutNow();
            }
            playingGoalTension = false;
        }

        playerOnGoalTimer = 0;
    }

    //**************************************************

    public void KillPlayerOnGoal()
    {
        // Stops every instance of the group, including any still fading out, unlike
        // StopPlayerOnGoal, which only fades the tracked one.
        MasterAudio.StopAllOfSound(SFX_GOAL_TENSION);
        goalTension = null;
        playingGoalTension = false;
        playerOnGoalTimer = 0;
    }

    //**************************************************

    public void PlayerLevelComplete()
    {
        // Jumps the music to the track's top clip, then fades out the goal tension in 0.14 seconds
        // under the goal sound.
        ForceMaxIntensity();
        StopPlayerOnGoal(0.14f);
        MasterAudio.PlaySoundAndForget(SFX_GOAL);
    }

    //**************************************************

    public void PlayerLevelCompleteWhoosh()
    {
        MasterAudio.PlaySoundAndForget(SFX_GOAL_WHOOSH);
        MasterAudio.PlaySoundAndForget(SFX_GOAL_WUB);
    }

    //**************************************************

    public void PlayerLevelEnter()
    {
        MasterAudio.PlaySoundAndForget(SFX_GOAL_WHOOSH);
        MasterAudio.PlaySoundAndForget(SFX_ENTER_WUB);
    }

    //**************************************************

    public void RegisterBulletDistance(float distance)
    {
        // One unit is taken off first and the result is kept between 0 and 6. Example: a raw
        // distance of 2.5 becomes 1.5, and 0.5 becomes 0. A distance of 7 or more becomes 6, which
        // never counts as closer.
        distance = Mathf.Clamp(distance - 1, 0, DEFAULT_BULLET_DISTANCE);
        if(distance < lowestBulletDistanceThisFrame)
        {
            lowestBulletDistanceThisFrame = distance;
        }
    }

    //**************************************************

    //stop == true, stops the sound from playing entirely
    //stop == false, resets the variables but doesn't end the sfx playing
    public void SilenceBullet(bool stop = true)
    {
        // Zeroing the volume and the nearest distance makes the next idle Update start from
        // silence, whether or not the sound was stopped.
        bulletVolume = 0;
        lowestBulletDistanceThisFrame = DEFAULT_BULLET_DISTANCE;

        MasterAudio.SetGroupVolume(SFX_BULLET, bulletVolume);
        if (stop)
        {
            MasterAudio.StopAllOfSound(SFX_BULLET);
        }
    }

    //**************************************************

    public void TimePickup()
    {
        MasterAudio.PlaySoundAndForget(SFX_TIME);
    }

    //**************************************************

    public void Arrow()
    {
        MasterAudio.PlaySoundAndForget(SFX_ARROW);
    }

    //**************************************************

    public void Teleport()
    {
        MasterAudio.PlaySoundAndForget(SFX_TELEPORT);
    }

    //**************************************************
    //MUSIC
    //**************************************************

    public void CueMusicStart()
    {
        Debug.Log("---- CueMusicStart");
        // A request made while already playing is ignored. From Stopped or StopPlaying, Update
        // will call PlayMusic once the controller is ready.
        if (musicState != MusicState.Playing)
        {
            musicState = MusicState.StartPlaying;
        }
    }

    //**************************************************

    public void CueMusicStop()
    {
        Debug.Log("---- CueMusicStop");
        // A request made while already stopped is ignored. Otherwise the next Update runs
        // StopMusic.
        if (musicState != MusicState.Stopped)
        {
            musicState = MusicState.StopPlaying;
        }
    }

    //**************************************************

    private void StopMusic()
    {
        // The state is set to Stopped straight away, while the fade and the playlist stop finish
        // later through the callback.
        playlistController.FadeToVolume(0, TITLE_MUSIC_FADE_OUT_TIME, StopPlayListController);
        musicState = MusicState.Stopped;
    }

    //**************************************************

    void StopPlayListController()
    {
        Debug.Log("---- JUST STOP");
        playlistController.StopPlaylist(false);
    }

    //**************************************************

    public void CheckForMusicUpdate()
    {
        // Starts a transition only when none is in progress and at least 180 seconds of idle
        // dynamic play have been counted. The fade-out callback then runs TransitionTrack.
        if (transitioning == TransitionState.None && musicPlayTimer >= MUSIC_PLAY_TIME_LIMIT)
        {
            Debug.Log("Over time limit, switching tracks");
            transitioning = TransitionState.FadingDown;
            playlistController.FadeToVolume(0, TRANSITION_MUSIC_FADE_OUT_TIME, TransitionTrack);
        }
    }

    //**************************************************

    void TransitionTrack()
    {
        Debug.Log("Transitioning music track");
        transitioning = TransitionState.ChangingTrack;
        // The playlist is stopped before PlayMusic so the next track starts fresh. currentTrack is
        // already Dynamic, so PlayMusic picks the next track in order.
        playlistController.StopPlaylist(false);
        PlayMusic();
    }

    //**************************************************

    void EndTransition()
    {
        Debug.Log("Ended music transition");
        transitioning = TransitionState.None;
    }

    //**************************************************

    // Final choice for which track and intensity is played
    private void PlayMusic()
    {
        if(playlistController == null)
        {
            Debug.LogError("Trying to play music with no playlist controller");
            return;
        }

        if(!playlistController.ControllerIsReady)
        {
            Debug.LogError("Trying to play music when playlist controller isn't ready");
            return;
        }

        // Picks the track to play. The title music plays while a front end or loader object
        // exists. Otherwise in-game music plays: a random track when coming from the title, and
        // the next track in order otherwise.
        MusicTrack newTrack = currentTrack;
        DynamicTrack newDynamicTrack = currentDynamicTrack;

        if(FrontEndMenuHandler.Instance || Loader.Instance)
        {
            newTrack = MusicTrack.Title;
        }
        else
        {
            newTrack = MusicTrack.Dynamic;

            // Only coming from the title picks at random. Starting with no track, or coming from
            // another dynamic track, steps forward, so a first start straight into a level plays
            // Ingame_02.
            if(currentTrack == MusicTrack.Title)
            {
                LevelData levelData = GameGlobals.Instance.CurrentLevel;
                newDynamicTrack = GetRandomDynamicTrack();

                // If it's the 1st level for a new save, start on the first track (introduces new instruments on first kill)
                if (levelData != null && levelData.Stage == 2 && levelData.Number == 1 && levelData.PlayerCompletes <= 1)
                {
                    Debug.Log("Entering 1st level for 1st time");
                    // A level with Stage 2 and Number 1 that has been completed at most once
                    // always gets Ingame_01, overriding the random pick.
                    newDynamicTrack = DynamicTrack.Ingame_01;
                }
            }
            else
            {
                newDynamicTrack = GetNextDynamicTrack(currentDynamicTrack);
            }
        }

        // Switching playlists, resetting the intensity values and resetting the timers only happen
        // on a change. When the track is unchanged, the call just fades the volume back up and
        // marks the music as playing.
        if (currentTrack != newTrack || currentDynamicTrack != newDynamicTrack)
        {
            string titleTrack = string.Empty;
            string playlist = string.Empty;

            switch (newTrack)
            {
                case MusicTrack.Title:
                    playlist = "Music";
                    titleTrack = "Title";
                    break;

                case MusicTrack.Dynamic:
                    switch (newDynamicTrack)
                    {
                        // Each dynamic playlist sets its own top intensity, 4 or 5, which also
                        // resets the current intensity to that range's starting value.
                        case DynamicTrack.Ingame_01:
                            playlist = "Ingame_01";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_02:
                            playlist = "Ingame_02";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_03:
                            playlist = "Ingame_03";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_04:
                            playlist = "Ingame_04";
                            SetValuesForMaxIntensity(Intensity.Intensity4);
                            break;
                        case DynamicTrack.Ingame_05:
                            playlist = "Ingame_05";
                            SetValuesForMaxIntensity(Intensity.Intensity4);
                            break;
                        case DynamicTrack.Ingame_06:
                            playlist = "Ingame_06";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_07:
                            playlist = "Ingame_07";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_08:
                            playlist = "Ingame_08";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_09:
                            playlist = "Ingame_09";
                            SetValuesForMaxIntensity(Intensity.Intensity4);
                            break;
                        case DynamicTrack.Ingame_10:
                            playlist = "Ingame_10";
                            SetValuesForMaxIntensity(Intensity.Intensity4);
                            break;
                        case DynamicTrack.Ingame_11:
                            playlist = "Ingame_11";
                            SetValuesForMaxIntensity(Intensity.Intensity4);
                            break;
                        case DynamicTrack.Ingame_12:
                            playlist = "Ingame_12";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                        case DynamicTrack.Ingame_13:
                            playlist = "Ingame_13";
                            SetValuesForMaxIntensity(Intensity.Intensity5);
                            break;
                    }
                    break;
            }

            if (newTrack == MusicTrack.Dynamic)
            {
                Debug.Log("Switching MUSIC to playlist: " + playlist + " intensity: " + currentIntensity.ToString());
            }
            else
            {
                Debug.Log("Switching MUSIC to playlist: " + playlist + " track: " + titleTrack);
            }

            // The playlist is only restarted when its name differs, so a matching playlist that is
            // already loaded is not restarted from the beginning.
            if(playlistController.CurrentPlaylist != null)
            {
                if(playlistController.CurrentPlaylist.playlistName != playlist)
                {
                    MasterAudio.StartPlaylist(playlist);
                }
            }
            else
            {
                MasterAudio.StartPlaylist(playlist);
            }

            if (newTrack == MusicTrack.Dynamic)
            {
                // Dynamic playlists are entered at the clip for the current intensity, and the
                // title playlist at its "Title" clip.
                MasterAudio.TriggerPlaylistClip(currentIntensity.ToString());
            }
            else
            {
                MasterAudio.TriggerPlaylistClip(titleTrack);
            }

            currentTrack = newTrack;
            currentDynamicTrack = newDynamicTrack;
            // Resets the track, intensity timers and counter, so a new track gets a full 180
            // seconds of play and its first intensity step comes after 20 seconds.
            musicPlayTimer = 0;
            intensityTimer = 0;
            intensityCounter = 0;
        }
        else
        {
            Debug.Log("Required MUSIC track already playing");
        }

        // Fades up on every successful call, including when the track did not change.
        playlistController.FadeToVolume(1, MUSIC_FADE_IN_TIME, null);
        musicState = MusicState.Playing;
    }

    //**************************************************

    DynamicTrack GetRandomDynamicTrack()
    {
        // Unity's int Range excludes its upper bound, so this returns 0 to 12, never MAX_TRACKS.
        int trackID = UnityEngine.Random.Range(0, (int)DynamicTrack.MAX_TRACKS);
        return (DynamicTrack)trackID;
    }

    //**************************************************

    DynamicTrack GetNextDynamicTrack(DynamicTrack current)
    {
        int trackID = (int)current;
        trackID++;

        // Wraps after the last track. For example, Ingame_13 (12) becomes 13, which becomes 0,
        // Ingame_01.
        if(trackID >= (int)DynamicTrack.MAX_TRACKS)
        {
            trackID = 0;
        }

        Debug.Log("Getting next dynamic track from " + current.ToString() + " which is " + ((DynamicTrack)trackID).ToString());

        return (DynamicTrack)trackID;
    }

    //**************************************************

    public void DynamicMusicEvent(MusicEvents musicEvent)
    {
        Debug.Log("MUSIC Dynamic event: " + musicEvent.ToString());

        switch (musicEvent)
        {
            case MusicEvents.Debug_lower:
                ModifyIntensity(-1);
                break;
            case MusicEvents.Debug_higher:
                ModifyIntensity(1);
                break;
            case MusicEvents.Timer_drop:
                ModifyIntensity(-1);
                break;
            case MusicEvents.Timer_increase:
                ModifyIntensity(1);
                break;
            case MusicEvents.Player_died:
                // Several deaths reported in one frame lower the counter only once.
                if(!receivedPlayerDiedThisFrame)
                {
                    ModifyIntensity(-1);
                    receivedPlayerDiedThisFrame = true;
                }
                break;
            case MusicEvents.Level_complete:
                // A level completion pushes the counter far above zero, so the next timed step
                // goes up unless the intensity is already at the track's maximum.
                ModifyIntensity(30);
                break;
            case MusicEvents.Pickup_collected:
                ModifyIntensity(2);
                break;
            case MusicEvents.Level_quit:
                // Resets the counter to the average for the starting intensity, rather than
                // changing it by a set amount.
                ResetIntensity();
                break;
            case MusicEvents.Player_on_goal:
                ModifyIntensity(1);
                break;
        }
    }

    //**************************************************

    private void SetValuesForMaxIntensity(Intensity maxIntensity, bool setCurrentIntensityImmediately = true)
    {
        currentMaxIntensity = maxIntensity;
        // Replaces the default min and max arrays with the ones for this maximum, so all later
        // bound and average lookups use the range chosen for the track.
        defaultIntensity = intensityRanges[(int)maxIntensity].starting;
        intensityMin = intensityRanges[(int)maxIntensity].min;
        intensityMax = intensityRanges[(int)maxIntensity].max;

        // The counter value that ResetIntensity restores. With the default arrays and Intensity2
        // it would be (5 + 20) * 0.5 = 12.
        defaultIntensityCounterValue = GetAverageForIntensity(defaultIntensity);

        if(setCurrentIntensityImmediately)
        {
            currentIntensity = defaultIntensity;
            intensityCounter = defaultIntensityCounterValue;
        }
        else
        {
            // Keeps the current intensity but pulls it down to the new maximum if it is higher,
            // then starts the counter at that intensity's average.
            currentIntensity = (Intensity)Mathf.Clamp((int)currentIntensity, 0, (int)currentMaxIntensity);
            intensityCounter = GetAverageForIntensity(currentIntensity);
        }
    }

    //**************************************************

    public void ResetIntensity()
    {
        // ModifyIntensity(0) leaves the counter at the default average set here.
        intensityCounter = defaultIntensityCounterValue;
        ModifyIntensity(0);
    }

    //**************************************************

    int GetMinBoundForIntensity(Intensity intensity)
    {
        return intensityMin[((int)intensity)];
    }

    //**************************************************

    int GetMaxBoundForIntensity(Intensity intensity)
    {
        return intensityMax[((int)intensity)];
    }

    //**************************************************

    int GetAverageForIntensity(Intensity intensity)
    {
        // Midpoint of the two bounds, truncated. For example, min 15 and max 30 give 22.5, which
        // becomes 22.
        return (int)((intensityMin[((int)intensity)] + intensityMax[((int)intensity)]) * 0.5f);
    }

    //**************************************************

    void ModifyIntensity(int amount)
    {
        // Only changes the counter. The clip changes later, at the next timed step in
        // CheckForIntensityChange.
        intensityCounter += amount;
    }

    //**************************************************

    void ForceMaxIntensity()
    {
        Debug.Log("MUSIC ForceMaxIntensity");
        // No effect during a track transition or on non-dynamic music, so completing a level then
        // only plays the goal sound.
        if (transitioning != TransitionState.None)
        {
            return;
        }

        if (currentTrack != MusicTrack.Dynamic)
        {
            return;
        }

        MasterAudio.TriggerPlaylistClip(currentMaxIntensity.ToString());
        currentIntensity = currentMaxIntensity;
        // Clears the counter and the timer, so the level starts at the top clip and the next step
        // comes after a full 20 seconds, going down unless new events raise the counter.
        intensityCounter = 0;   // force to max intensity and reset to min score bounds
        intensityTimer = 0;
    }

    //**************************************************

    void CheckForIntensityChange()
    {
        if (transitioning != TransitionState.None)
        {
            return;
        }

        if (currentTrack != MusicTrack.Dynamic)
        {
            return;
        }

        if (!(LevelManager.Instance))
        {
            return;
        }

        if (LevelManager.Instance.State != LevelManager.LevelState.Idle)
        {
            return;
        }

        // Both timers only advance during idle dynamic play with no transition running, so paused
        // or non-idle time doesn't count toward an intensity step or a track change.
        intensityTimer += Time.deltaTime;
        musicPlayTimer += Time.deltaTime;

        // Steps the intensity every 20 seconds, but not in the last 20 seconds before the track
        // time limit. For example, a step due at 165 seconds is skipped.
        if (intensityTimer >= INTENSITY_PLAY_TIME_LIMIT && musicPlayTimer <= (MUSIC_PLAY_TIME_LIMIT - INTENSITY_PLAY_TIME_LIMIT))
        {
            Intensity newIntensity = currentIntensity;

            // The ends of the range always move inward: 0 always goes up and the track maximum
            // always goes down. In between, the sign of the event counter picks the direction.
            // Example: at Intensity2 with a counter of 3, the music moves to Intensity3.
            if (newIntensity == Intensity.Intensity0)
            {
                newIntensity++;
                Debug.Log("MUSIC intensity on 0, moving up");
            }
            else if (newIntensity == currentMaxIntensity)
            {
                newIntensity--;
                Debug.Log("MUSIC intensity on max, moving down");
            }
            else if (intensityCounter <= 0)
            {
                newIntensity--;
            }
            else
            {
                newIntensity++;
            }

            Debug.Log("MUSIC Switching from intensity " + currentIntensity.ToString() + " to intensity " + newIntensity.ToString());
            MasterAudio.TriggerPlaylistClip(newIntensity.ToString());
            currentIntensity = newIntensity;
            // The counter and the timer restart, so each step is decided only by events since the
            // previous step.
            intensityCounter = 0;
            intensityTimer = 0;
        }
    }
}
