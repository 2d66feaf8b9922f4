// Stand-in for the Unity engine, not the engine itself: box colliders with trigger messages,
// falling rigidbodies and raycasts, as the game's scripts call them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Half => Vector3.Scale(transform.lossyScale, size) / 2;

		// The world box: its centre and its extent along each world axis.
		internal (Vector3 c, Vector3 e) Bounds()
		{
			Quaternion r = transform.rotation;
			Vector3 h = Half, a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), d = r * new Vector3(0, 0, h.z);
			return (transform.TransformPoint(center), new Vector3(Mathf.Abs(a.x) + Mathf.Abs(b.x) + Mathf.Abs(d.x),
				Mathf.Abs(a.y) + Mathf.Abs(b.y) + Mathf.Abs(d.y), Mathf.Abs(a.z) + Mathf.Abs(b.z) + Mathf.Abs(d.z)));
		}
	}

	public enum ForceMode { Force, Impulse }

	public enum RigidbodyConstraints { None, FreezeRotationX = 16, FreezeRotationZ = 64 }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 worldCenterOfMass => transform.position;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force * (mode == ForceMode.Impulse ? 1 : Time.deltaTime) / mass;
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public static class Physics
	{
		/// <summary>
		/// Read-only here and fixed at -9.81 on y, whereas Unity's Physics.gravity can be set.
		/// </summary>
		public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<long> touching = new HashSet<long>();

		static BoxCollider[] Colliders() => Engine.objects.Where(g => g.alive && g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.alive).ToArray();

		/// <summary>
		/// Moves the bodies, then sends OnTriggerEnter to the scripts of both objects when two
		/// colliders, one of them a trigger, begin to overlap.
		/// </summary>
		internal static void Simulate()
		{
			foreach (Rigidbody b in Engine.objects.Where(g => g.alive && g.activeInHierarchy).Select(g => g.rigidbody).Where(b => b && !b.isKinematic).ToArray())
			{
				if (b.useGravity)
					b.velocity += gravity * Time.deltaTime;
				b.transform.position += b.velocity * Time.deltaTime;
			}
			BoxCollider[] cols = Colliders();
			var boxes = cols.Select(c => c.Bounds()).ToArray();
			var now = new HashSet<long>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Vector3 d = boxes[i].c - boxes[j].c, e = boxes[i].e + boxes[j].e;
					// Pairs count whenever one side is a trigger, even with no Rigidbody on either
					// object, whereas Unity sends OnTriggerEnter only when one of the pair has a
					// Rigidbody.
					if ((cols[i].isTrigger || cols[j].isTrigger) && Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y && Mathf.Abs(d.z) < e.z)
					{
						long key = (long)System.Math.Min(cols[i].id, cols[j].id) << 32 | (uint)System.Math.Max(cols[i].id, cols[j].id);
						now.Add(key);
						if (!touching.Contains(key))
							enter.Add((cols[i], cols[j]));
					}
				}
			touching = now;
			foreach ((Collider a, Collider b) in enter)
			{
				Tell(a, b);
				Tell(b, a);
			}
		}

		static void Tell(Collider to, Collider other)
		{
			if (to.alive && to.gameObject.activeInHierarchy)
				foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().Where(m => m.awoken && m.alive && m.enabled).ToArray())
					Engine.Send(m, "OnTriggerEnter", other);
		}

		/// <summary>The nearest box collider on the mask's layers along the ray.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default;
			bool found = false;
			Vector3 dir = direction.normalized;
			foreach (BoxCollider c in Colliders().Where(c => (1 << c.gameObject.layer & layerMask) != 0))
			{
				Quaternion inv = Quaternion.Inverse(c.transform.rotation);
				Vector3 o = inv * (origin - c.transform.TransformPoint(c.center)), v = inv * dir, h = c.Half;
				// A ray that starts inside a box keeps near at 0 and hits it at distance 0,
				// whereas Unity's Raycast does not detect a collider the ray starts inside.
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, vi = i == 0 ? v.x : i == 1 ? v.y : v.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
					if (Mathf.Abs(vi) < 1e-8f)
					{
						if (Mathf.Abs(oi) > hi)
							near = far + 1;
						continue;
					}
					float t1 = (-hi - oi) / vi, t2 = (hi - oi) / vi;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= far && (!found || near < hit.distance))
				{
					found = true;
					hit = new RaycastHit { distance = near };
				}
			}
			return found;
		}
	}
}
