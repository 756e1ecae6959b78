// Stand-in for the ClockStone Audio Toolkit: SingletonMonoBehaviour, AudioController, AudioCategory, AudioItem, AudioSubItem, AudioObject (nothing is heard; what plays and for how long is kept, and the categories' volumes).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Gives the live instance of T in the scene.</summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T sInstance;

    static SingletonMonoBehaviour() { PlayerLoop.ResetActions.Add(() => sInstance = null); }

    public static T Instance
    {
        get
        {
            if (sInstance != null) return sInstance;
            foreach (GameObject go in PlayerLoop.AllObjects)
            {
                T c = go.GetComponent<T>();
                if (c != null) return sInstance = c;
            }
            return null;
        }
    }
}

[Serializable]
public class AudioSubItem
{
    public AudioClip Clip;
}

[Serializable]
public class AudioItem
{
    public string Name;
    public AudioSubItem[] subItems;
}

[Serializable]
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioItem[] AudioItems;
}

/// <summary>
/// Plays audio items by id. The scene (here the host) fills AudioCategories, each with its items.
/// Music plays one at a time, looped; sounds play once for their clip's length.
/// </summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    /// <summary>Every AudioObject now playing (sounds and music), oldest first.</summary>
    public static readonly List<AudioObject> Playing = new List<AudioObject>();
    /// <summary>Every id started since the last reset, in order (the host may clear it).</summary>
    public static readonly List<string> History = new List<string>();

    static AudioObject sMusic;
    [SerializeField] bool mMusicEnabled = true;

    static AudioController() { PlayerLoop.ResetActions.Add(() => { Playing.Clear(); History.Clear(); sMusic = null; }); }

    /// <summary>Off stops the music now playing and makes PlayMusic return null; on lets PlayMusic play again.</summary>
    public bool musicEnabled
    {
        get { return mMusicEnabled; }
        set
        {
            mMusicEnabled = value;
            if (!value && sMusic != null) { sMusic.Stop(); sMusic = null; }
        }
    }

    public static IEnumerable<string> PlayingIds { get { foreach (AudioObject o in Playing) yield return o.audioID; } }

    public static bool IsMusicEnabled() { AudioController c = Instance; return c != null && c.musicEnabled; }

    public static AudioCategory GetCategory(string name)
    {
        AudioController c = Instance;
        if (c == null || c.AudioCategories == null) return null;
        foreach (AudioCategory cat in c.AudioCategories)
            if (cat != null && cat.Name == name) return cat;
        return null;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioCategory cat = GetCategory(name);
        if (cat != null) cat.Volume = volume;
        else Warn("no audio category " + name);
    }

    public static AudioItem GetAudioItem(string id)
    {
        AudioController c = Instance;
        if (c == null || c.AudioCategories == null) return null;
        foreach (AudioCategory cat in c.AudioCategories)
            if (cat != null && cat.AudioItems != null)
                foreach (AudioItem item in cat.AudioItems)
                    if (item != null && item.Name == id) return item;
        return null;
    }

    public static bool IsPlaying(string id)
    {
        foreach (AudioObject o in Playing) if (o.audioID == id) return true;
        return false;
    }

    /// <summary>The music now playing, or null.</summary>
    public static AudioObject GetCurrentMusic() { return sMusic != null ? sMusic : null; }

    public static AudioObject Play(string id, Transform parent) { return Play(id, parent, 1f, 0f, 0f); }

    /// <summary>Plays id under parent, starting after delay seconds, startTime into the clip (the volume is not kept).</summary>
    public static AudioObject Play(string id, Transform parent, float volume, float delay = 0f, float startTime = 0f)
    {
        return StartItem(id, parent, volume, delay, startTime, false);
    }

    /// <summary>Stops the current music and plays id as music, looped; null while music is off.</summary>
    public static AudioObject PlayMusic(string id)
    {
        AudioController c = Instance;
        if (c == null || !c.musicEnabled) return null;
        if (sMusic != null) { sMusic.Stop(); sMusic = null; }
        sMusic = StartItem(id, c.transform, 1f, 0f, 0f, true);
        return sMusic;
    }

    static AudioObject StartItem(string id, Transform parent, float volume, float delay, float startTime, bool music)
    {
        AudioItem item = GetAudioItem(id);
        if (item == null) { Warn("audio item " + id + " not found"); return null; }
        AudioClip clip = item.subItems != null && item.subItems.Length > 0 && item.subItems[0] != null ? item.subItems[0].Clip : null;
        GameObject go = new GameObject("AudioObject " + id);
        if (parent == null && Instance != null) parent = Instance.transform;
        if (parent != null) { go.transform.parent = parent; go.transform.localPosition = Vector3.zero; }
        AudioObject o = go.AddComponent<AudioObject>();
        o.audioID = id;
        o.clipLength = clip != null ? clip.length : 0f;
        o.delay = delay;
        o.isMusic = music;
        o.audioTime = startTime;
        Playing.Add(o);
        History.Add(id);
        return o;
    }

    static void Warn(string msg) { Console.Error.WriteLine("AudioController: " + msg); }
}

/// <summary>One playing item: time runs (in real time) from the start; a sound stops at its clip's end, music loops.</summary>
public class AudioObject : MonoBehaviour
{
    public string audioID;
    public float clipLength;
    public float delay;
    public bool isMusic;
    float mTime;
    float mLast = -1f;
    bool mPaused;

    /// <summary>Seconds into the clip.</summary>
    public float audioTime
    {
        get { return mTime; }
        set { mTime = clipLength > 0f ? Mathf.Clamp(value, 0f, clipLength) : Mathf.Max(0f, value); if (isMusic && clipLength > 0f) mTime %= clipLength; }
    }

    public bool IsPlaying() { return AudioController.Playing.Contains(this); }

    public void Stop()
    {
        AudioController.Playing.Remove(this);
        if (this != null) Destroy(gameObject);
    }

    /// <summary>Nothing is heard here, so a fade-out ends at once.</summary>
    public void Stop(float fadeOutLength) { Stop(); }

    /// <summary>A paused item keeps its place in the clip until Unpause.</summary>
    public void Pause() { mPaused = true; }
    public void Unpause() { mPaused = false; }

    internal override void EngineUpdate()
    {
        float now = Time.realtimeSinceStartup;
        float dt = mLast < 0f || mPaused ? 0f : Mathf.Max(0f, now - mLast);
        mLast = now;
        if (delay > 0f) { delay -= dt; if (delay >= 0f) return; dt = -delay; delay = 0f; }
        mTime += dt;
        if (mTime < clipLength) return;
        if (isMusic && clipLength > 0f) mTime %= clipLength;
        else { mTime = clipLength; Stop(); }
    }

    void OnDestroy() { AudioController.Playing.Remove(this); }
}
