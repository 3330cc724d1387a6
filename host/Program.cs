// The start: does the Unity player's part for the game. Builds each scene's root objects when
// SceneManager.sceneLoaded names it, steps frames and reads typed commands from standard input.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	const int FPS = 60;
	static Camera s_Camera;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		string data = "./save";
		// A "--data" flag with no value after it is ignored. If the flag is given more than once,
		// the last one wins.
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data") { data = args[i + 1]; }
		}
		Directory.CreateDirectory(data);
		// Stored as an absolute path, so SaveDataManager's save.dat lands in this folder whatever
		// the working directory is.
		Application.persistentDataPath = System.IO.Path.GetFullPath(data);

		// The handler is registered before the first LoadScene so that the Boot load itself is
		// built too.
		SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);
		SceneManager.LoadScene("Boot");
		Step(1);

		string line;
		while ((line = Console.ReadLine()) != null) {
			// Everything after '#' is a comment. Blank and comment-only lines run nothing.
			int hash = line.IndexOf('#');
			string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length > 0) {
				// A missing argument or an unparsable number prints "bad command". Any other
				// exception is not caught here.
				try { Run(w); }
				catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("bad command: " + line.Trim()); }
			}
		}
		return 0;
	}

	static void Run(string[] w)
	{
		switch (w[0]) {
		case "wait":
			// Frames converts seconds to frames at 60 FPS, rounded, with at least one frame: "0.5"
			// gives 30 and "0.001" gives 1.
			Step(Frames(w[1]));
			break;
		case "tap":
			Vector3 p = new Vector3(F(w[1]), F(w[2]), 0);
			// The touch is down for exactly one frame and released on the next.
			Input.SetTouch(true, p); Step(1);
			Input.SetTouch(false, p); Step(1);
			break;
		case "hold":
			// Without x and y the hold is at the screen centre, using integer division: a width of
			// 1080 gives 540.
			Vector3 h = w.Length >= 4 ? new Vector3(F(w[2]), F(w[3]), 0) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.SetTouch(true, h); Step(Frames(w[1]));
			Input.SetTouch(false, h); Step(1);
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true); Step(1);
			Input.SetKey(KeyCode.Escape, false); Step(1);
			break;
		case "tilt":
			Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0);
			Step(1);
			break;
		case "click":
			Click(string.Join(" ", w.Skip(1)));
			break;
		case "show":
			Show();
			break;
		case "find":
			Find(w[1]);
			break;
		case "home":
			// Pauses and resumes one frame apart, as the game sees when it goes to the background
			// and back.
			EngineLoop.ApplicationPause(true); Step(1);
			EngineLoop.ApplicationPause(false); Step(1);
			break;
		case "edit":
			Edit(int.Parse(w[1]));
			break;
		default:
			Console.WriteLine("unknown command: " + w[0]);
			break;
		}
	}

	/// <summary>
	/// Invariant culture, so "1.5" parses the same on every system locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	static int Frames(string sec) { return Math.Max(1, (int)Math.Round(F(sec) * FPS)); }

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++) {
			EngineLoop.Step();
			// A quit request ends the process at once. No later command is read.
			if (Application.isQuitRequested) {
				Console.WriteLine("quit");
				Environment.Exit(0);
			}
		}
	}

	static void Click(string name)
	{
		// Matches on the button's object name or on any child Text. If several match, the last one
		// FindObjectsOfType returns wins.
		Button button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name
			|| b.GetComponentsInChildren<Text>().Any(t => t.text == name));
		if (button == null) {
			Console.WriteLine("click: no button " + name);
		} else if (UnityEngine.Object.FindObjectsOfType<EventSystem>().Any(e => !e.enabled)) {
			Console.WriteLine("click: input is off");
		} else if (!button.interactable) {
			Console.WriteLine("click: " + name + " is not interactable");
		} else {
			button.onClick.Invoke();
		}
		// One frame is stepped even when nothing is clicked, so output timing does not depend on
		// the outcome.
		Step(1);
	}

	static void Show()
	{
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) {
			Console.WriteLine(Path(t.transform) + " = " + t.text);
		}
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable)) {
			Console.WriteLine("button: " + b.name);
		}
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying)) {
			Console.WriteLine("sound: " + a.clip.name + " " + N(a.volume));
		}
		Console.WriteLine("gravity: " + N(Physics2D.gravity.x) + " " + N(Physics2D.gravity.y));
	}

	static string N(float f) { return f.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }

	// the count, then each one's name, its screen position in tap's pixels and its z rotation
	static void Find(string name)
	{
		Type type = FindType(name);
		UnityEngine.Object[] found = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
		Console.WriteLine(name + ": " + found.Length);
		foreach (Component c in found) {
			// Before any scene with a camera has loaded, positions print as 0 0.
			Vector3 p = s_Camera == null ? Vector3.zero : s_Camera.WorldToScreenPoint(c.transform.position);
			Console.WriteLine(c.name + " " + p.x.ToString("0") + " " + p.y.ToString("0") + " rot " + c.transform.eulerAngles.z.ToString("0"));
		}
	}

	// the Unity editor's part for StageSetEditor: load the stage into it, read it back, then its Start plays it
	static void Edit(int id)
	{
		StageSetEditor editor = Add<StageSetEditor>();
		editor.stageID = id;
		editor.cam = s_Camera;
		// The stage file number is zero-padded to four digits: id 12 reads "Stage/stage_0012".
		editor.SetStageSetData(JsonUtility.FromJson<StageSetData>(Resources.Load<TextAsset>("Stage/stage_" + id.ToString("0000")).text));
		foreach (StageSetObjectData o in editor.GetStageSetData().setObj) {
			Console.WriteLine(o.resPath + " " + N(o.pos.x) + " " + N(o.pos.y));
		}
		Console.WriteLine("camera: " + N(s_Camera.orthographicSize));
		// the loaded objects are the editor's view, not played: only its Start runs
		editor.Clear();
		Step(1);
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static Type FindType(string name)
	{
		// Takes the first Component type with this short name. Namespaces are not compared.
		return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
	}

	static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	static GameObject Root(string scene, string name)
	{
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + scene + "/" + name));
	}

	static void BuildScene(string scene)
	{
		Console.WriteLine("scene: " + scene);
		// Boot has no prefab roots. Its managers are plain components on new objects.
		if (scene == "Boot") {
			Add<MasterDBManager>();
			Add<SaveDataManager>();
			Add<SoundManager>();
			Add<GameFade>();
			Add<GameSceneManager>();
			Add<BootMain>();
			return;
		}
		// Every other scene needs Camera, Canvas, EventSystem and Main under
		// Resources/Scene/<scene>/. s_Camera always points at the latest scene's camera.
		Camera cam = s_Camera = Root(scene, "Camera").GetComponent<Camera>();
		Canvas canvas = Root(scene, "Canvas").GetComponent<Canvas>();
		EventSystem events = Root(scene, "EventSystem").GetComponent<EventSystem>();
		GameObject main = Root(scene, "Main");
		switch (scene) {
		case "Title":
			TitleMain title = main.GetComponent<TitleMain>();
			title.cam = cam;
			title.eventSystem = events;
			title.uiTitle = canvas.transform.Find("uiTitle").GetComponent<UISetupObject>();
			title.uiOption = canvas.transform.Find("uiOption").gameObject;
			break;
		case "StageSelect":
			StageSelectMain select = main.GetComponent<StageSelectMain>();
			select.canvas = canvas;
			select.eventSystem = events;
			select.effectCam = cam;
			// the stage detail's preview loads a stage whose gimmicks start here
			Add<StageFlagManager>();
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Object/Effect/GimmickEffectManager"));
			break;
		case "Stage":
			StageMain stage = main.GetComponent<StageMain>();
			stage.canvas = canvas;
			stage.eventSystem = events;
			stage.objStageCam = cam.gameObject;
			Add<WarpManager>();
			Add<CoinManager>();
			Add<StageFlagManager>();
			break;
		}
	}
}
