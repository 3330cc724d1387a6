/*
 * At runtime start, turns the two end pieces of a pseudo-capsule to face opposite ways along the
 * body's angle and sets the body's thickness. It also tiles the body's texture by the rounded
 * distance between the ends. In edit mode it does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(StageSetObject))]
[ExecuteInEditMode]
public class MapCapsule : MonoBehaviour {

    public GameObject edge1;
    public GameObject edge2;
    public GameObject body;

    public float thickness = 1.0f;
    

    // Use this for initialization
    void Start () {

        if (!Application.isPlaying)
            return;

        edge1.transform.rotation = Quaternion.Euler(0, 0, body.transform.eulerAngles.z+180.0f);
        edge2.transform.rotation = Quaternion.Euler(0, 0, body.transform.eulerAngles.z);
        edge1.transform.localScale = new Vector3(1.0f, 1.0f, 1.50f);
        edge2.transform.localScale = new Vector3(1.0f, 1.0f, 1.25f);


        // 疑似カプセルの長さと太さを設定する.
        body.transform.localScale = new Vector3(body.transform.localScale.x, body.transform.localScale.y, thickness);

        // For example, ends 3.6 units apart give a texture repeat of 4.
        Vector3 diff = edge2.transform.position-edge1.transform.position;

        // Rendererを取得する　
        var _renderer = body.GetComponentInChildren<Renderer>() ;

        // teaxcelサイズを変更する　
        _renderer.material.mainTextureScale = new Vector2(Mathf.Round(diff.magnitude),1);

    }
}
