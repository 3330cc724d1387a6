/*
 * On Awake, shifts the HingeJoint2D connected anchor by the object's world position so the gear
 * pivots in place.
 */
using UnityEngine;

[RequireComponent(typeof(HingeJoint2D))]
[RequireComponent(typeof(StageSetObject))]
public class GimmickGear : GimmickBase
{
	void Awake()
	{
		// PlaceのBodyは0.0となっているため、Hingeの回転座標がぶれる。そのため、Placeの位置を足してあげる
		HingeJoint2D joint = gameObject.GetComponent<HingeJoint2D>();
		joint.connectedAnchor += new Vector2(transform.position.x, transform.position.y);
	}
}
