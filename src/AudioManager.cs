/*
 * Holds the game's audio sources and keeps their volumes at the music and sound levels stored in
 * AppController. The background and menu sources follow the music level, while the button, hint
 * and penalty sources follow the sound level. Start applies these levels, then fades the
 * background music in from silence over two seconds. fadeIn and fadeOut run the same coroutine,
 * toward the music level or toward zero.
 */
using System.Collections;
using System.Collections.Generic;
using lannebex.domain;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    
    private float musicVolume = 0f;
    private float soundVolume = 0f;

    public AudioSource BackgroundSource;
    public AudioSource MenuSource;
    public AudioSource MenuButonSource;
    public AudioSource HintSource;
    public AudioSource PenaltySource;

    void Awake()
    {
        // Both music sources start muted before Start applies the stored levels.
        BackgroundSource.volume = 0f;
        MenuSource.volume = 0f;
    }

    private void Start()
    {
        UpdateVolumes();

        // The fade starts from 0 and overrides the background volume that UpdateVolumes has just
        // set.
        StartCoroutine(fade(BackgroundSource, 0f, musicVolume, 2f, 0f));        // background music fade in
    }

    void OnApplicationQuit()
    {
        NortevikUtils.NortevikDebugOut("***** AudioManager:OnApplicationQuit");
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Only refreshes the stored music level, which fadeIn uses as its target; no source volume is
    /// changed.
    /// </summary>
    public void LoadMaxVolume()
    {
        musicVolume = AppController.Instance.MusicVolume;
    }

    public void UpdateVolumes()
    {
        musicVolume = AppController.Instance.MusicVolume;
        soundVolume = AppController.Instance.SoundVolume;

        if (null != BackgroundSource) BackgroundSource.volume = musicVolume;
        if (null != MenuSource) MenuSource.volume = musicVolume;

        if (null != MenuButonSource) MenuButonSource.volume = soundVolume;
        if (null != HintSource) HintSource.volume = soundVolume;
        if (null != PenaltySource) PenaltySource.volume = soundVolume;
    }

    public void fadeIn(AudioSource source, float time, float delay = 0f)
    {
        StartCoroutine(fade(source, source.volume, musicVolume, time, delay));
    }

    public void fadeOut(AudioSource source, float time, float delay = 0f)
    {
        StartCoroutine(fade(source, source.volume, 0f, time, delay));
    }

    /// <summary>
    /// Each frame moves the volume by the fraction elapsed/time of the remaining gap, starting from
    /// the current value rather than fromVolume, so the change is quick at first. For example, with
    /// time 2 and 0.5 s elapsed, a frame covers a quarter of the gap still left. A zero time skips
    /// the loop, and a stopped source is started before fading.
    /// </summary>
    private IEnumerator fade(AudioSource source, float fromVolume, float toVolume, float time, float delay = 0f)
    {
        if (delay != 0)
            yield return new WaitForSeconds(delay);

        float elapsedTime = 0f;
        source.volume = fromVolume;
        if (!source.isPlaying)
            source.Play();

        while (elapsedTime < time)
        {
            var newVolume = Mathf.Lerp(source.volume, toVolume, elapsedTime / time);
            source.volume = newVolume;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    public void PlayMenuButton()
    {
        if (null != MenuButonSource) MenuButonSource.Play();
    }

    public void PlayHint()
    {
        if (null != HintSource) HintSource.Play();
    }

    public void PlayPenalty()
    {
        if (null != PenaltySource) PenaltySource.Play();
    }

}
