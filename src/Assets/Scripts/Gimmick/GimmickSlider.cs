/*
 * Sets up a slider joint on wake-up from stage placement data: the joint is anchored at the
 * object's position offset by the placement vector, and the rigidbody's drag comes from the
 * placement float. An editor-only gizmo previews that vector.
 */
using UnityEngine;

[RequireComponent (typeof (SliderJoint2D))]
[RequireComponent (typeof (StageSetObject))]
public class GimmickSlider : GimmickBase {

    // Use this for initialization
    void Awake () {
        StageSetObject data = gameObject.GetComponent<StageSetObject>();
        Vector3 offset = data.data.prmVec01;
        SliderJoint2D joint = gameObject.GetComponent<SliderJoint2D> ();
        joint.autoConfigureAngle = true;
		joint.enableCollision = true;
		// Offset plus world position: an object at (2,1) with offset (3,0) anchors at (5,1).
		joint.connectedAnchor = offset+joint.transform.position;
        gameObject.GetComponent<Rigidbody2D>().drag = data.data.prmFlt01;
    }
	
    void OnDrawGizmos() {
        if(Application.isPlaying) return;
        StageSetObject data = gameObject.GetComponent<StageSetObject>();
        Gizmos.color = Color.green;
        Transform e1 = Util.Find(transform, "Edge1");
        Transform e2 = Util.Find(transform, "Edge2");
        Vector3 p = (e1.position+e2.position)*0.5f;
        Gizmos.DrawLine(p ,p+new Vector3(data.data.prmVec01.x,data.data.prmVec01.y,0.0f));
    }
}
