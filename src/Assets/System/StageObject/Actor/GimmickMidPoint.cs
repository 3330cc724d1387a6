/*
 * Implements a checkpoint strip. OnStart casts a thin circle both ways along its axis (up and down
 * when prmInt02 is nonzero, left and right otherwise) to find map capsule walls. It then centres
 * and stretches its trigger box between the hits. When the player touches it, it becomes
 * StageMain's current midpoint, moves the respawn point to its centre and swaps its texture to
 * tex002; RevertTex switches back to tex001.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class GimmickMidPoint : GimmickBase
{
    const float CAST_LEN = 30.0f;

    public Texture tex001 = null;
    public Texture tex002 = null;

    Renderer m_Renderer = null;

    public override void OnStart()
	{
        BoxCollider2D collider2D = GetComponent<BoxCollider2D>();
        collider2D.isTrigger = true;
        // The box is disabled while casting so its own collider is not among the hits.
        collider2D.enabled = false;

        bool isVertical = setData.prmInt02 != 0; // 0:横,1:縦

        Vector3 dir = isVertical ? Vector3.up : Vector3.left;
        // If no wall is found on a side, that endpoint keeps these defaults of dir * CAST_LEN and
        // its negative.
        Vector3 a = dir * CAST_LEN;
        Vector3 b = -dir * CAST_LEN;
        

        RaycastHit2D[] hitDataArray = Physics2D.CircleCastAll(
                                                    new Vector2(transform.position.x,transform.position.y),
                                                    0.1f,
                                                    dir,
                                                    CAST_LEN);
        for( int i = 0; i < hitDataArray.Length; ++i )
        {
            if( hitDataArray[i].collider == null )
            {
                continue;
            }

            // Only colliders under a MapCapsule count as walls, and the first such hit in the
            // returned order ends the search.
            MapCapsule mapParts = hitDataArray[i].collider.gameObject.GetComponentInParent<MapCapsule>();
            if (mapParts == null)
            {
                continue;
            }
            a = hitDataArray[i].point;
            Debug.Log (hitDataArray [i].collider.gameObject.name);
            break;
        }

        hitDataArray = Physics2D.CircleCastAll(
            new Vector2(transform.position.x, transform.position.y),
            0.1f,
            -dir,
            CAST_LEN);
        for (int i = 0; i < hitDataArray.Length; ++i)
        {
            if (hitDataArray[i].collider == null)
            {
                continue;
            }

			MapCapsule mapParts = hitDataArray[i].collider.gameObject.GetComponentInParent<MapCapsule>();
			if (mapParts == null)
			{
				continue;
			}
            
            b = hitDataArray[i].point;
            Debug.Log(hitDataArray[i].collider.gameObject.name);
            break;
        }

        // 座標と長さ
        Vector3 ab = b - a;
        transform.position = (a + b) * 0.5f;
        if (isVertical)
        {
            transform.localScale = new Vector3(Mathf.Max(Mathf.Abs(ab.x), 0.5f), Mathf.Max(Mathf.Abs(ab.y), 0.5f));
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            // Horizontal strips are turned 90 degrees, so the x gap goes into the y scale; a =
            // (-4, 2) and b = (6, 2) give centre (1, 2) and scale (0.5, 10).
            transform.localScale = new Vector3(Mathf.Max(Mathf.Abs(ab.y), 0.5f), Mathf.Max(Mathf.Abs(ab.x), 0.5f));
            transform.localRotation = Quaternion.Euler(0, 0, 90f);
        }
	

		collider2D.enabled = true;
        m_GimmickFuncTriggerEnter = OnTrigEnter;
        // Stay uses the same handler, so a player already inside when the box is enabled still
        // activates it.
        m_GimmickFuncTriggerStay = OnTrigEnter;

        // マテリアルUTexture2DにIdが振ってあり別物扱いなので問題なし
        m_Renderer = gameObject.GetComponentInChildren<Renderer>();
        m_Renderer.material.mainTexture = this.tex001;

        // The visual child is offset by prmVec01, pushed to z = 1 and scaled by prmVec02,
        // separately from the stretched box.
        m_Renderer.transform.localPosition = new Vector3(setData.prmVec01.x, setData.prmVec01.y, 1);
        m_Renderer.transform.localScale = setData.prmVec02;
	}

	private void OnTrigEnter(Collider2D c)
	{
		PlayerObject player = c.gameObject.GetComponent<PlayerObject>();
		if( player == null ) {
			return;
		}

		// すでに中間点
		if(StageMain.GetCurrentMidPoint() == this ) {
			return;
		}

		// 復帰位置保存
        if( (StageMain.GetPlayerSpawnPoint() -transform.position).sqrMagnitude > 0.01f ) {
			SoundManager.PlaySE("SE_GMK_MIDPOINT");
        }
		StageMain.SetPlayerSpawnPoint( transform.position );
        StageMain.SetCurrentMidPoint(this);

        m_Renderer.material.mainTexture = tex002;
    }

    public void RevertTex()
    {
        m_Renderer.material.mainTexture = tex001;
    }

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

        bool isVertical = setData.prmInt02 != 0; // 0:横,1:縦

        Vector3 dir = isVertical ? Vector3.up : Vector3.left;
        Gizmos.DrawCube(transform.position, new Vector3(1,1,1));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position- dir , transform.position+dir);
    }
}
