/*
 * Moves the attached camera onto a target each LateUpdate, but only after SetTarget and
 * StartFollowTarget. It places the camera at z = -30, adds a settable offset, and applies a
 * vertical shake that decays and flips sign each call.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class StageCamera : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_Offset;

    private Transform m_Target;
    private Vector3 m_TargetOfs;
    private Camera m_Camera;
    private bool m_DoFollowTarget;
    private float m_ShakeOfs;

    public void SetTarget(Transform tgt)
    {
        m_Target = tgt;
    }

    public void SetTargetOffset(Vector3 ofs)
    {
        m_TargetOfs = ofs;
    }

    public Camera GetCamera()
    {
        return m_Camera;
    }

    // Use this for initialization
    void Awake()
    {
        m_TargetOfs = Vector3.zero;
        m_Camera = gameObject.GetComponent<Camera>();
    }

    /// <summary>
    /// Runs in LateUpdate so the camera uses the target's position after this frame's movement.
    /// </summary>
    void LateUpdate()
    {
        if (m_Target == null || !m_DoFollowTarget)
        {
            return;
        }

        MovePosition(m_Target.position);
    }

    public void StartFollowTarget()
    {
        m_DoFollowTarget = true;
    }

    public void StopFollowTarget()
    {
        m_DoFollowTarget = false;
    }

    public void MovePosition(Vector3 pos)
    {
        // Depth is fixed at -30 whatever the input z.
        pos.z = -30;

        transform.position = pos;
        // The shake shrinks by 0.8 and alternates direction: Shake(1) yields -0.8, 0.64, -0.512
        // and so on.
        m_ShakeOfs *= 0.8f;
        m_ShakeOfs = -m_ShakeOfs;
        transform.position = pos + new Vector3(0, m_ShakeOfs, 0) + m_TargetOfs;
    }

    public void SetOrthoSize(float size)
    {
        m_Camera.orthographicSize = size;
    }

    public void Shake(float ofs)
    {
        m_ShakeOfs = ofs;
    }
}
