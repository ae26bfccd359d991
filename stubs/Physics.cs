// Stand-in for Unity's cameras and physics: a perspective or orthographic Camera over the Screen, Physics.Raycast
// against BoxColliders, and Rigidbody motion by force, gravity and drag (no collisions).
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public bool orthographic;
		/// <summary>Half the height that an orthographic camera sees.</summary>
		public float orthographicSize = 5;
		public int cullingMask = -1;

		/// <summary>The enabled camera whose object is tagged MainCamera.</summary>
		public static Camera mainCamera {
			get {
				foreach (GameObject go in Engine.objects) {
					Camera cam = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && cam != null && cam.enabled && go.activeInHierarchy) return cam;
				}
				return null;
			}
		}

		/// <summary>Pixels a unit at that depth.</summary>
		float PixelsPerUnit(float depth) {
			if (orthographic) return Screen.height / 2f / orthographicSize;
			return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / depth;
		}

		/// <summary>x and y in pixels, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float k = PixelsPerUnit(d.z);
			return new Vector3(Screen.width / 2f + d.x * k, Screen.height / 2f + d.y * k, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) {
			float k = PixelsPerUnit(s.z);
			return transform.position + transform.rotation * new Vector3((s.x - Screen.width / 2f) / k, (s.y - Screen.height / 2f) / k, s.z);
		}

		public Ray ScreenPointToRay(Vector3 s) {
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Transform transform;
		public Rigidbody rigidbody;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	/// <summary>A box of the given center and size in its object's local space.</summary>
	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float distance, int layerMask) {
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		/// <summary>The nearest enabled BoxCollider on an active object whose layer is in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.objects) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 o = go.transform.InverseTransformPoint(ray.origin) - box.center;
				Vector3 d = go.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
				float tNear = 0, tFar = distance;
				int axis = -1;
				float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
				for (int i = 0; i < 3 && tNear <= tFar; i++) {
					if (Math.Abs(da[i]) < 1e-9f) {
						if (Math.Abs(oa[i]) > half[i]) tNear = float.PositiveInfinity;
						continue;
					}
					float t1 = (-half[i] - oa[i]) / da[i], t2 = (half[i] - oa[i]) / da[i];
					if (Math.Min(t1, t2) > tNear) { tNear = Math.Min(t1, t2); axis = i; }
					tFar = Math.Min(tFar, Math.Max(t1, t2));
				}
				if (tNear > tFar || (found && tNear >= hitInfo.distance)) continue;
				found = true;
				Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
				if (axis >= 0 && da[axis] > 0) n = -n;
				hitInfo = new RaycastHit {
					point = ray.origin + ray.direction * tNear, normal = go.transform.rotation * n,
					distance = tNear, transform = go.transform, rigidbody = go.rigidbody
				};
			}
			return found;
		}
	}

	/// <summary>Each frame a non-kinematic body moves by its forces, gravity and drag.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1, drag;
		public bool useGravity = true, isKinematic;
		Vector3 force;

		public void AddForce(Vector3 f) { force = force + f; }

		internal override void Step(float dt) {
			if (!isKinematic) {
				velocity = velocity + (force / mass + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
				velocity = velocity / (1 + drag * dt);
				transform.position = transform.position + velocity * dt;
			}
			force = Vector3.zero;
		}
	}
}
