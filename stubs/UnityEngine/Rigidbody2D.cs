// Stand-in for UnityEngine.Rigidbody2D (no solver): velocity, gravity and drag integrated by Physics2D.Simulate; no collision response.
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public bool isKinematic;
		[System.NonSerialized] Vector2 m_Velocity;
		[System.NonSerialized] float m_AngularVelocity;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
		}

		/// <summary>
		/// Unity moves the body there during the next physics update; this stub sets position and
		/// rotation at once.
		/// </summary>
		public void MovePosition(Vector2 position) { this.position = position; }
		public void MoveRotation(float angle) { rotation = angle; }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			m_Velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}

		// Kinematic bodies only follow their velocity, as in Unity.
		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				m_Velocity = (m_Velocity + Physics2D.gravity * (gravityScale * dt)) / (1f + drag * dt);
				m_AngularVelocity /= 1f + angularDrag * dt;
			}
			if (m_Velocity.x != 0f || m_Velocity.y != 0f) position += m_Velocity * dt;
			if (m_AngularVelocity != 0f) rotation += m_AngularVelocity * dt;
		}
	}
}
