// Stand-in for Unity's 2D joints: plain holders of their settings, no constraint is solved.
namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}

	public class SliderJoint2D : AnchoredJoint2D
	{
		public bool autoConfigureAngle = true;
	}

	public class HingeJoint2D : AnchoredJoint2D { }

	public class SpringJoint2D : AnchoredJoint2D
	{
		public bool autoConfigureDistance = true;
		public float distance = 1f, dampingRatio, frequency = 1f;
	}
}
