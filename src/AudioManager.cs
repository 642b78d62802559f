/*
 * Plays sound clips through a lazily created singleton. It loads each clip by name from Resources
 * and spawns a temporary GameObject with an AudioSource for each sound. Name-based overloads
 * resolve the clip and an emitter, which is Main's transform by default, and pass them to the
 * five-argument Play. That Play builds a 2D source parented to the emitter, while the Vector3
 * overloads build a positioned 3D source instead. Turning isPlayAudio off makes the start music
 * and the Transform-based Play return null without playing.
 */
using UnityEngine;

//音频播放单例类
public class AudioManager
{
    private static AudioManager _instance;

    //播放游戏开始的背景音乐
    private AudioSource _startSource;
    public static AudioManager instance
    {
        get
        {
            // The instance is created on first access. The setter can replace or clear it, and a
            // null value makes the next read create a fresh one.
            if (_instance == null)
            {
                _instance = new AudioManager();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// This field is only written through isPlayAudio and is read by PlayStartSound and the
    /// five-argument Play.
    /// </summary>
    bool _isPlayAudio = true;

    public bool isPlayAudio { set { _isPlayAudio = value; } }



    private AudioClip GetAudioClipByClipName(string name)
    {
        // Resources.Load returns null when nothing exists at this path, so the cast also yields
        // null.
        string url = "sounds/8bit/" + name;
        return Resources.Load(url) as AudioClip;
    }

    private AudioClip GetPlayerAudioClipByClipName(string name)
    {
        // Character voice clips are loaded from a separate folder from the general sound effects.
        string url = "sounds/role/" + name;
        return Resources.Load(url) as AudioClip;
    }

    public AudioSource PlayPlayerSound(string clipName, Transform emitter = null)
    {
        AudioClip _clip = GetPlayerAudioClipByClipName(clipName);
        // Without an emitter, the sound is attached to Main's transform.
        if (emitter == null)
        {
            emitter = Main.instance.transform;
        }
        return Play(_clip, emitter, 1.0f, 1.0f);
    }

    public AudioSource Play(string clipName, Transform emitter) {
        AudioClip _clip = GetAudioClipByClipName(clipName);
        return Play(_clip, emitter, 1.0f, 1.0f);
    }

    public AudioSource PlayStartSound()
    {
        if (!_isPlayAudio)
        {
            return null;
        }
        string clipName = "bgm3";
        AudioClip _clip = GetAudioClipByClipName(clipName);

        Transform m_Emitter = Main.instance.transform;
        GameObject GO = new GameObject("Audio: " + _clip.name);
        GO.transform.position = m_Emitter.position;
        GO.transform.parent = m_Emitter;

        _startSource = GO.AddComponent<AudioSource>();
        // Fading is scheduled at 2.5 clip lengths and the object is destroyed at 3. With looping
        // on, a 40 s clip plays for about 100 s at full volume, then fades, and is removed at 120
        // s.
        Main.instance.TickInv(FadeOut, _clip.length * 2.5f);
        Object.Destroy(GO, _clip.length * 3);
        _startSource.spatialBlend = 0;
        _startSource.volume = 1f;
        _startSource.clip = _clip;
        _startSource.loop = true;
        _startSource.Play();
        return _startSource;
    }

    private void FadeOut()
    {
        // Each call lowers the volume by 0.01, so 100 calls take it from 1 to 0. Reaching zero
        // cancels every pending Invoke on Main, not just this one.
        _startSource.volume -= 0.01f;
        if (_startSource.volume <= 0)
            Main.instance.CancelInvoke();
    }

    public AudioSource Play(string clipName, float volume = 1.0f)
    {
        AudioClip _clip = GetAudioClipByClipName(clipName);
        Transform _emitter = Main.instance.transform;
        return Play(_clip, _emitter, volume, 1.0f);
    }

    //播放音效 传入物体 和 音效资源名称
    public AudioSource Play(AudioClip clip, Transform emitter)
    {
        return Play(clip, emitter, 1f, 1f);
    }
    //重载方法 可以传入音量大小
    public AudioSource Play(AudioClip clip, Transform emitter, float volume)
    {
        return Play(clip, emitter, volume, 1.0f);
    }

    /// <summary>
    /// A supplied createdAudio is reused as is: it keeps its own pitch and spatial blend and is not
    /// destroyed here. A new source is fully 2D, follows the emitter as a child and is destroyed
    /// after clip.length seconds.
    /// </summary>
    public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch, AudioSource createdAudio = null)
    {
        if (!_isPlayAudio)
        {
            return null;
        }
        AudioSource source = null;
        if (createdAudio != null)
        {
            source = createdAudio;
        }
        else {
            GameObject GO = new GameObject("Audio: " + clip.name);
            GO.transform.position = emitter.position;
            GO.transform.parent = emitter;
            source = GO.AddComponent<AudioSource>();
            // At pitch 1, this delay matches the clip's playing time.
            Object.Destroy(GO, clip.length);
            source.pitch = pitch;
            source.spatialBlend = 0;
        }
        // Volume and clip are set in both branches, so a reused source is repointed to the new
        // clip.
        source.volume = volume;
        source.clip = clip;
        
        source.Play();

        return source;
    }
    //重载方法
    public AudioSource Play(AudioClip clip, Vector3 point)
    {
        return Play(clip, point, 1, 1);
    }
    //重载方法
    public AudioSource Play(AudioClip clip, Vector3 point, float volume)
    {
        return Play(clip, point, volume, 1);
    }

    public AudioSource PlayBackgroundEffect(string clipName)
    {
        AudioClip _clip = GetAudioClipByClipName(clipName);
        Transform _emitter = Main.instance.transform;
        // Plays through Main's persistent backgroundMusicEffect source at half volume. The two
        // overloads below only enable or disable that source.
        return Play(_clip, _emitter, 0.5f, 1.0f, Main.instance.backgroundMusicEffect);
    }

    public void PlayBackgroundEffect()
    {
        Main.instance.backgroundMusicEffect.enabled = true;
    }

    public void StopBackgroundEffect()
    {
        Main.instance.backgroundMusicEffect.enabled = false;
    }

    //播放3D方法 能让不同方向的音效有明显的音效大小不同之分
    public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch)
    {
        GameObject GO = new GameObject("Audio: " + clip.name);
        GO.transform.position = point;
        AudioSource source = GO.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        // The source is fully 3D and unparented, so its loudness depends on the listener's
        // distance from point.
        source.spatialBlend = 1;
        source.Play();
        Object.Destroy(GO, clip.length);
        return source;
    }
}
