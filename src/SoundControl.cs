/*
 * Plays sound effects and looping background music from the Sounds resource folder, following the
 * player's mute settings. Init must run first to set Instance and start the bgm1 track. Each
 * effect gets its own AudioSource, which Update destroys once it stops playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundControl : MonoBehaviour
{
    public static SoundControl Instance;
    AudioSource BG;
    AudioSource needToDestroy;
    List<AudioSource> audioSources = new List<AudioSource>();
    public void Init()
    {
        Instance = this;
        PlaySoundBG("bgm1");
    }

    public void PlaySound(string s, float _pitch = 1)
    {
        // A value of 1 means sound is switched off.
        if (Player.main.SoundOpen == 1)
            return;
        ResourceManager.LoadRes(UtilTools.StringBuilder(ResourceDefine.Sounds, s), (args) =>
        {
            var clip = args[0] as AudioClip;
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSources.Add(audioSource);
            audioSource.clip = clip;
            audioSource.volume = 0.5f;
            audioSource.pitch = _pitch;
            audioSource.Play();
        });
    }


    public void PlaySoundBG(string s, float _pitch = 1)
    {
        // The old track is stopped before the music check, so calling this with music off still
        // silences any current track.
        if (BG != null)
        {
            StopBG();
        }
        if (Player.main.MusicOpen == 1)
            return;
        ResourceManager.LoadRes(UtilTools.StringBuilder(ResourceDefine.Sounds, s), (args) =>
        {
            var clip = args[0] as AudioClip;
            BG = gameObject.AddComponent<AudioSource>();
            BG.loop = true;
            BG.clip = clip;
            BG.pitch = _pitch;
            BG.Play();
        });
    }

    /// <summary>
    /// Does nothing when music is off or when no track has been created.
    /// </summary>
    public void SetBGPitch(float _pitch = 0)
    {
        if (Player.main.MusicOpen == 1)
            return;
        if (null == BG)
            return;
        BG.pitch = _pitch;
    }

    public void StopBG()
    {
        Destroy(BG);
    }
    void Update()
    {
        for (int i = 0; i < audioSources.Count; i++)
        {
            needToDestroy = audioSources[i];
            if (needToDestroy.isPlaying == false)
            {
                audioSources.Remove(needToDestroy);
                Destroy(needToDestroy);
            }
        }
    }
}
