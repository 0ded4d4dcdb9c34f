// Stand-ins for Unity's built-in components. They hold data only: no physics, sound, animation or particles run.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] Material[] instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
		// As in Unity, material and materials give this renderer its own copies on first use.
		public Material[] materials
		{
			get
			{
				if (instanced == null || !ReferenceEquals(instanced, sharedMaterials))
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : (Material)m.CloneAsset()).ToArray();
					instanced = sharedMaterials;
				}
				return instanced.ToArray();
			}
		}
		public Material material
		{
			get { return materials.Length > 0 ? instanced[0] : null; }
			set { sharedMaterials = new[] { value }; instanced = null; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ClothRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh instanced;
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !ReferenceEquals(instanced, sharedMesh)) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); instanced = sharedMesh; }
				return sharedMesh;
			}
			set { sharedMesh = value; instanced = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2f; public Vector3 center; }
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }
	public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }
	public class TerrainCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool isKinematic;
		public float mass = 1f;
		public void WakeUp() { }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - (transform.position + centerOfMass)); }
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true, useSpring;
		public JointSpring spring;
	}

	public class InteractiveCloth : Component
	{
		public bool enabled = true;
		public Mesh mesh;
		/// <summary>
		/// An empty body: Unity's legacy cloth would attach itself to the collider, but here
		/// nothing is attached.
		/// </summary>
		public void AttachToCollider(Collider collider, bool tear = false, bool twoWayInteraction = false) { }
	}

	public class Camera : Behaviour
	{
		public static Camera current;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.camera != null && go.camera.enabled) return go.camera;
				return null;
			}
		}
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60f, depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		[NonSerialized] float endTime = float.NegativeInfinity;
		// A clip plays for its length from the call, a delay included; the stand-in makes no sound.
		public bool isPlaying { get { return clip != null && Time.time < endTime; } }
		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { endTime = clip == null ? endTime : loop ? float.PositiveInfinity : Time.time + delay + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)); }
	}

	public class AudioListener : Behaviour { }

	public class AnimationState
	{
		public float time, speed = 1f, weight;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name]
		{
			// Any name gets a new state on first read, where Unity gives null for a clip the
			// component does not have.
			get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; }
		}
		/// <summary>
		/// An empty body: Unity applies the enabled states to the object at once, but here no pose
		/// changes.
		/// </summary>
		public void Sample() { }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float emissionRate = 10f, playbackSpeed = 1f, startSize = 1f, startLifetime = 5f, startSpeed = 5f, time;
		public bool enableEmission = true;
		public int maxParticles = 1000;
		/// <summary>
		/// Fixed at zero because no particles are emitted, where Unity counts the live ones.
		/// </summary>
		public int particleCount { get { return 0; } }
	}

	public class Terrain : Component
	{
		public static Terrain activeTerrain { get { return Object.FindObjectOfType(typeof(Terrain)) as Terrain; } }
		/// <summary>
		/// Always 0, so the terrain is flat at y = 0, where Unity reads the heightmap.
		/// </summary>
		public float SampleHeight(Vector3 worldPosition) { return 0f; }
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	// Moves as asked, kept on the ground plane y = 0: the bottom of its capsule stands on it.
	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center;
		[NonSerialized] public Vector3 velocity;
		[NonSerialized] public CollisionFlags collisionFlags;
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position, p = start + motion;
			float bottom = center.y - height * 0.5f;
			collisionFlags = CollisionFlags.None;
			// For example, height 2 and center.y 0 give a bottom of -1, so a move ending at y 0.5
			// is raised to y 1 and flagged Below. Walls and other colliders are never met, unlike
			// in Unity.
			if (p.y + bottom <= 0f) { p.y = -bottom; collisionFlags = CollisionFlags.Below; }
			transform.position = p;
			if (Time.deltaTime > 0) velocity = (p - start) / Time.deltaTime;
			return collisionFlags;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider { get { return gameObject.collider; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject;
		public CharacterController controller;
		public Vector3 point, normal, moveDirection;
		public Collider collider { get { return gameObject.collider; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// No physics is simulated: a ray hits nothing.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
	}
}
