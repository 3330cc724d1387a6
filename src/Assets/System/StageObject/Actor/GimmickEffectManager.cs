/*
 * Spawns particle effects from a prefab array indexed by EffectID, through static methods that
 * reach the singleton instance. CreateEffect returns an untracked instance, either free or
 * parented to an owner. CreateEffectOneShot also turns looping off and adds the ParticleSystem to
 * a list. Update sweeps that list every frame and destroys each effect once it is no longer alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickEffectManager : Singleton<GimmickEffectManager>
{

	/// <summary>
	/// These values index m_PrefEffectBuf, so the inspector array needs one entry per ID before
	/// Max, in this order.
	/// </summary>
	public enum EffectID
	{
		Blackhole = 0,
		Launcher,
		WindSpring,
		WindSummer,
		WindAutumn,
		WindWinter,
		WarpIn,
		WarpOut,
		Hit,
		WindDifficult,
		
		Max,
	}

	[SerializeField]
	GameObject[] m_PrefEffectBuf;
	List<ParticleSystem> m_CheckEffectList;


	void Update() 
	{

		for( int i = 0; i < m_CheckEffectList.Count; ++i ) {

			ParticleSystem effect = m_CheckEffectList[i];
			if( effect == null ) {
				// Decrementing i after RemoveAt makes the next pass revisit the slot the following
				// element moved into; the null test also drops effects destroyed elsewhere.
				m_CheckEffectList.RemoveAt(i--);
				continue;
			}

			if( !effect.IsAlive() ) {
				Destroy(effect.gameObject);
				m_CheckEffectList.RemoveAt(i--);
			}
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		m_CheckEffectList = new List<ParticleSystem>();
	}


	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	static GameObject GetEffectPref(EffectID effID)
	{
		// Out-of-range IDs, including Max, yield null, and every Create method then returns null
		// without instantiating.
		if (effID < 0 || effID >= EffectID.Max) {
			return null;
		}

		return Singleton<GimmickEffectManager>.GetInstance ().m_PrefEffectBuf [(int)effID];
	}

	// 呼び出し元で破棄する
	public static GameObject CreateEffect(EffectID effectID)
	{

		GameObject pref = GetEffectPref (effectID);
		if (pref == null) {
			return null;
		}

		GameObject obj = Util.Instantiate (GetEffectPref (effectID));

		return obj;
	}

	// 生成した親にアタッチしておく

	public static GameObject CreateEffect(EffectID effectID, GameObject owner_obj)
	{
		GameObject pref = GetEffectPref (effectID);
		if (pref == null) {
			return null;
		}

		GameObject obj = Util.Instantiate (pref, owner_obj.transform);

		return obj;
	}

	public static GameObject CreateEffectOneShot(EffectID effectID, Vector3 pos)
	{
		GameObject pref = GetEffectPref (effectID);
		if (pref == null) {
			return null;
		}

		GameObject obj = Util.Instantiate (pref, pos, pref.transform.rotation);

		Singleton<GimmickEffectManager>.GetInstance().m_CheckEffectList.Add( obj.GetComponent<ParticleSystem>() );

		obj.GetComponent<ParticleSystem> ().loop = false;
		return obj;
	}

}
