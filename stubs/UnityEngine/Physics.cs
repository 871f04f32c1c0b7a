// Stand-in for Unity's physics, plain: colliders are boxes around their transform, the
// CharacterController moves with the floor at y = 0, raycasts test collider bounds (triggers
// included, not one the ray starts in). No rigid-body simulation.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true, isTrigger;
		public Vector3 center, size = Vector3.one;
		public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { public float radius = 0.5f; public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * radius * 2f); } } }
	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f * s.x, height * s.y, radius * 2f * s.z)); } }
	}
	public class MeshCollider : Collider { }
	/// <summary>Holds its settings; a force changes the velocity by force/mass over one physics step.</summary>
	public class Rigidbody : Component {
		public bool isKinematic, useGravity = true;
		public float mass = 1f;
		public Vector3 velocity, angularVelocity;
		public void AddForce(Vector3 f) { if (!isKinematic) velocity += f / mass * Time.fixedDeltaTime; }
		public void AddRelativeTorque(Vector3 t) { if (!isKinematic) angularVelocity += transform.rotation * t / mass * Time.fixedDeltaTime; }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }
	}

	[System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public class CharacterController : Collider {
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
		public CollisionFlags collisionFlags;
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f * s.x, height * s.y, radius * 2f * s.z)); } }
		/// <summary>Moves by the motion; the floor at y = 0 stops a fall and grounds the controller.</summary>
		public CollisionFlags Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			collisionFlags = CollisionFlags.None;
			if (p.y <= 0f) { p.y = 0f; collisionFlags = CollisionFlags.Below; }
			velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
			transform.position = p;
			return collisionFlags;
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		static IEnumerable<Collider> Colliders(int mask) {
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy && (mask & (1 << go.layer)) != 0)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) yield return c;
		}
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		/// <summary>Once a frame: a moving collider (on a CharacterController's or a Rigidbody's object)
		/// whose bounds overlap a trigger's, or a trigger's overlapping another collider's, sends
		/// OnTriggerEnter, then OnTriggerStay each frame, then OnTriggerExit, to both objects.</summary>
		internal static void TriggerPass() {
			List<Collider> all = new List<Collider>(Colliders(~0));
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider m in all) {
				if (m.GetComponent<CharacterController>() == null && m.attachedRigidbody == null) continue;
				Bounds mb = m.bounds;
				foreach (Collider o in all)
					if (o.gameObject != m.gameObject && (o.isTrigger || m.isTrigger) && mb.Intersects(o.bounds) && !now.Contains((o, m))) now.Add((m, o));
			}
			foreach ((Collider a, Collider b) in now) {
				if (!a.enabled || !b.enabled) continue;
				string msg = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				if (!a.destroyed && a.gameObject.activeInHierarchy) a.gameObject.SendMessage(msg, b, SendMessageOptions.DontRequireReceiver);
				if (!b.destroyed && b.gameObject.activeInHierarchy) b.gameObject.SendMessage(msg, a, SendMessageOptions.DontRequireReceiver);
			}
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b))) {
					if (!a.destroyed && a.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
					if (!b.destroyed && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			// As in Unity: triggers are hit too, and a collider the ray starts inside is not.
			foreach (Collider c in Colliders(layerMask))
				if (!c.bounds.Contains(origin) && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hit.distance)) {
					found = true;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
				}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out RaycastHit h, maxDistance, DefaultRaycastLayers); }
	}
}
