// Stand-in for Unity's renderers, colliders, rigidbodies and Physics (UnityEngine): not simulated, they keep their values; no ray hits anything.
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows;
		public Material material, sharedMaterial;
		public Material[] materials = new Material[0], sharedMaterials = new Material[0];
		public int sortingOrder;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), transform.lossyScale * (2 * radius));
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		bool sleeping;
		public void Sleep() => sleeping = true;
		public void WakeUp() => sleeping = false;
		public bool IsSleeping() => sleeping;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (mode == ForceMode.VelocityChange) velocity += force; else if (mode == ForceMode.Impulse) velocity += force / mass; }
		public void MovePosition(Vector3 position) => transform.position = position;
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Vector3 relativeVelocity { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity) { hit = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity) { hit = default; return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity) => new RaycastHit[0];
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
	}
}
