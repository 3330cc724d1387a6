/*
 * Static front for one SoundManager singleton that stays across scene loads. RequireComponent puts
 * both players on the same GameObject, and Awake caches them. Every static call forwards to one of
 * the two players. The volume is shared: SetVolume writes it to both players and to the save data,
 * and GetVolume reads it back from the SE player.
 */
using UnityEngine;

[RequireComponent(typeof(SoundBGMPlayer))]
[RequireComponent(typeof(SoundSEPlayer))]
public class SoundManager : Singleton<SoundManager> {
	SoundSEPlayer m_SEPlayer;
	SoundBGMPlayer m_BGMPlayer;

	// 初期化
	protected override void Awake()
	{
		base.Awake();

		//DontDestroy
		DontDestroyOnLoad();

		// GetComponent cannot miss here, because the RequireComponent attributes add both players.
		m_SEPlayer = this.gameObject.GetComponent<SoundSEPlayer>();
		m_BGMPlayer = this.gameObject.GetComponent<SoundBGMPlayer>();
	}

	/// <summary>
	/// 効果音再生
	/// </summary>
	/// <param name="tag">Tag.</param>
	public static void PlaySE(string tag)
	{
		var inst = Singleton<SoundManager>.GetInstance();

		inst.m_SEPlayer.Play(tag);
	}


	/// <summary>
	/// 同一Tagを常に発音
	/// </summary>
	public static void PlaySEOneShot(string tag)
	{
		var inst = Singleton<SoundManager>.GetInstance();
		
		inst.m_SEPlayer.PlayOneShot(tag);
	}

	/// <summary>
	/// 効果音停止
	/// </summary>
	public static void StopSE()
	{
		var inst = Singleton<SoundManager>.GetInstance();
		
		inst.m_SEPlayer.StopAll();
	}
	
	
	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="tag">Tag.</param>
	public static void PlayBGM(string tag, bool loop=true)
	{
		var inst = Singleton<SoundManager>.GetInstance();
		
		// Set before Play because Play_ copies loop onto the AudioSource only when it actually
		// starts the clip, which may happen later, after a fade.
		inst.m_BGMPlayer.loop = loop;
		inst.m_BGMPlayer.Play(tag);
	}
	
	
	/// <summary>
	/// BGM停止
	/// </summary>
	public static void StopBGM(float sec=SoundBGMPlayer.FADE_SEC)
	{
		var inst = Singleton<SoundManager>.GetInstance();

		inst.m_BGMPlayer.Stop(sec);
	}

	public static bool IsPlayingBGM()
	{
		var inst = Singleton<SoundManager>.GetInstance();
		return inst.m_BGMPlayer.isPlaying;
	}

	/// <summary>
	/// ボリューム設定
	/// </summary>
	public static void SetVolume(float vol)
	{
		var inst = Singleton<SoundManager>.GetInstance();
		inst.m_SEPlayer.SetVolume(vol);
		inst.m_BGMPlayer.SetVolume(vol);

		var saveData = SaveDataManager.GetSaveData();
		// Keeps the volume in the loaded save data, which both players read from in their own
		// Awake.
		saveData.soundVolume = vol;
	}


	/// <summary>
	/// ボリューム取得
	/// </summary>
	public static float GetVolume()
	{
		var inst = Singleton<SoundManager>.GetInstance();
		return inst.m_SEPlayer.GetVolume();
	}
}
