// The environment: far scenery, ground and the bamboo forest, with the art that EnvironmentController and the forest load.
namespace Host
{
	public static partial class Game
	{
		static void LoadEnvironment()
		{
			// EnvironmentController and TextureManager pick at random from these folders: two each, one of each plant part.
			Art("Texture/Clouds/Clouds01", 2, Build.Texture);
			Art("Texture/Watermarks", 2, Build.Texture);
			foreach (string folder in new[] { "Trunk", "Leaf/512", "Leaf/1024", "Leaf/2048" })
				Art("Texture/Plant/Bamboo/" + folder, 1, Build.Texture);
			Engine.Prefab("Other/TempTrans", () => Build.Obj("TempTrans", null));
			Engine.Prefab("Environment/Farfrom", () => Scattered("Farfrom", typeof(RandomFarfrom), Vector3.zero));
			// A ground piece lies flat.
			Engine.Prefab("Environment/Landground", () => Scattered("Landground", typeof(RandomLandground), new Vector3(90, 0, 0)));
			Engine.Prefab("Tree/BambooGroup/BambooGroup", BambooGroup);
			Engine.Prefab("Environment/Environment", EnvironmentRoot);
		}

		// A holder with its script; child 0 is the shown piece that EnvironmentCombine takes.
		static GameObject Scattered(string name, Type script, Vector3 euler)
		{
			GameObject root = Build.Obj(name, null, script);
			Build.Shown(name, root.transform, Build.Mesh(name, 1)).transform.localEulerAngles = euler;
			return root;
		}

		// The controller builds the materials before the parts' Awake; Sky is what BeforeRenderToTreeGroup moves onto its camera.
		static GameObject EnvironmentRoot()
		{
			GameObject root = Build.Obj("Environment", null, typeof(EnvironmentController), typeof(EnvironmetnRot));
			Combine("Watermark", root.transform, EnvironmentType.Farfrom, FarfromType.Watermark);
			Combine("Clouds01", root.transform, EnvironmentType.Farfrom, FarfromType.Clouds01);
			Combine("Landground", root.transform, EnvironmentType.Landground, FarfromType.Watermark);
			Build.Obj("Sky", root.transform);
			InitializeForest forest = Build.Obj("Forest", root.transform, typeof(InitializeForest)).GetComponent<InitializeForest>();
			// No value is documented: the field around the camps at x = -25 and 25 with their 10 of scatter.
			forest.radius = 35;
			forest.total = 100;
			return root;
		}

		static void Combine(string name, Transform parent, EnvironmentType type, FarfromType farfrom)
		{
			EnvironmentCombine c = Build.Obj(name, parent, typeof(EnvironmentCombine)).GetComponent<EnvironmentCombine>();
			c.environmentType = type;
			c.farfromeType = farfrom;
		}

		// InitializeGroup keeps some of its six trees and two shoots, placed and shown; LeafSet takes its texture by its name.
		static GameObject BambooGroup()
		{
			GameObject root = Build.Obj("BambooGroup", null, typeof(InitializeGroup));
			root.tag = "TreeGroup";
			InitializeGroup group = root.GetComponent<InitializeGroup>();
			// Two rows: TrunkSet pairs the strip into segments with one and two neighbours.
			Mesh trunk = Build.Mesh("Trunk", 2), quad = Build.Mesh("Quad", 1);
			group.tree = new Transform[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject tree = Build.Shown("Trunk", root.transform, trunk, typeof(TrunkSet));
				foreach (string leaf in new[] { "Leaf512", "Leaf1024", "Leaf2048" })
					Build.Shown(leaf, tree.transform, quad, typeof(LeafSet));
				tree.SetActive(false);
				group.tree[i] = tree.transform;
			}
			group.shoot = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				group.shoot[i] = Build.Shown("Shoot", root.transform, quad, typeof(ShootSet)).transform;
				group.shoot[i].gameObject.SetActive(false);
			}
			return root;
		}
	}
}
