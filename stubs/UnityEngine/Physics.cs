// Stand-in for the game engine's physics (UnityEngine): rigid bodies that integrate the forces and
// torques they are given each fixed step, box, sphere and mesh colliders, raycasts, trigger
// messages and simple solid contacts that push bodies out and send collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public float maxAngularVelocity = 7f;
		Vector3 m_velocity;
		Vector3 m_angularVelocity;
		[NonSerialized] Vector3 m_force;
		[NonSerialized] Vector3 m_torque;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }

		/// <summary>World-space angular velocity in radians per second.</summary>
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }

		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }

		public void AddForce (Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: m_force += force; break;
			case ForceMode.Acceleration: m_force += force * mass; break;
			case ForceMode.Impulse: m_velocity += force / mass; break;
			default: m_velocity += force; break;
			}
		}

		/// <summary>The force, plus the torque it makes about the body's position.</summary>
		public void AddForceAtPosition (Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce (force, mode);
			// This stub takes the torque about transform.position. Unity takes it about the body's
			// world centre of mass, which can sit elsewhere.
			AddTorque (Vector3.Cross (position - transform.position, force), mode);
		}

		public void AddTorque (Vector3 torque) { AddTorque (torque, ForceMode.Force); }

		// The body turns as a unit sphere of its mass would.
		public void AddTorque (Vector3 torque, ForceMode mode)
		{
			// This stub uses one inertia of 0.4 times the mass for every axis. Unity derives an
			// inertia tensor from the shapes and placement of the attached colliders.
			float inertia = 0.4f * mass;
			switch (mode) {
			case ForceMode.Force: m_torque += torque; break;
			case ForceMode.Acceleration: m_torque += torque * inertia; break;
			case ForceMode.Impulse: m_angularVelocity += torque / inertia; break;
			default: m_angularVelocity += torque; break;
			}
		}

		public void AddRelativeTorque (Vector3 torque, ForceMode mode) { AddTorque (transform.rotation * torque, mode); }
		public void AddRelativeTorque (float x, float y, float z) { AddRelativeTorque (new Vector3 (x, y, z), ForceMode.Force); }

		internal void Integrate (float dt)
		{
			if (isKinematic) {
				m_force = m_torque = Vector3.zero;
				return;
			}
			Vector3 acceleration = m_force / mass + (useGravity ? Physics.gravity : Vector3.zero);
			m_velocity = (m_velocity + acceleration * dt) / (1f + drag * dt);
			m_angularVelocity = (m_angularVelocity + m_torque / (0.4f * mass) * dt) / (1f + angularDrag * dt);
			if (m_angularVelocity.magnitude > maxAngularVelocity)
				m_angularVelocity = m_angularVelocity.normalized * maxAngularVelocity;
			m_force = m_torque = Vector3.zero;
			Transform t = transform;
			t.position = t.position + m_velocity * dt;
			float turn = m_angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 1e-6f)
				t.rotation = Quaternion.AngleAxis (turn, m_angularVelocity) * t.rotation;
		}

		internal override void OnAttach () { Physics.s_bodies.Add (this); }
		internal override void OnDetach () { Physics.s_bodies.Remove (this); }
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		/// <summary>The rigid body this collider moves with, on its object or a parent.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody> (); } }

		/// <summary>World-space box around the collider.</summary>
		public abstract Bounds bounds { get; }

		internal bool Active { get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; } }

		/// <summary>The ray against this collider alone.</summary>
		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default (RaycastHit);
			return Active && RayHit (ray, maxDistance, out hitInfo);
		}

		// Distance along the ray to the first hit, or false; rays starting inside a solid miss it.
		internal abstract bool RayHit (Ray ray, float maxDistance, out RaycastHit hit);

		// How far the collider reaches from its centre along a unit direction, for contacts.
		internal abstract float SupportRadius (Vector3 direction);
		internal abstract Vector3 Center { get; }

		internal override void OnAttach () { Physics.s_colliders.Add (this); }
		internal override void OnDetach () { Physics.s_colliders.Remove (this); }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 Center { get { return transform.TransformPoint (center); } }

		Vector3 HalfExtents { get { return Vector3.Scale (size * 0.5f, Abs (transform.lossyScale)); } }

		static Vector3 Abs (Vector3 v) { return new Vector3 (Math.Abs (v.x), Math.Abs (v.y), Math.Abs (v.z)); }

		public override Bounds bounds {
			get {
				Quaternion r = transform.rotation;
				Vector3 e = HalfExtents;
				Vector3 ax = Abs (r * Vector3.right) * e.x, ay = Abs (r * Vector3.up) * e.y, az = Abs (r * Vector3.forward) * e.z;
				return new Bounds (Center, (ax + ay + az) * 2f);
			}
		}

		internal override float SupportRadius (Vector3 d)
		{
			Quaternion r = transform.rotation;
			Vector3 e = HalfExtents;
			return Math.Abs (Vector3.Dot (d, r * Vector3.right)) * e.x + Math.Abs (Vector3.Dot (d, r * Vector3.up)) * e.y + Math.Abs (Vector3.Dot (d, r * Vector3.forward)) * e.z;
		}

		internal override bool RayHit (Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default (RaycastHit);
			Quaternion inv = Quaternion.Inverse (transform.rotation);
			Vector3 o = inv * (ray.origin - Center), d = inv * ray.direction, e = HalfExtents;
			float tmin = 0f, tmax = maxDistance;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (d [i]) < 1e-9f) {
					if (o [i] < -e [i] || o [i] > e [i])
						return false;
					continue;
				}
				float t1 = (-e [i] - o [i]) / d [i], t2 = (e [i] - o [i]) / d [i];
				float s = -1f;
				if (t1 > t2) {
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tmin) {
					tmin = t1;
					axis = i;
					sign = s;
				}
				tmax = Math.Min (tmax, t2);
				if (tmin > tmax)
					return false;
			}
			if (axis < 0)
				return false;
			Vector3 n = Vector3.zero;
			n [axis] = sign;
			hit = new RaycastHit { point = ray.GetPoint (tmin), normal = transform.rotation * n, distance = tmin, collider = this };
			return true;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 Center { get { return transform.TransformPoint (center); } }

		float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			}
		}

		public override Bounds bounds { get { return new Bounds (Center, Vector3.one * WorldRadius * 2f); } }

		internal override float SupportRadius (Vector3 direction) { return WorldRadius; }

		internal override bool RayHit (Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default (RaycastHit);
			Vector3 oc = ray.origin - Center;
			float r = WorldRadius;
			float c = oc.sqrMagnitude - r * r;
			if (c <= 0f)
				return false;
			float b = Vector3.Dot (oc, ray.direction);
			float disc = b * b - c;
			if (b > 0f || disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt (disc);
			if (t > maxDistance)
				return false;
			Vector3 p = ray.GetPoint (t);
			hit = new RaycastHit { point = p, normal = (p - Center).normalized, distance = t, collider = this };
			return true;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		[NonSerialized] Vector3[] m_world;
		[NonSerialized] Bounds m_worldBounds;
		[NonSerialized] (Mesh, int, Vector3, Quaternion, Vector3) m_key;

		internal override Vector3 Center { get { return bounds.center; } }
		internal override float SupportRadius (Vector3 direction) { return 0f; }

		public override Bounds bounds {
			get {
				World ();
				return m_worldBounds;
			}
		}

		// The mesh's vertices in world space, kept while the mesh and the transform stay the same.
		Vector3[] World ()
		{
			if (sharedMesh == null)
				return m_world = new Vector3[0];
			Transform t = transform;
			var key = (sharedMesh, sharedMesh.m_version, t.position, t.rotation, t.lossyScale);
			if (m_world != null && key.Equals (m_key))
				return m_world;
			Vector3[] local = sharedMesh.m_vertices;
			m_world = new Vector3[local.Length];
			Bounds b = new Bounds (local.Length > 0 ? t.TransformPoint (local [0]) : t.position, Vector3.zero);
			for (int i = 0; i < local.Length; i++) {
				m_world [i] = t.TransformPoint (local [i]);
				b.Encapsulate (m_world [i]);
			}
			m_worldBounds = b;
			m_key = key;
			return m_world;
		}

		internal IEnumerable<int> Triangles (Bounds near)
		{
			Vector3[] v = World ();
			int[] tris = sharedMesh == null ? new int[0] : sharedMesh.m_triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Bounds tb = new Bounds (v [tris [i]], Vector3.zero);
				tb.Encapsulate (v [tris [i + 1]]);
				tb.Encapsulate (v [tris [i + 2]]);
				if (tb.Intersects (near))
					yield return i;
			}
		}

		internal void Triangle (int i, out Vector3 a, out Vector3 b, out Vector3 c)
		{
			int[] tris = sharedMesh.m_triangles;
			a = m_world [tris [i]];
			b = m_world [tris [i + 1]];
			c = m_world [tris [i + 2]];
		}

		/// <summary>Front faces only: those whose vertices run clockwise seen from the ray.</summary>
		internal override bool RayHit (Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default (RaycastHit);
			Bounds reach = new Bounds (ray.origin, Vector3.zero);
			reach.Encapsulate (ray.GetPoint (Math.Min (maxDistance, 1e6f)));
			bool found = false;
			foreach (int i in Triangles (reach)) {
				Triangle (i, out Vector3 a, out Vector3 b, out Vector3 c);
				Vector3 e1 = b - a, e2 = c - a;
				Vector3 n = Vector3.Cross (e1, e2);
				if (Vector3.Dot (n, ray.direction) >= 0f)
					continue;
				Vector3 p = Vector3.Cross (ray.direction, e2);
				float det = Vector3.Dot (e1, p);
				if (Math.Abs (det) < 1e-12f)
					continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot (s, p) / det;
				if (u < 0f || u > 1f)
					continue;
				Vector3 q = Vector3.Cross (s, e1);
				float w = Vector3.Dot (ray.direction, q) / det;
				if (w < 0f || u + w > 1f)
					continue;
				float dist = Vector3.Dot (e2, q) / det;
				if (dist < 0f || dist > maxDistance || (found && dist >= hit.distance))
					continue;
				found = true;
				hit = new RaycastHit { point = ray.GetPoint (dist), normal = n.normalized, distance = dist, collider = this, triangleIndex = i / 3 };
			}
			return found;
		}

		internal static Vector3 ClosestOnTriangle (Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot (ab, ap), d2 = Vector3.Dot (ac, ap);
			if (d1 <= 0f && d2 <= 0f) return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot (ab, bp), d4 = Vector3.Dot (ac, bp);
			if (d3 >= 0f && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot (ab, cp), d6 = Vector3.Dot (ac, cp);
			if (d6 >= 0f && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && (d4 - d3) >= 0f && (d5 - d6) >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float denom = 1f / (va + vb + vc);
			return a + ab * (vb * denom) + ac * (vc * denom);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Box and sphere hits leave triangleIndex at 0 in this stub. Unity reports -1 when the
		/// collider hit is not a MeshCollider.
		/// </summary>
		public int triangleIndex { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3 (0f, -9.81f, 0f);

		internal static readonly List<Rigidbody> s_bodies = new List<Rigidbody> ();
		internal static readonly List<Collider> s_colliders = new List<Collider> ();
		static readonly bool[,] s_ignoredLayers = new bool[32, 32];

		/// <summary>The project's layer collision matrix: colliders of the two layers pass through each other unseen.</summary>
		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			s_ignoredLayers [layer1, layer2] = s_ignoredLayers [layer2, layer1] = ignore;
		}

		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)> ();

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast (new Ray (origin, direction), out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo) { return Raycast (ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) { return Raycast (ray, out hitInfo, distance, DefaultRaycastLayers); }

		/// <summary>The nearest collider on a layer of the mask that the ray meets within distance.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default (RaycastHit);
			bool found = false;
			foreach (Collider c in s_colliders.ToArray ()) {
				if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (c.RayHit (ray, found ? hitInfo.distance : distance, out RaycastHit hit)) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		/// <summary>One fixed step: moves the bodies, then sends trigger and collision messages.</summary>
		internal static void Simulate (float dt)
		{
			foreach (Rigidbody body in s_bodies.ToArray ())
				if (!body.m_destroyed && body.gameObject.activeInHierarchy)
					body.Integrate (dt);

			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();
			Collider[] all = s_colliders.FindAll (c => c.Active).ToArray ();
			Rigidbody[] bodies = Array.ConvertAll (all, c => c.attachedRigidbody);
			for (int i = 0; i < all.Length; i++) {
				Rigidbody bodyA = bodies [i];
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all [i], b = all [j];
					Rigidbody bodyB = bodies [j];
					if ((bodyA == null && bodyB == null) || bodyA == bodyB || s_ignoredLayers [a.gameObject.layer, b.gameObject.layer] || !a.bounds.Intersects (b.bounds))
						continue;
					if (!Contact (a, b, out Vector3 point, out Vector3 normal, out float depth))
						continue;
					touching.Add ((a, b));
					if (a.isTrigger || b.isTrigger)
						continue;
					// In this stub, each free body is moved out by the full depth with no friction
					// or bounce, so two free bodies end up 2 × depth further apart. Unity's solver
					// shares the correction between bodies by mass and applies the colliders'
					// friction and bounciness.
					Push (bodyA, normal, depth);
					Push (bodyB, -normal, depth);
					// Only OnCollisionEnter is ever sent, on the first step a solid pair touches.
					// Unity also sends OnCollisionStay while the pair keeps touching and
					// OnCollisionExit when it parts.
					if (!s_touching.Contains ((a, b))) {
						Vector3 relative = (bodyA == null ? Vector3.zero : bodyA.velocity) - (bodyB == null ? Vector3.zero : bodyB.velocity);
						SendCollision (a, b, point, normal, relative);
						SendCollision (b, a, point, -normal, -relative);
					}
				}
			}
			HashSet<(Collider, Collider)> before = s_touching;
			s_touching = touching;
			foreach ((Collider a, Collider b) pair in touching)
				if (pair.a.isTrigger || pair.b.isTrigger)
					SendTrigger (pair, before.Contains (pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider a, Collider b) pair in before)
				if (!touching.Contains (pair) && (pair.a.isTrigger || pair.b.isTrigger))
					SendTrigger (pair, "OnTriggerExit");
		}

		// Moves a free body out of the contact and takes away its speed into the surface.
		static void Push (Rigidbody body, Vector3 normal, float depth)
		{
			if (body == null || body.isKinematic)
				return;
			body.transform.position = body.transform.position + normal * depth;
			float into = Vector3.Dot (body.velocity, normal);
			if (into < 0f)
				body.velocity = body.velocity - normal * into;
		}

		static void SendTrigger ((Collider a, Collider b) pair, string message)
		{
			Deliver (pair.a, message, pair.b);
			Deliver (pair.b, message, pair.a);
		}

		static void SendCollision (Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relative)
		{
			Collision collision = new Collision {
				collider = other,
				relativeVelocity = relative,
				contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } },
			};
			Deliver (self, "OnCollisionEnter", collision);
		}

		// To the collider's object, and to its body's object when that is another one.
		static void Deliver (Collider self, string message, object argument)
		{
			if (self.m_destroyed)
				return;
			self.gameObject.SendMessage (message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				body.gameObject.SendMessage (message, argument, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Whether two colliders overlap; the normal points from b towards a. Boxes against boxes
		/// use their world boxes; a mesh counts as its triangles.
		/// </summary>
		static bool Contact (Collider a, Collider b, out Vector3 point, out Vector3 normal, out float depth)
		{
			point = normal = Vector3.zero;
			depth = 0f;
			// Two mesh colliders never touch in this stub. In Unity, a mesh collider marked convex
			// collides with other mesh colliders, but this MeshCollider has no convex setting.
			if (a is MeshCollider && b is MeshCollider)
				return false;
			if (a is MeshCollider ma) {
				bool hit = MeshContact (ma, b, out point, out normal, out depth);
				normal = -normal;
				return hit;
			}
			if (b is MeshCollider mb)
				return MeshContact (mb, a, out point, out normal, out depth);
			Vector3 d = a.Center - b.Center;
			// This stub measures a sphere against a box along the line between their centres,
			// using the box's full reach in that direction. Unity measures to the box's nearest
			// point instead. For example, with a box of half size 1 and a sphere of radius 0.55 at
			// (1.6, 1, 0), the true gap is 0.6 and Unity reports no touch, while here the reach of
			// 1.93 against a distance of 1.89 reports a touch.
			if (a is SphereCollider || b is SphereCollider) {
				Vector3 dir = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
				float reach = a.SupportRadius (dir) + b.SupportRadius (dir);
				float dist = Vector3.Dot (d, dir);
				if (dist >= reach)
					return false;
				normal = dir;
				depth = reach - dist;
				point = b.Center + dir * b.SupportRadius (dir);
				return true;
			}
			Bounds ba = a.bounds, bb = b.bounds;
			if (!ba.Intersects (bb))
				return false;
			depth = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float overlap = Math.Min (ba.max [i], bb.max [i]) - Math.Max (ba.min [i], bb.min [i]);
				if (overlap < depth) {
					depth = overlap;
					normal = Vector3.zero;
					normal [i] = d [i] >= 0 ? 1f : -1f;
				}
			}
			point = (ba.center + bb.center) * 0.5f;
			return true;
		}

		// The deepest contact of a box or sphere with the mesh's triangles; normal away from the mesh.
		static bool MeshContact (MeshCollider mesh, Collider shape, out Vector3 point, out Vector3 normal, out float depth)
		{
			point = normal = Vector3.zero;
			depth = 0f;
			Vector3 c = shape.Center;
			bool found = false;
			foreach (int i in mesh.Triangles (shape.bounds)) {
				mesh.Triangle (i, out Vector3 ta, out Vector3 tb, out Vector3 tc);
				Vector3 q = MeshCollider.ClosestOnTriangle (c, ta, tb, tc);
				Vector3 off = c - q;
				Vector3 n = off.sqrMagnitude > 1e-12f ? off.normalized : Vector3.Cross (tb - ta, tc - ta).normalized;
				float pen = shape.SupportRadius (n) - off.magnitude;
				if (pen > 0f && pen > depth) {
					found = true;
					depth = pen;
					normal = n;
					point = q;
				}
			}
			return found;
		}
	}
}
