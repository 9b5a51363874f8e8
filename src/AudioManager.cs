/*
 * Sets up three AudioSources in Awake: a looping one for background music, a one-shot one for
 * effects and a looping one for effects. It restores the music and vibrate toggles from
 * PlayerPrefs and loads clips from Resources by enum name, caching each one. Toggling music
 * persists the choice and sets every source's volume through MusicCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    private static AudioManager _instance;

    /// <summary>
    /// Null until Awake runs; a later Awake replaces it.
    /// </summary>
    public static AudioManager Instance
    {
        get { return AudioManager._instance; }
    }

    private AudioSource _bGMusic;
    private AudioSource _effectMusic;
    private AudioSource _loopEffectMusic;
    private bool _vibrateStatus;
    private bool _musicStatus;

    private Dictionary<AudioName, AudioClip> _audioClipDict = new Dictionary<AudioName, AudioClip>();

    public bool VibrateStatus
    {
        get { return _vibrateStatus; }
        set
        {
            _vibrateStatus = value;
            // Saved as 1 or 0 so it can be read back in Awake.
            PlayerPrefs.SetInt("vibrateStatus", _vibrateStatus ? 1 : 0);
        }
    }

    public bool MusicStatus
    {
        get { return _musicStatus; }
        set
        {
            _musicStatus = value;
            PlayerPrefs.SetInt("musicStatus", _musicStatus ? 1 : 0);
            // Off sets all three sources to volume 0; on sets all three to volume 1.
            MusicCtrl(!_musicStatus);
        }
    }
    
    public float BgVolume
    {
        get { return _bGMusic.volume; }
        set { _bGMusic.volume = value; }
    }

    public float EffectVolmue
    {
        get { return _effectMusic.volume; }
        set { _effectMusic.volume = value; }
    }
    

    void Awake()
    {
        AudioManager._instance = this;
        _bGMusic = gameObject.AddComponent<AudioSource>();
        _bGMusic.loop = true;
        _bGMusic.playOnAwake = false;
        _effectMusic = gameObject.AddComponent<AudioSource>();
        _effectMusic.loop = false;
        _effectMusic.playOnAwake = false;
        _loopEffectMusic = gameObject.AddComponent<AudioSource>();
        _loopEffectMusic.loop = true;
        _loopEffectMusic.playOnAwake = false;
         

        // Defaults to 1, so music is on at first launch; assigning through the property also sets
        // the volumes.
        if (PlayerPrefs.GetInt("musicStatus", 1) > 0)
        {
            MusicStatus =  true;
        }
        else
        {
            MusicStatus = false;
        }

        // Defaults to -1, so vibration is off until the player turns it on.
        if (PlayerPrefs.GetInt("vibrateStatus", -1) > 0)
        {
            VibrateStatus = true;
        }
        else
        {
            VibrateStatus = false;
        }
    }

    public void PlayBgm(AudioName bgName, bool restart = false)
    {
        string currentName = "";
        if (_bGMusic && _bGMusic.clip)
        {
            currentName = _bGMusic.clip.name;
        }

        AudioClip clip = GetAudioClip(bgName);

        if (clip != null)
        {
            // When the same clip is requested without restart, it keeps playing without
            // interruption.
            if (clip.name == currentName && !restart)
                return;

            _bGMusic.clip = clip;
            _bGMusic.Play();
            // Every newly started track plays at volume 0.5, or stays muted while music is off.
            _bGMusic.volume = _musicStatus ? 0.5f : 0f;
        }
        else
        {
            Debug.Log("没有找到音频片段" + bgName);
        }
    }

    public void PlayEffect(AudioName effectName, float volume = 1f)
    {
        AudioClip clip = GetAudioClip(effectName);

        if (clip == null)
        {
            Debug.Log("没有找到音效片段"+effectName);
            return;
        }
        // PlayOneShot scales the source volume, so effects are silent while MusicCtrl holds that
        // source at 0.
        _effectMusic.PlayOneShot(clip, volume);
    }

    public void PlayLoopEffect(AudioName effectName, float volume = 1f)
    {
        AudioClip clip = GetAudioClip(effectName);

        if (clip == null)
        {
            Debug.Log("没有找到音效片段"+effectName);
            return;
        }
        _loopEffectMusic.clip = clip;
        // Uses the requested volume only while music is on.
        _loopEffectMusic.volume = _musicStatus ? volume : 0f;
        _loopEffectMusic.Play();
    }

    public AudioClip GetAudioClip(AudioName name)
    {
        
        // Loads each name once; a failed load caches null, so later calls return null without
        // loading again.
        if (!_audioClipDict.ContainsKey(name))
        {
            AudioClip clip = Resources.Load<AudioClip>("Audio/UIAudio/" + name.ToString());
            _audioClipDict[name] = clip;
            return clip;
        }
        else
        {
            return _audioClipDict[name];
        }
    }

    public IEnumerator LoadBgmAsync()
    {
        var resourceRequest = Resources.LoadAsync<AudioClip>("Audio/UIAudio/" + AudioName.bgm.ToString());
        yield return resourceRequest;
        // Fills the cache so later PlayBgm calls for bgm skip the synchronous load.
        _audioClipDict[AudioName.bgm] = resourceRequest.asset as AudioClip;
    }

    public void StopBgm()
    {
        if (_bGMusic != null)
        {
            _bGMusic.Stop();
        }
    }

    public void StopLoopEffect()
    {
        if (_loopEffectMusic != null)
        {
            _loopEffectMusic.Stop();
            // Clip cleared so a stopped loop keeps no reference to the old clip.
            _loopEffectMusic.clip = null;
        }
    }

    public void MusicCtrl(bool off)
    {
        if (off)
        {
            _bGMusic.volume = 0f;
            _effectMusic.volume = 0f;
            _loopEffectMusic.volume = 0f;
        }
        else {
            // Background music goes to 1, not the 0.5 that PlayBgm uses, until the next track
            // starts.
            _bGMusic.volume = 1f;
            _effectMusic.volume = 1f;
            _loopEffectMusic.volume = 1f; 
        }
    }
}
