/*
 * Plays named sound effects on one AudioSource and cross-fades music between two others, with
 * levels held as mixer parameters in dB and saved to PlayerPrefs. Start needs at least three
 * AudioSources on this GameObject: the first for effects, the second and third for music.
 * StartStreamingMusic loads the new clip on the idle music source and runs CrossFadeCoroutine,
 * which shifts volume from the audible source to the other and then swaps m_MusicChannel. Clips
 * are looked up by short name through m_SfxData, which Start initializes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/**
 * Event named file sound player..
 * 
 * Adding new sound events:
 *  - Add the sound file to the project (ideally into the Resources folder)
 *  - Add the sound into SFXScriptableObject.SfxData, specifying channel and short name.
 *  - Add a play call to this system where desired
 * 
 */
public class SCAudioMgr : MonoBehaviour
{
    public static SCAudioMgr Inst;

    public AudioMixer mainMixer;
    public SFXScriptableObject m_SfxData;
    public AudioClip defaultClick;

    AudioSource m_SFXSource;
    AudioSource[] m_MusicSource = new AudioSource[2];
    /// <summary>
    /// The index of the audible music source. It starts at 1, so the first track goes into source
    /// 0.
    /// </summary>
    int m_MusicChannel = 1;
    /// <summary>
    /// Not null while a fade is running; StartStreamingMusic reads this to decide whether to return
    /// early or stop the running fade.
    /// </summary>
    IEnumerator m_MusicTransition;


    public void Start()
    {

        var sources = GetComponents<AudioSource>();
        m_SFXSource    = sources[0];
        m_SFXSource.loop = false;

        m_MusicSource[0]  = sources[1];
        m_MusicSource[1]  = sources[2];

        Inst = this;
        m_SfxData.Init();

        InitVolume();
    }

    public void InitVolume()
    {
        // Without saved values, music starts at -21 dB and effects at -12 dB.
        float savedMusicVol = PlayerPrefs.GetFloat("musicVol", -21);
        float savedSfxVol = PlayerPrefs.GetFloat("sfxVol", -12);
        SetMusicLevel(savedMusicVol);
        SetSfxLevel(savedSfxVol);
    }

    public void StartStreamingMusic(string filename = "")
    {
        try
        {
            var clip = m_SfxData.GetSoundByName(filename);
            // The same clip with no fade running returns at once, so entering a room with the same
            // track does not restart it.
            if (m_MusicSource[m_MusicChannel].clip == clip && m_MusicTransition == null)
            {
                return;
            }

            if (clip)
            {
                if (m_MusicTransition != null)
                {
                    // m_MusicChannel switches only when a fade finishes. An interrupted fade
                    // therefore leaves it as it was, the new clip replaces the one that was fading
                    // in, and the new fade starts with the old source back at full level.
                    StopCoroutine(m_MusicTransition);
                }

                // For example, with channel 1 audible, the clip goes into source 0 and source 1
                // fades out.
                int inChannel = (m_MusicChannel + 1) % 2;   // play to this
                int outChannel = m_MusicChannel;            // stop this
                m_MusicSource[inChannel].clip = clip;
                m_MusicSource[inChannel].Play();

                // The loop runs 21 steps of 0.1 s each, about 2.1 s, on real time, so a paused
                // timeScale does not stall it.
                m_MusicTransition = CrossFadeCoroutine(20);
                StartCoroutine(m_MusicTransition);
            }
            else
            {
                // default loud silence
                m_MusicSource[0].Stop();
                // A missing clip, such as an empty name, silences both sources.
                m_MusicSource[1].Stop();
            }
        }
        catch (System.Exception )
        {
        }
    }

    float ReMap(float s, float a1, float a2, float b1, float b2)
    {
        // Linear remap of s from [a1,a2] to [b1,b2]; -21 in [-80,0] gives 59/80 = 0.7375.
        return b1 + (s - a1) * (b2 - b1) / (a2 - a1);
    }

    IEnumerator CrossFadeCoroutine(int transitionDuration)
    {
        float DB_MusicVol = GetMusicLevel();
        // The mixer's music level in dB is mapped linearly onto 0..1 and scales both source
        // volumes; -80 dB gives 0.
        float MusicVol = ReMap(DB_MusicVol, -80, 0, 0, 1);
        for (int i = 0; i < transitionDuration+1; i++)
        {
            // The audible source drops from 1 to 0 and the other rises from 0 to 1; at i = 10 of
            // 20 both are at 0.5 before scaling.
            m_MusicSource[0].volume = (m_MusicChannel == 0) ? (transitionDuration - i) * (1f / transitionDuration) : (i) * (1f / transitionDuration);
            m_MusicSource[1].volume = (m_MusicChannel != 0) ? (transitionDuration - i) * (1f / transitionDuration) : (i) * (1f / transitionDuration);
            m_MusicSource[0].volume *= MusicVol;
            m_MusicSource[1].volume *= MusicVol;

            yield return new WaitForSecondsRealtime(.1f);
        }
        // The faded-out source stops, the channel swaps, and the null marker lets the next call
        // return early on the same clip.
        m_MusicSource[m_MusicChannel].Stop();
        m_MusicChannel = (m_MusicChannel + 1) % 2;
        m_MusicTransition = null;
    }

    public void PlayDefaultClick()
    {
        // PlayOneShot can overlap. PlaySoundByName instead replaces the source's clip and restarts
        // it, cutting off the previous named sound.
        m_SFXSource.PlayOneShot(defaultClick, 1f);
    }

    public void PlaySoundByName(string soundName)
    {
        try
        {
            var clip = m_SfxData.GetSoundByName(soundName);
            if (clip)
            {
                m_SFXSource.clip = clip;
                m_SFXSource.volume = 1.0f;
                m_SFXSource.Play();
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("SFX System is barfing on something but we're ignoring it" + ex.Message);
        }
    }

    public void SetMusicLevel(float musicLvl)
    {
        // The mixer parameter and the PlayerPrefs entry share the key "musicVol" (and "sfxVol"
        // below), which is what InitVolume reads back.
        mainMixer.SetFloat("musicVol", musicLvl);
        PlayerPrefs.SetFloat("musicVol", musicLvl);
    }

    public void SetSfxLevel(float sfxLevel)
    {
        mainMixer.SetFloat("sfxVol", sfxLevel);
        PlayerPrefs.SetFloat("sfxVol", sfxLevel);
    }

    public float GetMusicLevel()
    {
        float value;
        // If the mixer has no such parameter, an attempt is made to set it to 0 dB before
        // returning.
        bool result = mainMixer.GetFloat("musicVol", out value);
        if (!result)
        {
            mainMixer.SetFloat("musicVol", 0);
        }
        return value;
    }

    public float GetSfxLevel()
    {
        float value;
        bool result = mainMixer.GetFloat("sfxVol", out value);
        if (!result)
        {
            mainMixer.SetFloat("sfxVol", 0);
        }
        return value;
    }
}
