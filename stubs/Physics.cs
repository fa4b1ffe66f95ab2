// Stand-in for the Unity engine: colliders as boxes in world space, rays and rigid bodies.
using System;

namespace UnityEngine {
	/// <summary>An axis-aligned box of the given size around center, in the object's space.</summary>
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>
		/// The box keeps to the world axes and ignores the object's rotation, unlike Unity, where a
		/// BoxCollider turns with its Transform.
		/// </summary>
		internal Vector3 Min { get { return transform.TransformPoint(center) - size / 2; } }
		internal Vector3 Max { get { return transform.TransformPoint(center) + size / 2; } }
		internal bool Overlaps(Collider o) {
			Vector3 a = Min, b = Max, c = o.Min, d = o.Max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
		internal bool Contains(Vector3 p) {
			Vector3 a = Min, b = Max;
			return p.x > a.x && p.x < b.x && p.y > a.y && p.y < b.y && p.z > a.z && p.z < b.z;
		}
	}

	public sealed class BoxCollider : Collider { }

	public sealed class CharacterController : Collider {
		public Vector3 velocity { get; private set; }
		public void Move(Vector3 motion) {
			// Moves the full motion without meeting any collider, whereas Unity's
			// CharacterController stops or slides along the colliders in its way.
			transform.position += motion;
			if (Time.deltaTime > 0) velocity = motion / Time.deltaTime;
		}
	}

	public sealed class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public bool isKinematic { get; set; }
		/// <summary>A force held for one fixed step.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) {
			// Only velocity changes; position gives no torque and mass and isKinematic are not
			// otherwise applied, unlike Unity.
			velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider?.transform; } }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		/// <summary>The nearest active collider the ray meets; a box the ray starts in is missed.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Engine.Active<Collider>()) {
				if (!c.enabled || c.Contains(origin)) continue;
				if (Enter(c.Min, c.Max, origin, dir, out float dist, out Vector3 normal) && dist <= best) {
					best = dist;
					found = true;
					hitInfo = new RaycastHit { point = origin + dir * dist, normal = normal, collider = c };
				}
			}
			return found;
		}

		static bool Enter(Vector3 min, Vector3 max, Vector3 o, Vector3 d, out float dist, out Vector3 normal) {
			float near = 0, far = float.MaxValue;
			normal = Vector3.zero;
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z }, org = { o.x, o.y, o.z }, dr = { d.x, d.y, d.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dr[i]) < 1e-8f) {
					if (org[i] < lo[i] || org[i] > hi[i]) { dist = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - org[i]) / dr[i], t2 = (hi[i] - org[i]) / dr[i];
				float sign = -1;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1; }
				if (t1 > near) {
					near = t1;
					float[] n = { 0, 0, 0 };
					n[i] = sign;
					normal = new Vector3(n[0], n[1], n[2]);
				}
				far = Math.Min(far, t2);
				if (near > far) { dist = 0; return false; }
			}
			dist = near;
			return true;
		}
	}
}
