// J12 far scenery and ground, J13 bamboo forest, J14 LOD fade (LODController, LODReceiver on objects built as a prefab would carry them).
public class EnvironmentTests
{
	/// <summary>
	/// This is the distance on the ground plane, ignoring height: (0,2,0) and (3,50,4) are 5 apart.
	/// </summary>
	static float Flat(Transform a, Transform b) { return new Vector2(a.position.x - b.position.x, a.position.z - b.position.z).magnitude; }

	[Fact]
	public void TheFieldHasATintedSceneryRingDriftingOverOneTiledGround()
	{
		Play.Start();
		EnvironmetnRot.rotV = 1;
		// A field made as GameSystem makes it, under a main colour of its own.
		ColorManager.mainColour = new Color(0.2f, 0.4f, 0.6f, 1);
		Transform env = ((GameObject)Object.Instantiate(Resources.Load("Environment/Environment"))).transform;
		// The tint is the main colour with alpha halved to 0.5.
		Color tint = new Color(0.2f, 0.4f, 0.6f, 0.5f);
		foreach (string ring in new[] { "Watermark", "Clouds01" })
		{
			Transform t = env.FindChild(ring);
			Assert.Equal(100, t.childCount);
			foreach (Transform piece in t)
			{
				// Every piece of the ring sits between 320 and 500 from the origin.
				Assert.InRange(piece.position.magnitude, 320, 500);
				Material m = piece.renderer.sharedMaterial;
				Assert.StartsWith(ring == "Watermark" ? "Watermarks" : "Clouds01", m.mainTexture.name);
				Assert.Equal("Custom/Farfrom", m.shader.name);
				Assert.Equal(tint, m.color);
			}
			Play.Frames(30);
			// DeltaAngle counts 359.5 as −0.5, so after 30 frames the ring has turned between 0.01
			// and 1 degree either way.
			Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0, t.eulerAngles.y)), 0.01f, 1f);
		}
		GameObject ground = env.FindChild("Landground").gameObject;
		// The tiled ground forms one mesh of 127·100·4 = 50800 vertices, with the Landground
		// shader and the same tint.
		Assert.Equal(127 * 100 * 4, ground.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
		Assert.Equal("Custom/Landground", ground.renderer.sharedMaterial.shader.name);
		Assert.Equal(tint, ground.renderer.sharedMaterial.color);
	}

	[Fact]
	public void AWatermarkKeepsItsSizeWhereACloudOverheadShrinksToHalf()
	{
		Play.Start();
		foreach (FarfromType type in new[] { FarfromType.Watermark, FarfromType.Clouds01 })
		{
			Transform holder = ((GameObject)Object.Instantiate(Resources.Load("Environment/Farfrom"))).transform;
			holder.GetComponent<RandomFarfrom>().Initialize(100, 10, 90, 90, type);
			Transform piece = holder.GetChild(0);
			Assert.InRange(piece.position.y, 80, 125);
			// A watermark's scale stays within 8 to 12.5, while a cloud's falls within 4 to 6.25,
			// which is half that range.
			Assert.InRange(piece.localScale.x, type == FarfromType.Watermark ? 8 : 4, type == FarfromType.Watermark ? 12.5f : 6.25f);
		}
	}

	static void Piece(Transform parent, string texture, string shader)
	{
		// Each piece is a visible mesh under the parent, given its own texture and shader, so that
		// combining has to group pieces by shader.
		Material m = Host.Build.Shown(texture, parent, Host.Build.Mesh(texture, 1)).renderer.sharedMaterial;
		m.mainTexture = Host.Build.Texture(texture);
		m.shader = Shader.Find(shader);
	}

	[Fact]
	public void TheGroundTilesAreCombinedPerShaderWithEachMaterialsUVsInItsAtlasRect()
	{
		Play.Start();
		Transform field = new GameObject("Field").transform;
		GameObject ground = new GameObject("Ground");
		ground.transform.parent = field;
		Piece(ground.transform, "a", "Diffuse");
		Piece(ground.transform, "b", "Diffuse");
		Piece(ground.transform, "c", "Custom/Landground");
		Color red = new Color(1, 0, 0, 1);
		ground.AddComponent<LandExtension>().Extension(10, red, null);
		Play.Frames(1);
		MeshFilter[] made = field.GetComponentsInChildren<MeshFilter>();
		// Three pieces with two shaders combine into two meshes, and both are tinted red.
		Assert.Equal(2, made.Length);
		Assert.All(made, f => Assert.Equal(red, f.renderer.sharedMaterial.color));
		// Two 4x4 textures: a takes the atlas's lower half, b the upper, each 4/6 of its width.
		Vector2[] uv = made.Single(f => f.renderer.sharedMaterial.shader.name == "Diffuse").sharedMesh.uv;
		Assert.Equal(127 * 2 * 4, uv.Length);
		for (int i = 0; i < uv.Length; i++)
			Assert.True(new Vector2(i % 2 * 4 / 6f, (i < 127 * 4 ? 0 : 0.5f) + i / 2 % 2 * 0.5f) == uv[i]);
		// The single Landground piece keeps its own 508 UVs.
		Assert.Equal(127 * 4, made.Single(f => f.renderer.sharedMaterial.shader.name == "Custom/Landground").sharedMesh.uv.Length);
	}

	// A view as GameSystem spawns it for the overview, its CameraSet idle: it stands where it is put.
	static Transform View(Vector3 at, Vector3 euler)
	{
		Play.Start();
		Play.Frames(1);
		// The camera prefab is made after the first frame and then placed; two frames let the
		// scenery react to it.
		Transform cam = ((GameObject)Object.Instantiate(Resources.Load("Camera/Main Camera"))).transform;
		cam.position = at;
		cam.eulerAngles = euler;
		Play.Frames(2);
		return cam;
	}

	[Fact]
	public void BambooGroupsWithinThirtyOfAViewShowFadedByDistanceAndHideAQuarterSecondAfterItLeaves()
	{
		Transform cam = View(new Vector3(0, 2, 0), Vector3.zero);
		TreeGroupSet[] groups = Object.FindObjectsOfType<TreeGroupSet>();
		Assert.Equal(100, groups.Length);
		foreach (TreeGroupSet g in groups)
		{
			Assert.InRange(g.GetComponentsInChildren<TrunkSet>(true).Length, 2, 6);
			Assert.InRange(g.GetComponentsInChildren<ShootSet>(true).Length, 0, 2);
			// The fade runs from 1 at a distance of 10 or less down to 0 at 30. For example, d =
			// 20 gives 0.5, and leaf alpha then lies between 0.2 and about 0.63.
			float d = Flat(cam, g.transform), fade = Mathf.Clamp01((30 - d) / 20);
			// Child 0 of a group is active exactly when the group is within 30 of the view.
			Assert.Equal(d <= 30, g.transform.GetChild(0).gameObject.activeSelf);
			if (d <= 30)
				Assert.InRange(g.GetComponentInChildren<LeafSet>().renderer.material.color.a, 0.4f * fade - 1e-4f, (180 / 210f + 0.4f) * fade + 1e-4f);
		}
		Assert.Contains(groups, g => Flat(cam, g.transform) > 30);
		// The Sky object follows the view's position.
		Assert.Equal(cam.position, GameObject.Find("Sky").transform.position);
		TreeGroupSet near = groups.First(g => Flat(cam, g.transform) < 10);
		cam.position = new Vector3(500, 2, 0);
		Play.Frames(1);
		// Once the view is 500 away, the near group's leaves are transparent within one frame.
		Assert.Equal(0, near.GetComponentInChildren<LeafSet>().renderer.material.color.a);
		Play.Frames(6);
		// At 7 frames, about 0.23 s, the group is still shown. At 9 frames, 0.3 s, it is past the
		// quarter second and hidden.
		Assert.True(near.transform.GetChild(0).gameObject.activeSelf);
		Play.Frames(2);
		Assert.False(near.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void TrunkStripsTurnSquareToTheViewLeavesTurnWithItAndShootsOnlyYaw()
	{
		Transform cam = View(new Vector3(0, 2, 0), new Vector3(20, 30, 0));
		Vector3 yaw = Quaternion.Euler(0, 30, 0) * Vector3.forward;
		// The strips face one frame: the view's rotation turned half round about y.
		Vector3 back = Quaternion.Euler(20, 210, 0) * Vector3.forward;
		foreach (TreeGroupSet g in Object.FindObjectsOfType<TreeGroupSet>().Where(g => Flat(cam, g.transform) < 10))
		{
			foreach (TrunkSet t in g.GetComponentsInChildren<TrunkSet>())
			{
				Vector3[] v = t.GetComponent<MeshFilter>().sharedMesh.vertices;
				for (int i = 0; i < v.Length; i += 2)
					Assert.Equal(0, Vector3.Dot(back, (t.transform.TransformPoint(v[i + 1]) - t.transform.TransformPoint(v[i])).normalized), 3);
			}
			// Leaves take the view's full forward direction, while shoots take only its yaw, which
			// is 30 degrees.
			Assert.All(g.GetComponentsInChildren<LeafSet>(), l => Assert.True(Vector3.Distance(cam.forward, l.transform.forward) < 1e-3f));
			Assert.All(g.GetComponentsInChildren<ShootSet>(), s => Assert.True(Vector3.Distance(yaw, s.transform.forward) < 1e-3f));
		}
	}

	// Each (y, z) gives a left and right vertex; TrunkSet pairs them into segments, in this order.
	static Vector3[] Pairs(params float[] yz)
	{
		// Each (y, z) becomes two vertices at x −0.5 and +0.5. For example, Pairs(0,0,2,0) gives
		// (−0.5,0,0), (0.5,0,0), (−0.5,2,0) and (0.5,2,0).
		return Enumerable.Range(0, yz.Length).Select(i => new Vector3(i % 2 - 0.5f, yz[i / 2 * 2], yz[i / 2 * 2 + 1])).ToArray();
	}

	static Trunk[] Segments(Vector3[] vertices, params int[] triangles)
	{
		// The renderer is switched off, and after one frame the private tree array is read back.
		GameObject trunk = Host.Build.Shown("Trunk", null, new Mesh { vertices = vertices, triangles = triangles }, typeof(TrunkSet));
		trunk.renderer.enabled = false;
		Play.Frames(1);
		return (Trunk[])Play.Get(trunk.GetComponent<TrunkSet>(), "tree");
	}

	[Fact]
	public void ATrunkSegmentLinksToBothSegmentsBuiltBesideIt_AndCrowdedMeshesStillBuild()
	{
		Play.Start();
		// The rows are at y 0, 2 and 1. The triangles join row 0 to row 1 and row 1 to row 2, and
		// segment 2 must link to segments 0 and 1.
		Assert.Equal(new[] { 0, 1 }, Segments(Pairs(0, 0, 2, 0, 1, 0), 0, 4, 1, 1, 4, 5, 4, 2, 5, 5, 2, 3)[2].relTrunks);
		// The first segment's links overflow at its third neighbour; a fourth leaves it with none.
		Trunk[] hub = Segments(Pairs(0, 0, 1, 0, -1, 0, 0, 1, 0, -1), 0, 1, 2, 0, 2, 3, 0, 4, 5, 1, 6, 7, 1, 8, 9);
		Assert.Empty(hub[0].relTrunks);
		Assert.Equal(new[] { 0 }, hub[4].relTrunks);
		// A point with seven neighbours keeps six.
		Segments(Pairs(0, 0, 1, 0, 2, 0, 3, 0), 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 6, 0, 6, 7);
		// No exception was raised while building the crowded meshes.
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ATreeSetHandsAllItsPartsToItsParentAndGoes()
	{
		Play.Start();
		Transform group = new GameObject("Group").transform;
		GameObject set = new GameObject("TreeSet");
		set.transform.parent = group;
		set.SetActive(false);
		foreach (string part in new[] { "Trunk", "Leaf", "Shoot" }) new GameObject(part).transform.parent = set.transform;
		set.AddComponent<TreeSet>();
		set.SetActive(true);
		Play.Frames(1);
		// The parent receives all three parts, and the TreeSet object itself no longer appears
		// among its children.
		Assert.Equal(new[] { "Leaf", "Shoot", "Trunk" }, group.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
	}

	[Fact]
	public void ALODReceiverFadesInWhileAnyTriggerHoldsItOutAfterTheLastOrByDistanceInDistanceMode()
	{
		Play.Start();
		GameObject lod = Host.Build.Obj("LOD", null, typeof(SphereCollider), typeof(Rigidbody), typeof(LODController));
		lod.GetComponent<LODController>().LODRadius = 10;
		GameObject plant = Host.Build.Shown("Plant", null, Host.Build.Mesh("Plant", 1), typeof(SphereCollider), typeof(LODReceiver));
		LODReceiver r = plant.GetComponent<LODReceiver>();
		r.changeInterval = 0.5f;
		Material shared = plant.renderer.sharedMaterial;
		plant.renderer.enabled = false;
		Play.Frames(1);
		// Two enters and one exit leave the plant held by one trigger, so it keeps fading in.
		lod.SendMessage("OnTriggerEnter", plant.collider);
		lod.SendMessage("OnTriggerEnter", plant.collider);
		lod.SendMessage("OnTriggerExit", plant.collider);
		Play.Frames(6);
		Assert.True(plant.renderer.enabled);
		// After 6 frames, 0.2 s of the 0.5 s interval, alpha is 0.2/0.5 = 0.4.
		Assert.Equal(0.4f, plant.renderer.material.color.a, 3);
		Play.Frames(10);
		lod.SendMessage("OnTriggerExit", plant.collider);
		Play.Frames(16);
		// After the last exit the plant is hidden within 16 frames, and it gets its shared
		// material back.
		Assert.False(plant.renderer.enabled);
		Assert.Same(shared, plant.renderer.sharedMaterial);
		r.isDisMode = true;
		plant.transform.position = new Vector3(3, 0, 0);
		lod.SendMessage("OnTriggerEnter", plant.collider);
		Play.Frames(1);
		// In distance mode, a plant 3 away from a LOD radius of 10 shows alpha 1 − 3/10 = 0.7.
		Assert.Equal(0.7f, plant.renderer.material.color.a, 3);
		lod.SendMessage("OnTriggerExit", plant.collider);
		// In distance mode an exit hides the plant at once, without waiting a frame.
		Assert.False(plant.renderer.enabled);
		Assert.Same(shared, plant.renderer.sharedMaterial);
	}
}
