/*
 * Tilts 2D physics gravity to follow the device. While enabled, Update reads Input.acceleration
 * each frame and turns the UI dial toward it. When one axis clearly dominates, it calls
 * ChangeGravity, which sets Physics2D.gravity to a unit direction times GRAVITY and plays the
 * matching state on the UI animator. SetUIGravity supplies the UI object, and the animation and
 * the dial are skipped until it has been called. SetEnableChangeGravity gates the whole feature,
 * and OnDestroy forces gravity back to DEFAULT_DIRECTION.
 */
using UnityEngine;

public class GimmickChangeGravity : Singleton<GimmickChangeGravity>
{
	/// <summary>
	/// The order of these values is used as an index into m_UIGravityStateName, so Down through Non
	/// must stay aligned with that array.
	/// </summary>
	public enum eGravityDirection
	{
		Down,
		Up,
		Left,
		Right,
		Non,
	}

	const float GRAVITY = 9.81f;

	const eGravityDirection DEFAULT_DIRECTION = eGravityDirection.Down;


	bool m_EnableChangeGravity = false;

	public eGravityDirection m_GravityDirection;

    public bool enableChangeGravity { get { return m_EnableChangeGravity; } }

	void Update ()
	{
		if (!m_EnableChangeGravity) {
			return;
		}

		Vector3 accel = Input.acceleration;

        UpdateUIAcceleration(accel);

		// One axis must reach 0.5 while the other stays within 0.5. For example, (0.7, 0.3) picks
		// Right, but (0.7, 0.6) changes nothing, because the x branch is taken and the y branches
		// are never reached.
		if (accel.x >= 0.5f) {
            if( Mathf.Abs( accel.y ) <= 0.5f ) {
                ChangeGravity( eGravityDirection.Right );
            }
		} else if (accel.x <= -0.5f) {
            if( Mathf.Abs( accel.y ) <= 0.5f ) {
                ChangeGravity( eGravityDirection.Left );
            }
		} else if (accel.y >= 0.5f) {
            if( Mathf.Abs( accel.x ) <= 0.5f ) {
                ChangeGravity( eGravityDirection.Up );
            }			
		} else if (accel.y <= -0.5f) {
            if( Mathf.Abs( accel.x ) <= 0.5f ) {
                ChangeGravity( eGravityDirection.Down );
            }
		}		
	}

    GameObject m_UIGravity;

    GameObject m_UIAcceleration;

    /// <summary>
    /// This array is indexed by (int)eGravityDirection, and index 4 is also played when the feature
    /// is disabled.
    /// </summary>
    readonly string [] m_UIGravityStateName = { "game_grasvity_down", "game_grasvity_up" , "game_grasvity_left", "game_grasvity_right", "game_gravity_ban" };

    Animator m_UIGravityDirectionAnimator;

    void UpdateUIAcceleration( Vector3 accel )
    {
        if( m_UIAcceleration == null || accel == Vector3.zero )
        {
            return;
        }
    
        // The dial follows (x, y) turned by a quarter turn, so a tilt of (0, -1) gives 0 degrees
        // and (1, 0) gives 90 degrees.
        if( Mathf.Abs( accel.x ) >= 0.4f || Mathf.Abs( accel.y ) >= 0.4f )
        {
            float angle = Mathf.Atan2( accel.y, accel.x );
            angle += Mathf.PI * 0.5f;   // -Rotaion
            angle *= Mathf.Rad2Deg;
            
            float oldAngle = m_UIAcceleration.transform.rotation.eulerAngles.z;
            float deltaAngle = Mathf.DeltaAngle( oldAngle, angle );
            // The dial is written only when the gap to the target exceeds 2.88 degrees, and then
            // it moves exactly 2.88 degrees toward it in that frame.
            if (Mathf.Abs( deltaAngle ) > 2.88f )
            {
                // limit
                float sign = deltaAngle / Mathf.Abs(deltaAngle);
                angle = oldAngle + (sign*2.88f);
                
                m_UIAcceleration.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0,0,1));
            }
        }
    }

	override protected void OnDestroy()
	{        
		base.OnDestroy ();

		// Gravity戻しとく
		m_EnableChangeGravity = true;
		// The flag is forced on first because ChangeGravity returns early while it is disabled.
		ChangeGravity(GimmickChangeGravity.DEFAULT_DIRECTION);
	}

	///////////////////////////

	public void ChangeGravity (eGravityDirection direction)
	{
		if (!m_EnableChangeGravity) {
			return;
		}

		m_GravityDirection = direction;

		Vector3 gravity;
		// Non falls to the default case and gives downward gravity, but it still plays the index 4
		// animator state below.
		switch (m_GravityDirection) {
			case eGravityDirection.Left :
				gravity = Vector3.left;
				break;
			case eGravityDirection.Right :
				gravity = Vector3.right;
				break;
			case eGravityDirection.Up :
				gravity = Vector3.up;
				break;
			case eGravityDirection.Down :
				gravity = Vector3.down;
				break;
			default :
				gravity = Vector3.down;
				break;
		}

		Physics2D.gravity = gravity * GRAVITY;

        if (m_UIGravityDirectionAnimator != null)
        {
            string motionState = m_UIGravityStateName[(int)direction];
            m_UIGravityDirectionAnimator.Play(motionState);
        }
	}

	///////////////////////////

	public void SetEnableChangeGravity (bool enable)
	{
		// Only the flag and the animator state change here, and Physics2D.gravity keeps its
		// current value.
		m_EnableChangeGravity = enable;

        if (m_UIGravityDirectionAnimator != null)
        {
            if (enable)
            {
                m_UIGravityDirectionAnimator.Play(m_UIGravityStateName[0]);
            }
            else
            {
                m_UIGravityDirectionAnimator.Play(m_UIGravityStateName[4]);
            }
        }
	}

    public void SetUIGravity(UnityEngine.GameObject ui_gravity)
    {
        m_UIGravity = ui_gravity;
        m_UIGravityDirectionAnimator = m_UIGravity.GetComponent<Animator>();
        // This needs a child named rotation; if none exists, Find returns null and the .gameObject
        // access throws.
        m_UIAcceleration = m_UIGravity.transform.Find("rotation").gameObject;
    }

}
