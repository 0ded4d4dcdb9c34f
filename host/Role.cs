// The fighter ("Role/Person"), its views ("Camera/Camera", "Camera/Main Camera") and its wound ("Blood/BloodWound").
namespace Host
{
	public static partial class Game
	{
		static void LoadRole()
		{
			Engine.Prefab("Role/Person", Person);
			Engine.Prefab("Camera/Camera", () => View("Camera"));
			Engine.Prefab("Camera/Main Camera", () => View("Main Camera"));
			Engine.Prefab("Blood/BloodWound", () => Build.Obj("BloodWound", null, typeof(ParticleSystem), typeof(BloodWound)));
		}

		static GameObject Person()
		{
			GameObject person = Build.Obj("Person", null, typeof(RoleFeature));
			// The inspector's marker: every trait at 0.12345 (and Ran) is rolled by AIInput.SetAI.
			float r = 0.12345f;
			person.GetComponent<RoleFeature>().aiInfo = new AIInfo(AIHandState.Ran, r, r, r, r, r, r, r, r, r, r, r,
				r, r, r, r, RecoverSide.Ran, r, r, r, r, RecoverSide.Ran);
			// CharacterMotor takes the CharacterController from its own object in Awake, so both
			// stay on this child; CameraSet.Initialise finds this child by the name Role under the
			// fighter.
			Transform role = Build.Obj("Role", person.transform, typeof(CharacterController), typeof(CharacterMotor),
				typeof(RoleController), typeof(Equipment), typeof(MoveBob)).transform;
			role.gameObject.tag = "Role";
			// These trigger spheres report overlaps to the probe scripts on the same object
			// without pushing the fighter.
			Build.Obj("RoleProbe", role, typeof(SphereCollider), typeof(RoleProbe)).collider.isTrigger = true;
			Build.Obj("ObjectProbe", role, typeof(SphereCollider), typeof(ObjectProbe)).collider.isTrigger = true;
			Transform head = Build.Obj("Head", role, typeof(HeadMove)).transform;
			Transform body = Build.Obj("Body", role).transform;
			// Flesh parts: triggers on layer Flesh, three levels under the RoleFeature (FleshHurt, WeaponHurt.IsEnemy).
			foreach (string part in new[] { "Head", "Body", "LeftArm", "RightArm", "LeftLeg", "RightLeg" })
			{
				// Only Head goes under the Head object, giving the path Role/Head/HeadFlesh that
				// CameraSet.Initialise follows to place the view; the other five parts go under
				// Body.
				GameObject flesh = Build.Obj(part + "Flesh", part == "Head" ? head : body, typeof(CapsuleCollider), typeof(FleshHurt));
				flesh.layer = LayerMask.NameToLayer("Flesh");
				flesh.collider.isTrigger = true;
			}
			// BodyFlesh exists only after the loop above; before it, FindChild finds nothing, and
			// Build.Obj, given a null parent, would make BodyHandle a root.
			Transform bodyHandle = Held(Build.Obj("BodyHandle", body.FindChild("BodyFlesh"), typeof(SphereCollider), typeof(Rigidbody))).transform;
			Transform handleArea = Build.Obj("HandleArea", body).transform;
			Held(Build.Obj("LeftHandle", handleArea, typeof(SphereCollider), typeof(Rigidbody)));
			Held(Build.Obj("RightHandle", handleArea, typeof(SphereCollider), typeof(Rigidbody)));
			// Substitute hangs from Person, not from Role, so the head cloth, its hat and the body
			// cloth do not follow Role's transform.
			Transform substitute = Build.Obj("Substitute", person.transform).transform;
			GameObject headCloth = Held(Build.Shown("HeadCloth", substitute, Build.Mesh("HeadCloth", 1), typeof(SphereCollider),
				typeof(Rigidbody), typeof(AudioSource), typeof(Head), typeof(SelfHalfTrans)));
			Held(Build.Shown("Hat", headCloth.transform, Build.Mesh("Hat", 1), typeof(MeshCollider), typeof(Rigidbody), typeof(SelfHalfTrans)));
			// The shoulder coat rides on BodyHandle, and its transform is what BodyCloth gets as
			// shoulder below.
			GameObject shoulder = Held(Build.Shown("ShoulderCoat", bodyHandle, Build.Mesh("ShoulderCoat", 1), typeof(MeshCollider),
				typeof(Rigidbody), typeof(SelfHalfTrans)));
			GameObject cloth = Build.Obj("BodyCloth", substitute, typeof(InteractiveCloth), typeof(ClothRenderer));
			// With four rows, Build.Mesh gives 2·4+2 = 10 vertices and 6·4 = 24 triangle indices,
			// which make eight triangles.
			cloth.GetComponent<InteractiveCloth>().mesh = Build.Mesh("BodyCloth", 4);
			cloth.renderer.sharedMaterial = Build.Material("BodyCloth");
			cloth.AddComponent<BodyCloth>().shoulder = shoulder.transform;
			cloth.AddComponent<SelfHalfTrans>();
			return person;
		}

		// What RoleController.Die frees: a trigger on a kinematic body until then.
		static GameObject Held(GameObject go)
		{
			// As triggers on kinematic bodies, these parts neither block movement nor fall; they
			// follow their parents.
			go.collider.isTrigger = true;
			go.rigidbody.isKinematic = true;
			return go;
		}

		// A fighter's view; GameSystem swaps CameraSet for CamWatch on the overview. Both count for Listener.
		static GameObject View(string name)
		{
			GameObject cam = Build.Obj(name, null, typeof(Camera), typeof(CameraSet), typeof(CamColorSet), typeof(BeforeRenderToTreeGroup));
			// CameraSet uses this object's Camera: Initialise sets its rect and keeps its field of
			// view as the base that the bow's draw narrows.
			cam.tag = "MainCamera";
			return cam;
		}
	}
}
