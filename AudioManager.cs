/*
 * Plays named audio clips through one persistent AudioManager that other code reaches by static
 * methods. Awake copies the inspector arrays into name-keyed tables of clips and per-clip volumes.
 * It also splits audioSources into rotating one-shot effect slots and two music sources that trade
 * places on each crossfade. Looping effects get extra AudioSource components from a pool keyed by
 * clip name, and volume fades are tweened with HOTween. Mute flags for music and effects are
 * loaded from PlayerPrefs and saved back to it. Every static method dereferences instance, so
 * Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class AudioManager : MonoBehaviour {
    
    // Configurable components
    public NameToClip[] audioMap;
    /// <summary>
    /// Per-clip volume, keyed by the same names as audioMap; a clip with no entry plays at volume
    /// 1.
    /// </summary>
    public NameToVolume[] mixer;
    /// <summary>
    /// The last two entries carry music and all earlier ones are one-shot effect slots; with only
    /// two entries the modulo in RealPlaySfx divides by zero.
    /// </summary>
    public AudioSource[] audioSources;
    
    /// <summary>
    /// Global switch checked together with muteMusic or muteSfx before music and one-shot effects
    /// play; it is not stored in PlayerPrefs.
    /// </summary>
    public bool mute;
    /// <summary>
    /// Seconds that CrossFade uses when no explicit fade length is passed, as for music changes.
    /// </summary>
    public float crossFadeTime;
  
    // Not configurable components
    private int selectedSfxSource;
    /// <summary>
    /// Index of the source holding the current track; it swaps with fadeMusicSource on each music
    /// crossfade.
    /// </summary>
    private int selectedMusicSource;
    private int fadeMusicSource;
    /// <summary>
    /// Number of effect slots, Length-2; selectedSfxSource wraps modulo this.
    /// </summary>
    private int sfxSourcesLength;
    
    private bool muteSfx;
    private bool muteMusic;
    
    // Inspector-editable entries
    [System.Serializable]
    public class NameToClip {
        public string name;
        public AudioClip clip;
    }
    
    [System.Serializable]
    public class NameToVolume {
        public string name;
        public float volume;
    }

    // Holders of the data
    Dictionary<string, AudioClip> rAudioMap;
    Dictionary<string, float> rMixer;
    Dictionary<string, AudioSource> loopAudioSources;
    Queue<AudioSource> idleSources;
    
    // Self-awareness
    static AudioManager instance; 
    
	void Awake() {
        // A second AudioManager leaves instance on the first one and initialises nothing of its
        // own.
        if(instance != null)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);

        rAudioMap = new Dictionary<string, AudioClip>();
        foreach(NameToClip ntc in audioMap) {
            // Dictionary.Add throws on a repeated key, so every audioMap name, and every mixer
            // name below, must be unique.
            rAudioMap.Add(ntc.name, ntc.clip);
        }

        rMixer = new Dictionary<string, float>();
        foreach(NameToVolume ntv in mixer) {
            rMixer.Add(ntv.name, ntv.volume);
        }

        // Example with six sources: music starts on index 5, index 4 is its crossfade partner, and
        // effects cycle through 0 to 3.
        selectedMusicSource = audioSources.Length -1;
        fadeMusicSource = audioSources.Length -2;
        
        sfxSourcesLength = audioSources.Length -2;
        
        loopAudioSources = new Dictionary<string, AudioSource>();
        idleSources = new Queue<AudioSource>();
        
        // Create two initial loop sources
        AudioSource initLoopSource = gameObject.AddComponent<AudioSource>();
        // The first two concurrent loops reuse these pooled sources without adding components.
        initLoopSource.priority = 100;
        idleSources.Enqueue(initLoopSource);
        initLoopSource = gameObject.AddComponent<AudioSource>();
        initLoopSource.priority = 100;
        idleSources.Enqueue(initLoopSource);

        // Stored values can only raise the mute flags; a stored 0 leaves the default false.
        ReadPrefs();
	}

    static public bool IsMutedMusic() {
        return instance.muteMusic;
    }
    
    static public bool IsMutedSfx() {
        return instance.muteSfx;
    }

    static public void ToggleMusicMute() {
        instance.muteMusic = !instance.muteMusic;
        // Muting stops the music source, and unmuting restarts mainTheme from the beginning rather
        // than resuming the earlier track.
        if(instance.muteMusic)
            PauseMusic();
        else
            ContinueMusic();
        instance.SavePrefs();
    }

    static public void ToggleSFXMute() {
        instance.muteSfx = !instance.muteSfx;
        instance.SavePrefs();
    }

    static public void PlaySfx(AudioSource source) {
        // Only muteSfx is checked here, not the global mute.
        if(instance.muteSfx == false) {
            source.Play();
        }
    }

    // Use integer to crossfade ...
    static public int PlaySfx(string clip, bool force=false, int fadeFrom=-1) {
        // The returned slot index can be passed back later as fadeFrom to fade that slot out while
        // the next slot fades in.
        return instance.RealPlaySfx(clip, force, fadeFrom);
    }

    // FX loops are not played while sound effects are muted
    static public void PlaySfxLoop(string clip, float fade=0f) {
        if(instance.muteSfx)
            return;
        instance.RealPlaySfxLoop(clip, fade);
    }
    
    static public void StopSfxLoop(string clip, float fade=0f) {
        instance.RealStopSfxLoop(clip, fade);
    }

    static public void PlayMusic(string clip, bool crossFade=false) {
        instance.RealPlayMusic(clip, crossFade);
    }

    static public void PauseMusic() {
        instance.RealPauseMusic();
    }

    static public void ContinueMusic() {
        // Starts mainTheme without crossfade, forcing it over whatever the music source holds.
        PlayMusic("mainTheme", false);
    }
    
    static public void HandleRaceEvent(RaceEvent e) {
        switch (e) {
           case RaceEvent.BreakingHit: PlaySfx("thump"); break;

           // Don't play anything, but avoid log messages
           case RaceEvent.TurboOn: break;

           default: 
               Debug.Log("Race event " + e + " not handled."); 
               break;
       }
    }

    // Private side
    private void ReadPrefs() {
        // Mute
        if(PlayerPrefs.GetInt("MusicMuted", 0) > 0)
            instance.muteMusic = true;
        if(PlayerPrefs.GetInt("SfxMuted", 0) > 0)
            instance.muteSfx = true;
    }
    
    private void SavePrefs() {
        // Mute
        if(instance.muteMusic)
            PlayerPrefs.SetInt("MusicMuted", 1);
        else 
            PlayerPrefs.SetInt("MusicMuted", 0);
        
        if(instance.muteSfx)
            PlayerPrefs.SetInt("SfxMuted", 1);
        else 
            PlayerPrefs.SetInt("SfxMuted", 0);
        
        // Flushes both 1/0 flags so they survive a restart.
        PlayerPrefs.Save();
    }
    
    private int RealPlaySfx(string clip, bool force=false, int fadeFrom=-1) {
        // While muted the slot index does not advance, so the same index is returned again.
        if(mute || muteSfx) // Return here to reduce CPU activity
          return selectedSfxSource;
          
        if(fadeFrom != -1) {
            // Fades the given slot to silence and the current slot up over 0.5 seconds, without
            // looping and without touching the music indices.
            CrossFade(fadeFrom, selectedSfxSource, clip, false, false, 0.5f);
        } else if( SetClip(selectedSfxSource, clip, force) ) {
            PlaySource(selectedSfxSource);
        }

        int r = selectedSfxSource;
        // With four effect slots the sequence runs 0, 1, 2, 3, 0.
        selectedSfxSource = (selectedSfxSource + 1) % sfxSourcesLength;

        return r;
    }
    
    private void RealPlayMusic(string clip, bool crossFade) {
    
       if(crossFade == true) {
          if(mute || muteMusic)
              return;
          CrossFade(selectedMusicSource, fadeMusicSource, clip);
       } else {
          if(mute || muteMusic)
              return;
          // Forced and looping, so the new track replaces the current one at once.
          if(SetClip(selectedMusicSource, clip, true, true)) {
             PlaySource(selectedMusicSource);
          }
       }
    }

    private void RealPlaySfxLoop(string clip, float fade) {
        if(rAudioMap.ContainsKey(clip)) {

            AudioClip c = rAudioMap[clip];
            
            // The same clip name reuses its existing source, so a repeat call restarts that loop
            // instead of adding a second copy.
            AudioSource playSource = GetAudioSource(clip);
            playSource.volume = 0f;
            
            float normalVol = 1f;
            if(rMixer.ContainsKey(clip))
                normalVol = rMixer[clip];

            if(fade > 0f) {
                HOTween.To(playSource, fade, "volume", normalVol);
            } else {
                playSource.volume = normalVol;
            }
            
            playSource.clip = c;
            playSource.loop = true;
            playSource.Play();
        } else {
            Debug.Log("Trying to loop nonexistent audio clip!");
        }
    }
    
    private void RealStopSfxLoop(string clip, float fade) {
        if(loopAudioSources.ContainsKey(clip)) {
            AudioSource s = loopAudioSources[clip];
            
            if(fade > 0f) {
                // After the fade, HOTween calls FinalizeSource with the clip name in parms, which
                // stops the source and returns it to the pool.
                HOTween.To(s, fade, new TweenParms().Prop("volume", 0f)
                      .OnComplete(FinalizeSource, new object[] {clip}));
            } else {
                StopSource(clip);
            }
        } else {
            Debug.Log("Trying to stop nonexistent audio source!");
        }
    }
    private void StopSource(string clip) {
        if(loopAudioSources.ContainsKey(clip)) {
            AudioSource s = loopAudioSources[clip];
            s.Stop();
            loopAudioSources.Remove(clip);
            idleSources.Enqueue(s);
        } else {
            Debug.Log("Trying to finalize nonexistent audio source!");
        }
    }
    
    private void FinalizeSource(TweenEvent e) {
        if(e.parms != null) {
            StopSource( (string) ((object[] )e.parms)[0]);
        } else {
            Debug.Log("Trying to stop unknown audio source!");
        }
    }
    
    private AudioSource GetAudioSource(string clip) {

        if(loopAudioSources.ContainsKey(clip)) {
            // Reuse loop source from previous endless loop
            return loopAudioSources[clip];
        } else {            
            // A source added here is kept for good, since StopSource later puts it into
            // idleSources.
            if(idleSources.Count == 0) {
                AudioSource newSource = gameObject.AddComponent<AudioSource>();
                newSource.priority = 100;
                loopAudioSources.Add(clip, newSource);
                if(idleSources.Count + loopAudioSources.Values.Count > 5) {
                    Debug.Log("Over five dynamic audio sources!");
                }
                return newSource;
            } else {
                AudioSource newSource = idleSources.Dequeue();
                loopAudioSources.Add(clip, newSource);
                return newSource;
            }
        }
    }

    private void CrossFade(int from, int to, string clipName, bool loop = true, bool music = true, float cfade = -1f) {
        if(rAudioMap.ContainsKey(clipName)) {
            AudioClip c = rAudioMap[clipName];
            // This stop is here to prevent problems if we crossfade multiple times too rapidly
            audioSources[to].volume = 0f;
            audioSources[to].Stop();

            float normalVol = 1f;
            if(rMixer.ContainsKey(clipName))
                normalVol = rMixer[clipName];
            
            // A negative cfade, the default, selects crossFadeTime.
            float crossTime = cfade < 0 ? crossFadeTime : cfade;  
            HOTween.To(audioSources[to], crossTime, "volume", normalVol);
            // When both indices match, only the fade-in runs, because the same source is
            // restarted.
            if(to != from) {
                HOTween.To(audioSources[from], crossTime, "volume", 0f);
            }
            
            audioSources[to].clip = c;
            audioSources[to].loop = loop;
            audioSources[to].Play();
            if(music) {
                // The source faded in becomes current and the old one becomes the next fade
                // target.
                selectedMusicSource = to;
                fadeMusicSource = from;
            }
        } else {
            Debug.Log("Trying to crossfade nonexistent audio clip!");
        }
    }

    private bool SetClip(int source, string clipName, bool force, bool loop=false) {
        if(rAudioMap.ContainsKey(clipName)) {

            if(audioSources[source].isPlaying) {
                if(force) {
                    audioSources[source].Stop();
                } else {
                    return false;
                }
            }

            
            AudioClip c = rAudioMap[clipName];
            // Resetting to 1 before the optional mixer override keeps a previous clip's volume
            // from carrying over.
            audioSources[source].volume = 1f;            
            audioSources[source].loop = loop;
            if(rMixer.ContainsKey(clipName))
                audioSources[source].volume = rMixer[clipName];
            audioSources[source].clip = c;
            return true;

        }  else {
            Debug.Log("Trying to play nonexistent audio clip!");
            return false;
        }
    }
    
    private void PlaySource(int source) {
        audioSources[source].Play();
    }     

    private void RealPauseMusic() {
        audioSources[selectedMusicSource].Stop();
    }
    
    private void RealContinueMusic() {
        audioSources[selectedMusicSource].Play();
    }
}
