/*
 * Builds a stage backdrop as children of this object: a 21×21 grid of 30-unit tiles using the
 * area's background prefab from Resources, plus a very large fog sprite. UpdatePosition snaps the
 * whole grid to the 30-unit cell containing the given position, so the tiles appear endless. It
 * also fades the fog in as the orthographic size rises from 200 to 300. If the stage or prefab is
 * missing, Create returns early, spriteFog stays null, and UpdatePosition does nothing.
 */
using UnityEngine;

public class StageBG : MonoBehaviour
{
    private const float BG_SIZE = 30.0f;
    private const float BG_POS_Z = 10.0f;

    public GameObject prefFogSprite;
    private SpriteRenderer spriteFog;

    public void Create(int stageID)
    {
        StageMast stageMast = MasterDBManager.GetStageMast(stageID);
        if(stageMast == null)
        {
            return;
        }

        // The area ID is zero-padded to three digits: area 3 loads "StageBG/map003_bg".
        GameObject bgObj = Resources.Load<GameObject>(string.Format("StageBG/map{0:000}_bg", stageMast.stageAreaID));
        if(bgObj == null)
        {
            return;
        }

        for (int y = -10; y <= 10; y++)
        {
            for (int x = -10; x <= 10; x++)
            {

                GameObject obj = Util.Instantiate(bgObj, new Vector3(x * BG_SIZE, y * BG_SIZE, BG_POS_Z), Quaternion.identity, transform);
                obj.transform.localScale = new Vector3(BG_SIZE, BG_SIZE, 1.0f);
            }
        }

        GameObject fog = Util.Instantiate(prefFogSprite, new Vector3(0, 0, 9.9f), Quaternion.identity, transform);
        fog.transform.localScale = new Vector3(20000, 20000, 1);
        spriteFog = fog.GetComponent<SpriteRenderer>();
    }

    public void UpdatePosition(Vector3 pos, float orthoSize)
    {
        if (spriteFog == null)
        {
            return;
        }

        // Floor snapping also works for negative positions: x = 95 gives 90, and x = -5 gives -30.
        pos.x = Mathf.FloorToInt(pos.x / BG_SIZE) * BG_SIZE;
        pos.y = Mathf.FloorToInt(pos.y / BG_SIZE) * BG_SIZE;
        pos.z = BG_POS_Z;

        transform.position = pos;

        Color col = Color.white;
        // Alpha is 0 at size 200 or below, 1 at 300 or above, and 0.5 at 250.
        col.a = (Mathf.Clamp(orthoSize, 200.0f, 300.0f) - 200.0f)*0.01f;
        spriteFog.color = col;
    }
}
