// The weapons and the arrow: the children and parts that WeaponSet, WeaponHurt, SwordCollider, BowBend and ArrowSet look up.
namespace Host
{
	public static partial class Game
	{
		static void LoadWeapons()
		{
			Engine.Prefab("Weapon/ShuangshouYanlingdao", () => Weapon("ShuangshouYanlingdao", WeaponType.Sword, WeaponHand.TwoHand, "Sword"));
			Engine.Prefab("Weapon/DanshouYanlingdao", () => Weapon("DanshouYanlingdao", WeaponType.Sword, WeaponHand.OneHand, "Sword"));
			Engine.Prefab("Weapon/Tengpai", () => Weapon("Tengpai", WeaponType.Shield, WeaponHand.OneHand, "Shield"));
			// The bow is TwoHand, so Equipment keeps free the other hand that GetWore puts on the string.
			Engine.Prefab("Weapon/Bow", () => Weapon("Bow", WeaponType.Bow, WeaponHand.TwoHand, "Bow"));
			Engine.Prefab("Weapon/Arrow", Arrow);
		}

		// The root on layer Weapon; the shown part, named as WeaponSet finds it, holds the collider that ObjectProbe picks up.
		static GameObject Weapon(string name, WeaponType type, WeaponHand hand, string part)
		{
			GameObject root = Build.Obj(name, null, typeof(Rigidbody), typeof(WeaponSet), typeof(WeaponHurt));
			root.GetComponent<WeaponSet>().weaponType = type;
			root.GetComponent<WeaponSet>().weaponHand = hand;
			Transform pos = Build.Obj("Pos", root.transform).transform;
			Build.Obj("CenterPos", pos);
			Build.Obj("HandPos", pos);
			if (hand == WeaponHand.TwoHand) Build.Obj("SubHandPos", pos);
			Build.Shown(part, root.transform, Build.Mesh(part, 1), typeof(BoxCollider), typeof(WeaponColorSet));
			if (type == WeaponType.Sword)
			{
				Build.Obj("TipPos", pos);
				// SwordCollider writes vertices 0 to 23.
				Build.Obj("ColliderBySpeed", root.transform, typeof(MeshFilter), typeof(MeshCollider), typeof(SwordCollider))
					.GetComponent<MeshFilter>().sharedMesh = Build.Mesh("ColliderBySpeed", 11);
			}
			if (type == WeaponType.Bow)
			{
				Build.Obj("BowJoint", root.transform);
				root.AddComponent<Animation>();
				root.AddComponent<BowBend>();
			}
			WeaponLayer(root.transform, LayerMask.NameToLayer("Weapon"));
			return root;
		}

		static GameObject Arrow()
		{
			GameObject root = Build.Obj("Arrow", null, typeof(Rigidbody), typeof(ArrowSet));
			Build.Obj("CenterPos", Build.Obj("Pos", root.transform).transform);
			Build.Shown("Arrow", root.transform, Build.Mesh("Arrow", 1), typeof(CapsuleCollider), typeof(WeaponColorSet));
			WeaponLayer(root.transform, LayerMask.NameToLayer("Arrow"));
			return root;
		}

		static void WeaponLayer(Transform t, int layer)
		{
			t.gameObject.layer = layer;
			foreach (Transform child in t) WeaponLayer(child, layer);
		}
	}
}
