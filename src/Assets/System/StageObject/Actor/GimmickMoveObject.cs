/*
 * Carries a rigidbody, such as a moving floor, in a straight line from its start to start +
 * prmVec02 over prmFlt01 seconds of GameTime, after waiting prmFlt03. When prmInt02 is 1, it swaps
 * direction at each end and pauses prmFlt02 before the next leg. Otherwise it remains at the
 * target. Reset puts it back at the start with the delay, direction and pause restored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class GimmickMoveObject : GimmickBase
{

	Vector2 m_StartPos;
	Vector2 m_TargetPos;

	float m_DumpTime;
	float m_MoveTime;

	bool m_DoRoundTrip;

	float m_IntervalTime;

	enum Direction
	{
		Go = 1,
		Return = -1,
	}

	Direction m_Dir;

	Rigidbody2D m_Body;

	float m_StartDelay;

	public override void OnStart()
	{
		base.OnStart();

		m_StartPos = transform.position;
		m_TargetPos = m_StartPos + setData.prmVec02;
		m_DumpTime = setData.prmFlt01;
		m_DoRoundTrip = setData.prmInt02 == 1;

		transform.position = m_StartPos;

		m_Dir = Direction.Go;

		m_Body = gameObject.GetComponent<Rigidbody2D> ();

		m_StartDelay = setData.prmFlt03;
	}

	public override void OnFixedUpdate()
	{
		if (m_StartDelay > 0) {
			m_StartDelay -= GameTime.fixedDeltaTime;
			return;
		}

		// The pause is 0 after OnStart, but Reset sets it to prmFlt02, so a reset platform waits
		// before its first leg.
		if (m_IntervalTime > 0) {
			m_IntervalTime -= GameTime.fixedDeltaTime;
			return;
		}

		if (m_DumpTime != 0) {

			m_MoveTime += GameTime.fixedDeltaTime;

			// For example, with prmFlt01 = 4 and prmVec02 = (0, 8), after 1 second t is 0.25 and
			// the body is moved to start + (0, 2).
			float t = Mathf.Min (m_MoveTime / m_DumpTime, 1);

			Vector3 p1 = m_StartPos;
			Vector3 p2 = m_TargetPos;
			if (m_Dir == Direction.Return) {
				p1 = m_TargetPos;
				p2 = m_StartPos;
			}

			Vector2 pos = Vector2.Lerp (p1, p2, t);
			// 重力をオフにして計算
			m_Body.MovePosition (pos);

			// With a round trip, reaching t = 1 flips the direction and restarts the leg timer, so
			// Return interpolates from target back to start.
			if (m_DoRoundTrip && t >= 1) {
				ChangeDir ();
				m_MoveTime = 0;
				m_IntervalTime = setData.prmFlt02 ;
			}

		}

	}

	void ChangeDir()
	{
		Direction newDir = Direction.Go;
		if (m_Dir == Direction.Go) {
			newDir = Direction.Return;
		} 

		m_Dir = newDir;
	}

	public override void Reset ()
	{
		transform.position = m_StartPos;

		m_StartDelay = setData.prmFlt03;

		m_MoveTime = 0;
		m_Dir = Direction.Go;

		m_IntervalTime = setData.prmFlt02;
	}
	
    void OnDrawGizmos()
    {
        // This is an editor-only preview; it needs children named Edge1 and Edge2 and draws the
        // travel vector from their midpoint.
        if( Application.isPlaying ) {
            return;
        }

        Gizmos.color = Color.green;

        Transform t1 = transform.Find("Edge1");
        Transform t2 = transform.Find("Edge2");

        Vector3 pos = (t1.position + t2.position) * 0.5f;
        Gizmos.DrawLine(pos,pos + new Vector3(setData.prmVec02.x, setData.prmVec02.y,0));
    }
}
