/*
 * Marks a spawn point in the editor with a red gizmo sphere of radius 1.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour {

	void OnDrawGizmos () {
		// リスポーン地点の当たり判定を描画する.
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 1.0f);
	}
}
