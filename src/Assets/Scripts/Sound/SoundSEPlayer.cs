/*
 * Plays sound effects through a fixed pool of 16 AudioSources and one extra source for one-shots.
 * Play restarts a source already playing the same clip; otherwise it uses the first idle source,
 * and if all 16 are busy the request is dropped. PlayOneShot layers clips on the extra source, so
 * the same tag can overlap itself.
 */
using UnityEngine;

public class SoundSEPlayer : MonoBehaviour
{
	const int SRC_NUM = 16;
	private AudioSource[] m_AudioSource;
	private AudioSource m_AudioSourceOneShot;
	private float volume { get; set; }

	void Awake()
	{
		m_AudioSource = new AudioSource[SRC_NUM];
		for (int i=0; i<SRC_NUM; ++i) {
			m_AudioSource[i] = this.gameObject.AddComponent<AudioSource>();
			m_AudioSource[i].loop = false;
		}
		m_AudioSourceOneShot = this.gameObject.AddComponent<AudioSource>();
		m_AudioSourceOneShot.loop = false;

		var saveData = SaveDataManager.GetSaveData();
		this.volume = saveData.soundVolume;
	}

	public void Play(string tag)
	{
		var clipName = MasterDBManager.GetSoundSEFileName(tag);
		var clip = Resources.Load<AudioClip>("Sound/SE/" + clipName);

		// 再生中と同じClipは停止させる
		for (int i=0; i<SRC_NUM; ++i) {
			var audioSource = m_AudioSource[i];
			if (!audioSource.isPlaying) {
				continue;
			}
			if (audioSource.clip != clip) {
				continue;
			}
			// Volume is set again before restarting, so a change made by SetVolume still applies.
			audioSource.volume = this.volume;
			audioSource.Stop();
			audioSource.Play();
			return;
		}

		// 再生していないAudioSourceで再生
		for (int i=0; i<SRC_NUM; ++i) {
			var audioSource = m_AudioSource[i];
			if (audioSource.isPlaying) {
				continue;
			}
			audioSource.clip = clip;
			audioSource.volume = this.volume;
			audioSource.Play();
			return;
		}
	}

	/// <summary>
	/// 同一Tagを常に発音
	/// </summary>
	public void PlayOneShot(string tag)
	{
		var clipName = MasterDBManager.GetSoundSEFileName(tag);
		var clip = Resources.Load<AudioClip>("Sound/SE/" + clipName);
		// PlayOneShot passes the stored volume as the scale, so these clips follow SetVolume too.
		m_AudioSourceOneShot.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// 効果音停止
	/// </summary>
	public void StopAll()
	{
		for (int i=0; i<SRC_NUM; ++i) {
			m_AudioSource[i].Stop();
		}
		m_AudioSourceOneShot.Stop();
	}


	/// <summary>
	/// ボリューム設定
	/// </summary>
	public void SetVolume(float vol)
	{
		this.volume = vol;
		for (int i=0; i<SRC_NUM; ++i) {
			m_AudioSource[i].volume = vol;
		}
		m_AudioSourceOneShot.volume = vol;
	}


	/// <summary>
	/// ボリューム取得
	/// </summary>
	public float GetVolume()
	{
		return this.volume;
	}
}
