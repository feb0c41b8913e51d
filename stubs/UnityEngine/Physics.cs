// Stands in for Unity's physics: colliders with world bounds, scene queries, layers and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>World-space axis-aligned bounds, from the collider's shape and its transform.</summary>
		public virtual Bounds bounds { get { return BoxAround(Vector3.zero, Vector3.zero); } }

		// Bounds of a local box (center, size) carried through the transform: the box around its 8 world corners.
		protected Bounds BoxAround(Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return BoxAround(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;	// 0 x, 1 y, 2 z

		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * radius * 2f;
				size[direction] = Mathf.Max(height, radius * 2f);
				return BoxAround(center, size);
			}
		}
	}

	public class Rigidbody : Component
	{
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the project's own.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Terrain", "UILayout" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class Physics
	{
		public const int AllLayers = -1;
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Enabled colliders of active scene objects whose layer is in the mask.
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					result.Add(c);
			return result;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= best)
				{
					best = d;
					hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).FindAll(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers)
		{
			// Orientation is not applied: the box is axis-aligned.
			Bounds box = new Bounds(center, halfExtents * 2f);
			return Colliders(layerMask).FindAll(c => box.Intersects(c.bounds)).ToArray();
		}

		// Pairs that overlapped at the last check, keyed by the colliders' instance ids.
		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		/// <summary>
		/// Run once per frame after FixedUpdate: every overlapping pair where one collider is a trigger gets
		/// OnTriggerEnter (new), OnTriggerStay (still) or OnTriggerExit (parted) on both objects. As in the engine,
		/// one of the two must have a Rigidbody (on its object or a parent): static colliders don't trigger each other.
		/// </summary>
		internal static void SendTriggerMessages()
		{
			List<Collider> all = Colliders(AllLayers);
			Bounds[] bounds = all.ConvertAll(c => c.bounds).ToArray();
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && (all[i].GetComponentInParent<Rigidbody>() != null || all[j].GetComponentInParent<Rigidbody>() != null) && bounds[i].Intersects(bounds[j]))
					{
						int a = all[i].GetInstanceID(), b = all[j].GetInstanceID();
						now[(Mathf.Min(a, b), Mathf.Max(a, b))] = (all[i], all[j]);
					}

			var before = touching;
			touching = now;
			foreach (var pair in now)
				Send(before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value);
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key))
					Send("OnTriggerExit", pair.Value);
		}

		static void Send(string message, (Collider a, Collider b) pair)
		{
			// A destroyed collider gets no message and sends none.
			if (pair.a == null || pair.b == null) return;
			pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
			if (pair.a != null && pair.b != null) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			touching.Clear();
		}
	}
}
