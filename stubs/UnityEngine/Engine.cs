// Stands in for the Unity engine: the frame loop, scene loading, coroutines, time, input and the
// console. Instead of drawing and playing sound it prints a line for each change a player would see
// or hear. Engine is the stand-in's own door for the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		const float FixedStep = 0.02f;
		public static TextWriter Out = Console.Out;
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static List<GameObject> Objects = new List<GameObject>();
		internal static string nextScene;
		static List<Routine> routines = new List<Routine>();
		static List<GameObject> removals = new List<GameObject>();
		static double fixedTime;
		static bool building;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public bool fixedStep;
			public double until;
		}

		/// <summary>
		/// Starts the clock anew and loads the first scene.
		/// </summary>
		public static void Start(string scene) {
			Time.now = fixedTime = 0;
			Load(scene);
		}

		/// <summary>
		/// One frame: fixed steps, Start, Update, coroutines, then removals and a scene load.
		/// </summary>
		public static void Frame(string input, float deltaTime) {
			Input.Read(input);
			Time.now += deltaTime;
			Time.deltaTime = FixedStep;
			while (fixedTime + FixedStep <= Time.now) {
				fixedTime += FixedStep;
				Resume(true);
			}
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					Call(behaviour, "OnEnable");
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy)
					Call(behaviour, "Update");
			}
			Resume(false);
			foreach (GameObject removed in removals)
				Drop(removed);
			removals.Clear();
			if (nextScene != null)
				Load(nextScene);
		}

		/// <summary>
		/// Takes a prefab out of the scene: a scene refers to it, and only its copies play.
		/// </summary>
		public static GameObject Prefab(GameObject prefab) {
			Objects.Remove(prefab);
			foreach (Transform child in prefab.transform)
				Prefab(child.gameObject);
			return prefab;
		}

		internal static void Show(GameObject shown, string what) {
			if (!building && Objects.Contains(shown))
				Out.WriteLine(shown.name + " " + what + " at " + shown.transform.position);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		internal static void Remove(GameObject removed) {
			removals.Add(removed);
		}

		static void Load(string scene) {
			nextScene = null;
			Objects.Clear();
			routines.Clear();
			removals.Clear();
			building = true;
			Scenes[scene]();
			building = false;
			Out.WriteLine("scene " + scene + " loaded");
		}

		static void Drop(GameObject removed) {
			Show(removed, "removed");
			if (!Objects.Remove(removed))
				return;
			routines.RemoveAll(r => r.owner.gameObject == removed);
			foreach (Transform child in removed.transform)
				Drop(child.gameObject);
			removed.transform.parent = null;
		}

		static void Resume(bool fixedStep) {
			foreach (Routine routine in routines.ToList()) {
				if (routines.Contains(routine) && routine.fixedStep == fixedStep && Time.now >= routine.until)
					Step(routine);
			}
		}

		static void Step(Routine routine) {
			bool more = false;
			try {
				more = routine.body.MoveNext();
			} catch (Exception e) {
				Out.WriteLine(e);
			}
			if (!more) {
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.fixedStep = routine.body.Current is WaitForFixedUpdate;
			routine.until = wait == null ? 0 : Time.now + wait.seconds;
		}

		// Like the engine, an error in a script is printed and the game goes on.
		static void Call(MonoBehaviour behaviour, string method) {
			MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				if (found != null)
					found.Invoke(behaviour, null);
			} catch (TargetInvocationException e) {
				Out.WriteLine(e.InnerException);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate {
	}

	public static class Time {
		internal static double now;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	/// <summary>
	/// One line of text is one frame's input: button and key names separated by spaces, and axes
	/// as name=value.
	/// </summary>
	public static class Input {
		static HashSet<string> down = new HashSet<string>();
		static HashSet<string> up = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Read(string line) {
			up = down;
			down = new HashSet<string>();
			axes.Clear();
			foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
				string[] axis = word.Split('=');
				if (axis.Length == 2)
					axes[axis[0]] = float.Parse(axis[1], System.Globalization.CultureInfo.InvariantCulture);
				else
					down.Add(word);
			}
		}

		public static bool GetButtonDown(string button) { return down.Contains(button); }
		public static bool GetButtonUp(string button) { return up.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

		public static float GetAxis(string axis) {
			float value;
			return axes.TryGetValue(axis, out value) ? value : 0;
		}
	}

	public static class Application {
		public static void LoadLevel(string scene) {
			Engine.nextScene = scene;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Engine.Out.WriteLine(message);
		}
	}

	public static class Mathf {
		public static float Round(float value) { return (float)Math.Round(value); }
	}

	public static class Random {
		static System.Random draw = new System.Random();

		public static int Range(int min, int max) { return draw.Next(min, max); }
	}
}
