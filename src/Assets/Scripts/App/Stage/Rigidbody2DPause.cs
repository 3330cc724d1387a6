using UnityEngine;

/// <summary>
/// Rigidbody2Dの動きを一時停止・再開する
/// </summary>
public class Rigidbody2DPause
{
	/// <summary>
	/// Pause and Resume each run only once per switch, so a second Pause cannot overwrite the saved
	/// velocities with zero.
	/// </summary>
	Rigidbody2D[]	m_Bodies;
	Vector2[]		m_Velocity;
	float[]			m_AngularVelocity;
	bool[]			m_IsKinematic;
	bool			m_IsPause = false;

	public Rigidbody2DPause(Rigidbody2D[] bodies)
	{
		m_Bodies = bodies;
		m_Velocity = new Vector2[bodies.Length];
		m_AngularVelocity = new float[bodies.Length];
		m_IsKinematic = new bool[bodies.Length];
	}

	/// <summary>
	/// 速度を保存して停止
	/// </summary>
	public void Pause()
	{
		if (m_IsPause)
		{
			return;
		}
		m_IsPause = true;

		for (int i = 0; i < m_Bodies.Length; ++i)
		{
			Rigidbody2D body = m_Bodies[i];
			// Bodies destroyed since construction compare equal to null and are skipped.
			if (body == null)
			{
				continue;
			}
			m_Velocity[i] = body.velocity;
			m_AngularVelocity[i] = body.angularVelocity;
			m_IsKinematic[i] = body.isKinematic;

			// Made kinematic so gravity and contacts cannot move the body while it is paused.
			body.isKinematic = true;
			body.velocity = Vector2.zero;
			body.angularVelocity = 0.0f;
		}
	}

	/// <summary>
	/// 保存した速度で再開
	/// </summary>
	public void Resume()
	{
		if (!m_IsPause)
		{
			return;
		}
		m_IsPause = false;

		for (int i = 0; i < m_Bodies.Length; ++i)
		{
			Rigidbody2D body = m_Bodies[i];
			if (body == null)
			{
				continue;
			}
			body.isKinematic = m_IsKinematic[i];
			body.velocity = m_Velocity[i];
			body.angularVelocity = m_AngularVelocity[i];
		}
	}
}
