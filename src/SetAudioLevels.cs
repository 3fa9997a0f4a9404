/*
 * Connects the music and effects sliders to the audio manager. Start loads the current levels onto
 * the sliders, and the setters forward slider values, turning the slider minimum into -80 so that
 * position mutes.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


public class SetAudioLevels : MonoBehaviour {

	public AudioMixer mainMixer;
	const float MIXER_MIN = -80f; //volume to set sliders to minimum

	public Slider m_MusicVolSlider;
	public Slider m_SFXVolSlider;

	public void Start() {
		if (m_MusicVolSlider != null) {
			m_MusicVolSlider.value = SCAudioMgr.Inst.GetMusicLevel ();
		}
		if (m_SFXVolSlider != null) {
			m_SFXVolSlider.value = SCAudioMgr.Inst.GetSfxLevel ();
		}
	}



	public void SetMusicLevel(float musicLvl)
	{
		// This is an exact float match. For example, a slider with minimum 0 set to 0 sends -80
		// instead.
		if (object.Equals (m_MusicVolSlider.minValue, musicLvl)) {
			musicLvl = MIXER_MIN; //mute
		}

		if (SCAudioMgr.Inst) {
			SCAudioMgr.Inst.SetMusicLevel (musicLvl);
		}
	}

	public void SetSfxLevel(float sfxLevel)
	{
		if (object.Equals (m_SFXVolSlider.minValue, sfxLevel)) {
			sfxLevel = MIXER_MIN; //mute
		}

		if (SCAudioMgr.Inst) {
			SCAudioMgr.Inst.SetSfxLevel (sfxLevel);
		}
	}
}
