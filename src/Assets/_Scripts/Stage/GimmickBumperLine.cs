/*
 * Places a straight row of bumpers between two edge objects when the stage set object signals
 * creation, and draws the same positions as gizmos in the editor. CalcNumDirection works out the
 * count and step for both callers, so the preview and the placed bumpers always match.
 */
using UnityEngine;

[RequireComponent(typeof(StageSetObject))]
public class GimmickBumperLine : MonoBehaviour
{
    public GameObject edge1;
    public GameObject edge2;
    const string BUMPER_RES_PATH = "Object/Gimmick/GimmickBumper";

    private void Awake()
    {
        // Registering in Awake ensures the callback is set before StageSetObject can invoke it.
        GetComponent<StageSetObject>().onCreate = OnStageSetCreate;
    }

    void OnStageSetCreate()
    {
        int num;
        float dx, dy;
        Vector3 v;
        CalcNumDirection(out num, out dx, out dy, out v);

        var resObj = Resources.Load(BUMPER_RES_PATH);
        for (int i = 0; i < num; ++i)
        {
            GameObject go = Util.Instantiate
            (
                resObj,
                v,
                Quaternion.identity
            );
            // Passing true keeps the world position that was just used, so the spacing is
            // unaffected by this object's transform.
            go.transform.SetParent(this.transform, true);
            v.x += dx;
            v.y += dy;
        }
    }

    void OnDrawGizmos()
    {
        int num;
        float dx, dy;
        Vector3 v;
        CalcNumDirection(out num, out dx, out dy, out v);

        Gizmos.color = Color.green;
        for (int i = 0; i < num; ++i)
        {
            Gizmos.DrawSphere(v, 0.5f);
            v.x += dx;
            v.y += dy;
        }
    }

    void CalcNumDirection(out int num, out float dx, out float dy, out Vector3 v)
    {
        Vector3 p1 = edge1.transform.position;
        Vector3 p2 = edge2.transform.position;
        Vector3 p = p2 - p1;

        // The longer axis is stepped in whole units and the shorter axis is divided evenly; for
        // example, edges (0,0) and (3.5,1) give 4 bumpers at x = 0, 1, 2, 3, with y rising by 1/3
        // each step.
        if (Mathf.Abs(p.x) > Mathf.Abs(p.y))
        {
            num = Mathf.FloorToInt(Mathf.Abs(p.x));
            dx = Mathf.Sign(p.x);
            dy = p.y / num;
        }
        else
        {
            num = Mathf.FloorToInt(Mathf.Abs(p.y));
            dx = p.x / num;
            dy = Mathf.Sign(p.y);
        }
        v = p1;
        // Adding one includes edge1's own position; when the longer span is under 1 unit, num is 0
        // here and a single bumper is placed at edge1.
        ++num;
    }
}
