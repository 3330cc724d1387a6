// Stand-in for Unity's prefab assets: reads the JSON prefab format (DESIGN.md) into an asset tree that is never in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static GameObject Load(string json)
		{
			bool was = GameObject.s_AssetMode;
			GameObject.s_AssetMode = true;
			try
			{
				var pending = new List<(object, JObject)>();
				var root = Build(JObject.Parse(json), null, pending);
				foreach (var (c, data) in pending) SetMembers(c, data, root);
				return root;
			}
			finally { GameObject.s_AssetMode = was; }
		}

		static GameObject Build(JObject j, Transform parent, List<(object, JObject)> pending)
		{
			var go = new GameObject((string)j["name"] ?? "GameObject") { m_ActiveSelf = (bool?)j["active"] ?? true };
			if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
			var claimed = new HashSet<Component>();
			foreach (JObject cj in j["components"] ?? new JArray())
			{
				var type = FindType((string)cj["type"]);
				if (type == null) { Debug.LogError("prefab " + go.name + ": no component type " + cj["type"]); continue; }
				var c = go.m_Components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
				claimed.Add(c);
				pending.Add((c, cj));
			}
			var t = go.transform;
			if (j["position"] != null) t.localPosition = (Vector3)Convert(j["position"], typeof(Vector3), go, t.localPosition);
			if (j["rotation"] != null) t.localEulerAngles = (Vector3)Convert(j["rotation"], typeof(Vector3), go, t.localEulerAngles);
			if (j["scale"] != null) t.localScale = (Vector3)Convert(j["scale"], typeof(Vector3), go, t.localScale);
			foreach (JObject ch in j["children"] ?? new JArray()) Build(ch, t, pending);
			return go;
		}

		static Type FindType(string name)
		{
			if (name == null) return null;
			if (s_Types.TryGetValue(name, out var found)) return found;
			if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Assembly-CSharp"))
				try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly))
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				found = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
				if (found != null) break;
			}
			return s_Types[name] = found;
		}

		static void SetMembers(object target, JObject data, GameObject root)
		{
			foreach (var p in data.Properties())
			{
				if (p.Name == "type") continue;
				bool set = false;
				for (var t = target.GetType(); t != null && !set; t = t.BaseType)
				{
					var f = t.GetField(p.Name, Members);
					if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root, p.Value is JObject ? f.GetValue(target) : null)); set = true; continue; }
					var prop = t.GetProperty(p.Name, Members);
					if (prop != null && prop.SetMethod != null) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, root, p.Value is JObject && prop.GetMethod != null ? prop.GetValue(target) : null)); set = true; }
				}
				if (!set) Debug.LogWarning("prefab " + root.name + ": " + target.GetType().Name + " has no member " + p.Name);
			}
		}

		// A JSON object is read into the member's current value (or a new one), so keys left out keep their defaults.
		static object Convert(JToken tok, Type t, GameObject root, object current = null)
		{
			if (tok.Type == JTokenType.Null) return null;
			if (tok.Type == JTokenType.String && typeof(Object).IsAssignableFrom(t))
			{
				string s = (string)tok;
				if (s.StartsWith("@"))
				{
					var asset = Resources.Load(s.Substring(1), t);
					if (asset == null) Debug.LogError("prefab " + root.name + ": no resource " + s);
					return asset;
				}
				var tr = s == "#" ? root.transform : root.transform.Find(s.Substring(1));
				if (tr == null) { Debug.LogError("prefab " + root.name + ": no object " + s); return null; }
				return t.IsAssignableFrom(typeof(GameObject)) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
			}
			if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (int)tok);
			if (t.IsArray)
			{
				var a = Array.CreateInstance(t.GetElementType(), tok.Count());
				int i = 0;
				foreach (var e in tok) a.SetValue(Convert(e, t.GetElementType(), root), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in tok) l.Add(Convert(e, t.GetGenericArguments()[0], root));
				return l;
			}
			if (tok is JObject o)
			{
				var v = current ?? Clone.NewInstance(t);
				SetMembers(v, o, root);
				return v;
			}
			return tok.ToObject(t);
		}
	}
}
