/*
 * Adds no behaviour to the base gimmick and only requires a Rigidbody2D.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class GimmickBall : GimmickBase
{
}
