/*
 * Needle hazard that checks, on collision enter or stay with the player, whether the player's
 * centre lies between the two ends of the capsule's edge segment. If it does, it plays a hit
 * effect and sound, makes the player cry, and starts a respawn. Invincible or respawning players
 * are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(StageSetObject))]
[RequireComponent(typeof(Rigidbody2D))]
public class MapNeedle : MonoBehaviour {

    MapCapsule m_MapCapsule;

    // Use this for initialization
    void Start() {

        // Hit reads the edge objects of this MapCapsule, so one must be on the same object.
        m_MapCapsule = this.gameObject.GetComponent<MapCapsule>();
    }

    void OnCollisionEnter2D(Collision2D coll) {
        Hit(coll);
    }
    void OnCollisionStay2D(Collision2D coll) {
        Hit(coll);
    }

    void Hit(Collision2D coll) {
        PlayerObject playerObj = coll.gameObject.GetComponent<PlayerObject>();

        if (playerObj == null) return;
        if (playerObj.isInvincible || playerObj.IsRespawn()) return;


        // 線分(矢印で指している部分)の始点
        Vector2 A = new Vector2(m_MapCapsule.edge1.transform.position.x , m_MapCapsule.edge1.transform.position.y);

        // 線分(矢印で指している部分)の終点
        Vector2 B = new Vector2(
            m_MapCapsule.edge2.transform.position.x,
            m_MapCapsule.edge2.transform.position.y);

   
        // 線分の終点と始点を結んだベクトル
        Vector2 BA = A - B;

        // ボールの中心座標
        Vector2 P = new Vector2(playerObj.transform.position.x,playerObj.transform.position.y);

        // 線分の始点からボーン中心へのベクトル
        Vector2 AP = P - A;
    
        // 線分の終点からボール中心へのベクトル
        Vector2 BP = P - B;
    
    
        // 外分か.
        float isOut = Vector2.Dot(AP, BA) * Vector2.Dot(BP, BA);
        // The product of the two dot products is positive only when the centre projects beyond one
        // end of the segment, so contacts past the ends are ignored.
        if (isOut > 0.0f) { return; }

        {

            // 爆発
            GimmickEffectManager.CreateEffectOneShot(GimmickEffectManager.EffectID.Hit, coll.contacts[0].point);
            SoundManager.PlaySE("SE_PLAYER_DAMAGE");

            playerObj.ChangeFace(PlayerObject.FaceID.Cry, 2.0f);
            playerObj.Respawn(PlayerObject.RESPAWN_DELAY_TIME);
        }

    }
}
