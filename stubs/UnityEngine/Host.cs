// Stand-in for the Unity engine's frame loop: the host (player/ or a test) builds a scene's
// objects, calls StartScene, then Frame for every frame. Awake, Start, Update, coroutines,
// animations, OnMouse messages and level loads run here, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Each frame advances time by exactly this step, so timings are fixed per frame. In Unity,
		/// frame time varies.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly HashSet<Component> Started = new HashSet<Component>();
		internal static bool Running;
		internal static int FrameCount;
		static string pendingLevel;
		static GameObject mouseTarget;

		// Builds the named scene; set by the host.
		public static Action<string> LoadScene;

		public static IEnumerable<GameObject> SceneObjects { get { return Objects; } }

		// Ends the scene that runs (its objects compare equal to null from now on) and resets level time.
		public static void NewScene(string name)
		{
			foreach (GameObject go in Objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Objects = new List<GameObject>();
			Coroutines = new List<Coroutine>();
			Started.Clear();
			Running = false;
			pendingLevel = null;
			mouseTarget = null;
			Time.timeSinceLevelLoad = 0f;
			Application.loadedLevelName = name;
		}

		// Awake for every component on an active object, in creation order.
		public static void StartScene()
		{
			Running = true;
			foreach (GameObject go in Objects.ToArray())
				if (go.activeInHierarchy) AwakeObject(go);
		}

		public static void Frame()
		{
			FrameCount++;
			Time.timeSinceLevelLoad += FrameTime;
			Input.BeginFrame();
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.enabled && Started.Add(b)) Call(b, "Start");
			}
			MouseMessages();
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.enabled && !c.destroyed) Call(b, "Update");
			}
			foreach (Coroutine co in Coroutines.ToArray())
				if (!co.Done && co.LastFrame != FrameCount) co.Step();
			Coroutines.RemoveAll(c => c.Done);
			foreach (GameObject go in Objects.ToArray())
				if (go.activeInHierarchy) go.GetComponent<Animation>()?.Tick();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				NewScene(level);
				LoadScene?.Invoke(level);
			}
		}

		public static void Frames(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
		}

		// Sends every MonoBehaviour in the scene the message, as Unity does for application events.
		public static void Broadcast(string method, object value)
		{
			foreach (GameObject go in Objects.ToArray())
				if (go.activeInHierarchy) go.SendMessage(method, value);
		}

		internal static void RequestLoad(string level) { pendingLevel = level; }

		static void MouseMessages()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Component hit = HitTest(Camera.main.ScreenToWorldPoint(Input.mousePosition), typeof(Behaviour));
				mouseTarget = hit == null ? null : hit.gameObject;
				mouseTarget?.SendMessage("OnMouseDown");
			}
			else if (Input.GetMouseButton(0) && mouseTarget != null) mouseTarget.SendMessage("OnMouseDrag");
			if (Input.GetMouseButtonUp(0) && mouseTarget != null)
			{
				mouseTarget.SendMessage("OnMouseUp");
				mouseTarget = null;
			}
		}

		// The enabled collider (2D or 3D) of an active object under the point, nearest the camera.
		public static Component HitTest(Vector3 point, Type kind)
		{
			Component best = null;
			foreach (GameObject go in Objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is IBox box) || !box.enabled || !kind.IsInstanceOfType(c)) continue;
					Vector3 p = go.transform.position;
					// Only the plain box size around the object's position counts. Unlike Unity,
					// the object's scale and rotation do not change the area that is hit.
					if (Math.Abs(point.x - p.x) > box.size.x / 2 || Math.Abs(point.y - p.y) > box.size.y / 2) continue;
					if (best == null || p.z < best.transform.position.z) best = c;
				}
			}
			return best;
		}

		internal static void AwakeObject(GameObject go)
		{
			if (!go.awakened)
			{
				go.awakened = true;
				foreach (Component c in go.components.ToArray()) Awake(c);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) AwakeObject(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		internal static void Activated(GameObject go)
		{
			if (Running) AwakeObject(go);
			foreach (GameObject o in Objects)
				if (o.activeInHierarchy && IsUnder(o, go)) o.GetComponent<Animation>()?.Enabled();
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (Coroutine co in Coroutines)
				if (IsUnder(co.Owner.gameObject, go)) co.Done = true;
		}

		static bool IsUnder(GameObject o, GameObject root)
		{
			for (Transform t = o.transform; t != null; t = t.parent)
				if (t.gameObject == root) return true;
			return false;
		}

		static void Call(Component c, string method)
		{
			MethodInfo m = FindMethod(c.GetType(), method, 0);
			if (m == null) return;
			object result = m.Invoke(c, null);
			if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
		}

		// The most derived method of that name and parameter count, whatever its visibility.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) return m;
			return null;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		readonly IEnumerator routine;
		internal bool Done;
		internal int LastFrame;
		object waitingFor;
		float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			this.routine = routine;
		}

		internal void Step()
		{
			LastFrame = Host.FrameCount;
			if (waitingFor is Coroutine co && !co.Done) return;
			if (waitingFor is WWW www && !www.isDone) return;
			if (waitingFor is WaitForSeconds && Time.timeSinceLevelLoad < until) return;
			waitingFor = null;
			if (Done || Owner.destroyed) { Done = true; return; }
			if (!routine.MoveNext()) { Done = true; return; }
			waitingFor = routine.Current;
			if (waitingFor is WaitForSeconds w) until = Time.timeSinceLevelLoad + w.seconds;
		}
	}
}
