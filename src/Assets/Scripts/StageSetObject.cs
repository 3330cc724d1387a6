/*
 * Defines serializable data for a stage layout: each placed object records its resource path,
 * category, local transform, each descendant's transform keyed by relative path, and nine generic
 * parameters. StageSetEditor captures every StageSetObject in the scene into that data, and can
 * rebuild a layout from it through StageSetGenerator.Load. In play mode its Start instead sets the
 * stage ID and loads the stage scene. Load instantiates each object under a category group,
 * restores child transforms, fires the object's onCreate callback, and then measures renderer
 * positions to produce a bounding rect. CalcCameraOrthoSize uses that rect to frame the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class StageSetObjectChildData
{
    public string path;
    public Vector3 pos;
    public Vector3 rot;
    public Vector3 scl;
}

[System.Serializable]
public class StageSetObjectData
{
    /// <summary>
    /// Hidden from the inspector because GetStageSetData and Load fill these; only the prm fields
    /// stay editable per object.
    /// </summary>
    [HideInInspector] public string resPath;
    [HideInInspector] public Vector3 pos;
    [HideInInspector] public Vector3 rot;
    [HideInInspector] public Vector3 scl;
    [HideInInspector] public StageSetObjectChildData[] child;
    [HideInInspector] public string category;

    public int prmInt01;
    public int prmInt02;
    public int prmInt03;
    public float prmFlt01;
    public float prmFlt02;
    public float prmFlt03;
    public Vector2 prmVec01;
    public Vector2 prmVec02;
    public Vector2 prmVec03;

	public void SetResourcePath(string resPath, string category)
	{
		this.resPath  = resPath;
		this.category = category;
	}

	/// <summary>
	/// Copies only the nine parameter fields; transform, path, category and child data are
	/// untouched.
	/// </summary>
	public void SetParam(StageSetObjectData data)
	{
		this.prmInt01 = data.prmInt01;
		this.prmInt02 = data.prmInt02;
		this.prmInt03 = data.prmInt03;
		this.prmFlt01 = data.prmFlt01;
		this.prmFlt02 = data.prmFlt02;
		this.prmFlt03 = data.prmFlt03;
		this.prmVec01 = data.prmVec01;
		this.prmVec02 = data.prmVec02;
		this.prmVec03 = data.prmVec03;
	}
}

[System.Serializable]
public class StageSetData
{
	public StageSetObjectData[] setObj;
}

[ExecuteInEditMode]
public class StageSetEditor : MonoBehaviour
{
    public int stageID;
    public Camera cam;

    void Start()
    {
        // Does nothing in edit mode; in play mode it jumps straight into the stage with this
        // stageID.
        if(!Application.isPlaying)return;
        StageMain.stageID = stageID;
        GameSceneManager.LoadScene(GameSceneManager.GameSceneType.Stage);
    }

    public void SetStageSetData(StageSetData data)
    {
        // Removes existing children first, so the loaded layout does not stack on an earlier one.
        Clear();
        Rect rect;
        StageSetGenerator.Load(data, transform, out rect);
        StageSetGenerator.CalcCameraOrthoSize(cam, ref rect);
    }

    public StageSetData GetStageSetData()
    {
        var ret = new StageSetData();

        // Searches the whole scene, not just this object's children, skips inactive objects, and
        // returns them in no fixed order, so setObj order can vary between saves.
        var objs = FindObjectsOfType<StageSetObject>();
        var objsCount = objs.Length;
        ret.setObj = new StageSetObjectData[objsCount];
        for(int i=0; i < objsCount; i++)
        {
            var o = objs[i];
            var t = o.transform;
            ret.setObj[i] = new StageSetObjectData();
            ret.setObj[i].pos = t.localPosition;
            // Rotation is saved as Euler angles; Load rebuilds it with Quaternion.Euler.
            ret.setObj[i].rot = t.localRotation.eulerAngles;
            ret.setObj[i].scl = t.localScale;
            ret.setObj[i].child = GetStageSetObjectChildData(t).ToArray();
            ret.setObj[i].SetResourcePath(o.data.resPath, o.data.category);
            ret.setObj[i].SetParam(o.data);
        }
        return ret;
    }

	/// <summary>
	/// Depth-first walk that records a parent before its children, with slash-joined paths relative
	/// to the object, e.g. "Body/Arm", the form Transform.Find accepts in Load.
	/// </summary>
	private List<StageSetObjectChildData> GetStageSetObjectChildData(Transform parent, string path="")
	{
		var ret = new List<StageSetObjectChildData>();
		foreach(Transform t in parent)
		{
			var data = new StageSetObjectChildData();
			data.path = path + t.name;
			data.pos = t.transform.localPosition;
			data.rot = t.localRotation.eulerAngles;
			data.scl = t.localScale;
			ret.Add(data);
			ret.AddRange(GetStageSetObjectChildData(t, data.path + "/"));
		}
		return ret;
	}

    public void Clear()
    {
        // Children are collected first because destroying them while enumerating the transform
        // would change the sequence being iterated.
        var destroyList = new List<Transform>();
        foreach(Transform t in transform)
        {
            destroyList.Add(t);
        }
        foreach(Transform t in destroyList)
        {
            // DestroyImmediate is used because this runs in edit mode, where Destroy cannot be
            // called.
            DestroyImmediate(t.gameObject);
        }
    }
}

public static class StageSetGenerator
{
    static public void Load(StageSetData data, Transform root, out Rect outRect)
    {
        var objCount = data.setObj.Length;
        for(int i=0; i < objCount; i++)
        {
            var info = data.setObj[i];
            
            var res = Resources.Load<GameObject>(info.resPath);
            // Objects are grouped under a child named after their category, which is created on
            // first use.
            var p = root.Find(info.category);
            if(p == null)
            {
                var gp = new GameObject(info.category);
                gp.transform.SetParent(root, false);
                p = gp.transform;
            }
            var obj = Util.Instantiate(res, p);
            obj.transform.localPosition = info.pos;
            obj.transform.localRotation = Quaternion.Euler(info.rot);
            obj.transform.localScale = info.scl;
			obj.GetComponent<StageSetObject>().data.SetResourcePath(info.resPath, info.category);
			obj.GetComponent<StageSetObject>().data.SetParam(info);

			var childCount = info.child.Length;
			for(int j=0; j < childCount; j++)
			{
				var childInfo = info.child[j];
				// Saved child entries whose path no longer exists in the prefab are skipped.
				var child = obj.transform.Find(childInfo.path);
				if(child == null)
				{
					continue;
				}
				child.localPosition = childInfo.pos;
				child.localRotation = Quaternion.Euler(childInfo.rot);
				child.localScale = childInfo.scl;
			}

            // Fires only after parameters and child transforms are applied.
            obj.GetComponent<StageSetObject>().OnCreate();
        }

        // Only a group named "Map" is moved, to local z 5; other groups keep their positions.
        var map = root.Find("Map");
        if(map != null)
        {
            map.transform.localPosition = new Vector3(0,0,5);
        }
        {
            // Bounds start at ±10000 and shrink to the extremes of renderer transform positions,
            // so the extents of the renderers themselves are not included.
            var min = new Vector2(10000,10000);
            var max = new Vector2(-10000,-10000);
            var renderers = root.gameObject.GetComponentsInChildren<Renderer>();
            objCount = renderers.Length;
            for(int i=0; i < objCount; i++)
            {
                var r = renderers[i];
                min.x = Mathf.Min(r.transform.position.x, min.x);
                min.y = Mathf.Min(r.transform.position.y, min.y);
                max.x = Mathf.Max(r.transform.position.x, max.x);
                max.y = Mathf.Max(r.transform.position.y, max.y);
            }

            // In play mode each top-level group shifts so the minimum corner lands at the origin,
            // e.g. min (-3,2) and max (7,9) give a rect from (0,0) to (10,7).
            if(Application.isPlaying)
            {
                foreach(Transform t in root)
                {
                    var p = t.transform.position - new Vector3(min.x, min.y, 0);
                    t.transform.position = p;
                }
                max.x -= min.x;
                min.x = 0;
                max.y -= min.y;
                min.y = 0;
            }

            outRect = new Rect();            
            outRect.xMin = min.x;
            outRect.yMin = min.y;
            outRect.xMax = max.x;
            outRect.yMax = max.y;
        }
    }

    static public void CalcCameraOrthoSize(Camera cam, ref Rect rect)
    {
        // Example: a 20x10 rect has aspect 2, and a 16:9 camera gives adjust ≈ 1.125, so the size
        // is 5×1.125 + 2×1.125 ≈ 7.875. A rect narrower than the camera keeps adjust at 1.
        var screenAspect = rect.width/rect.height;
        var cameraAspect = cam.aspect;
        var adjust       = Mathf.Max(screenAspect/cameraAspect, 1);
        cam.transform.position = new Vector3(rect.center.x, rect.center.y, -10);
        cam.orthographicSize = ((rect.height*0.5f)*adjust)+(2*adjust);                            
    }
}

[System.Serializable]
[DisallowMultipleComponent]
[RequireComponent(typeof(StageSetObjectSnapOption))]
public class StageSetObject : MonoBehaviour
{
    public StageSetObjectData data;
    public UnityAction onCreate;

    public void OnCreate()
    {
        // onCreate is assigned by other components; an object with no listener simply skips.
        if(onCreate==null) return;

        onCreate.Invoke();
    }
}

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class StageSetObjectSnapOption : MonoBehaviour
{
}
