/*
 * Plays one background clip at a time on an AudioSource it adds in Awake, loading it from
 * Resources/Sound/BGM by the name MasterDBManager gives for a tag. If a clip is already playing,
 * Play keeps the new clip in m_NextClip and starts a fade. UpdateFade then lerps the volume toward
 * zero each frame, and when the timer ends it stops the source and starts m_NextClip. Stop clears
 * m_NextClip, so its fade ends in silence.
 */
using UnityEngine;

public class SoundBGMPlayer : MonoBehaviour
{
	public const float FADE_SEC = 0.25f;

	AudioSource m_AudioSource;
	AudioClip m_NextClip;
	CommonTimer m_Timer;
	private float volume { get; set; }
	public bool loop { get; set; }
	public bool isPlaying { get { return m_AudioSource.isPlaying; } }

	void Awake()
	{
		m_AudioSource = this.gameObject.AddComponent<AudioSource>();
		m_AudioSource.loop = true;
		m_NextClip = null;
		m_Timer = new CommonTimer();

		var saveData = SaveDataManager.GetSaveData();
		this.volume = saveData.soundVolume;
		this.loop = true;
	}

	void Update()
	{
		this.UpdateFade();
	}

	public bool Play(string tag)
	{
		// A clip is still waiting for a fade, so new requests are refused until Play_ starts that
		// clip and clears m_NextClip.
		if (m_NextClip != null) {
			return false;
		}

		var clipName = MasterDBManager.GetSoundBGMFileName(tag);
		m_NextClip = Resources.Load<AudioClip>("Sound/BGM/" + clipName);

		if (!this.Play_(m_NextClip))
		{
			if (m_Timer.IsEnd()) {
				m_Timer.Init(FADE_SEC);
			}
		}

		return true;
	}

	public void Stop(float sec)
	{
		m_NextClip = null;
		if (sec <= 0f) {
			m_AudioSource.Stop();
		} else {
			if (m_Timer.IsEnd()) {
				m_Timer.Init(sec);
			}
		}
	}

	private void UpdateFade()
	{
		if (m_Timer.IsEnd()) {
			return;
		}
		m_Timer.Update();
		m_AudioSource.volume = Mathf.Lerp(0f, this.volume, m_Timer.GetInvNrmSec());
		if (m_Timer.IsEnd()) {
			m_AudioSource.Stop();
			this.Play_(m_NextClip);
		}
	}

	private bool Play_(AudioClip clip)
	{
		if (m_AudioSource.isPlaying) {
			return false;
		}

		if (clip == null) {
			return false;
		}
		m_AudioSource.clip = clip;
		m_AudioSource.volume = this.volume;
		m_AudioSource.loop = this.loop;
		m_AudioSource.Play();
		m_NextClip = null;

		return true;
	}

	public void SetVolume(float vol)
	{
		this.volume = vol;
		m_AudioSource.volume = vol;
	}
	public float GetVolume()
	{
		return this.volume;
	}
}
