// Stand-in for the Unity engine's components that the game uses: colliders, sprites, cameras,
// the legacy Animation clip player and particle systems. The host sets what a scene file would.
using System.Collections.Generic;

namespace UnityEngine
{
	// A collider is a box around its object's world position.
	public class Collider : Behaviour, IBox
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}
	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour, IBox
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}

	internal interface IBox
	{
		Vector2 size { get; }
		bool enabled { get; }
	}
	public class BoxCollider2D : Collider2D { }

	// An asset of the game's art, known by its name only.
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Renderer : Behaviour { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public int sortingOrder;
	}

	// A clip of the given length; at its end each event is sent to the object with SendMessage.
	public class Animation : Behaviour
	{
		public float length = 1f;
		public List<string> endEvents = new List<string>();
		public bool playAutomatically;
		public bool isPlaying { get; private set; }
		float played;

		public bool Play()
		{
			isPlaying = true;
			played = 0f;
			return true;
		}

		public void Stop() { isPlaying = false; }

		internal void Enabled()
		{
			if (playAutomatically) Play();
		}

		internal void Tick()
		{
			if (!isPlaying) return;
			played += Host.FrameTime;
			if (played < length) return;
			isPlaying = false;
			foreach (string e in endEvents) gameObject.SendMessage(e);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// An orthographic camera: 100 screen pixels to a world unit, the screen's centre on its position.
	public class Camera : Behaviour
	{
		public const float PixelsPerUnit = 100f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3((world.x - p.x) * PixelsPerUnit + Screen.width / 2f, (world.y - p.y) * PixelsPerUnit + Screen.height / 2f, world.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 p = transform.position;
			return new Vector3((screen.x - Screen.width / 2f) / PixelsPerUnit + p.x, (screen.y - Screen.height / 2f) / PixelsPerUnit + p.y, p.z);
		}

		public Ray ScreenPointToRay(Vector3 screen) { return new Ray(ScreenToWorldPoint(screen)); }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
	}

	public static class Physics
	{
		// A ray along the camera's view hits the nearest enabled 3D collider under its origin.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Collider best = (Collider)Host.HitTest(ray.origin, typeof(Collider));
			if (best == null) return false;
			hit.collider = best;
			hit.transform = best.transform;
			return true;
		}
	}

	public static class Physics2D
	{
		// The enabled 2D collider under the point that is nearest the camera (lowest z).
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return (Collider2D)Host.HitTest(point, typeof(Collider2D));
		}
	}
}
