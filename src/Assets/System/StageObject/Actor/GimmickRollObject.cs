/*
 * Rotates its Rigidbody2D each physics step by prmFlt01 * prmInt02 degrees per second of GameTime;
 * a negative product turns it clockwise. Reset restores the start rotation and clears angular
 * velocity. The component runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GimmickRollObject : GimmickBase
{
	Rigidbody2D m_Body = null;

	float m_AngSpeed = 0.0f;
	float m_AngSpeedScale = 0.0f;
	float m_StartRotation;

	public override void OnStart()
	{
		base.OnStart();

		m_AngSpeed = setData.prmFlt01;
		m_AngSpeedScale = setData.prmInt02;

		m_Body = GetComponent<Rigidbody2D> ();

		m_StartRotation = m_Body.rotation;
	}

	public override void OnFixedUpdate()
	{
		float deltaRotZ = m_AngSpeed * m_AngSpeedScale * GameTime.fixedDeltaTime;
		m_Body.MoveRotation (m_Body.rotation + deltaRotZ );
	}

	public override void Reset()
	{
		m_Body.rotation = m_StartRotation;
		m_Body.angularVelocity = 0;
	}
}
