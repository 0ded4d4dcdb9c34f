// J16: colours and dress (ColorManager, CamColorSet, WeaponColorSet, BodyCloth, Head, TextureManager, RoleManager);
// J17: tools (CaptureScreenshots, GeneralSystem, SampleHeight, TerrainUntrigger, InitializeCone).
using System.IO;
using System.Reflection;

public class DressTests
{
	// The number in a placeholder's name less one: its index in its folder.
	static int Index(Renderer r) { string n = r.material.mainTexture.name; return int.Parse(n.Substring(n.Length - 2)) - 1; }

	// Tinted in the main colour; the alpha is SelfHalfTrans's, per camera.
	static void Tinted(Renderer r)
	{
		Color c = r.material.color, m = ColorManager.mainColour;
		// Only RGB is compared, because alpha varies per camera.
		Assert.Equal(new[] { m.r, m.g, m.b }, new[] { c.r, c.g, c.b });
	}

	// A match in a scene whose ColorManager carries these colours, as its inspector would.
	static void MatchIn(Color main, Color[] back, params int[] slots)
	{
		Host.Game.Load();
		// This reaches Engine's private static scene table by reflection.
		var scenes = (Dictionary<string, Action>)typeof(Engine).GetField("scenes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Action build = scenes["PKScene"];
		// The wrapped builder runs the normal scene and then overwrites the first ColorManager's
		// colours before the match uses them.
		scenes["PKScene"] = () => { build(); ColorManager c = Object.FindObjectsOfType<ColorManager>()[0]; c.mainColor = main; c.backColor = back; };
		try { Play.Match(slots); }
		finally { scenes["PKScene"] = build; }
	}

	[Fact]
	public void FightersWeaponsAndViewsTakeTheMatchColours()
	{
		Color[] backs = { new Color(0, 1, 0, 1), new Color(0, 0, 1, 1) };
		MatchIn(new Color(0.8f, 0.2f, 0.1f, 1), backs, 1, 0, 0, 0, -1);
		Assert.Equal(new Color(0.8f, 0.2f, 0.1f, 1), ColorManager.mainColour);
		foreach (RoleFeature f in Object.FindObjectsOfType<RoleFeature>())
		{
			// The weapons are stored (inactive) from the start.
			WeaponColorSet[] weapons = f.GetComponentsInChildren<WeaponColorSet>(true);
			Assert.NotEmpty(weapons);
			foreach (WeaponColorSet w in weapons) Tinted(w.renderer);
			Transform head = f.GetComponentInChildren<Head>().transform;
			Tinted(head.renderer);
			Tinted(head.FindChild("Hat").renderer);
			BodyCloth body = f.GetComponentInChildren<BodyCloth>();
			Tinted(body.renderer);
			// Only camp 1 fighters keep a shoulder piece to tint.
			if (f.roleControlInfo.camp == 1) Tinted(body.shoulder.renderer);
		}
		Color back = ColorManager.backColour;
		// The chosen back colour is one of the two supplied, and both the ambient light and the
		// camera background use it.
		Assert.Contains(back, backs);
		Assert.Equal(back, RenderSettings.ambientLight);
		Assert.Equal(back, Object.FindObjectsOfType<CamColorSet>()[0].camera.backgroundColor);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EachCampDressesInItsOwnTexturesAndTheSecondLosesItsShoulder()
	{
		Play.Match(1, -1, -1, -1, -1, -1, -1, -1);
		foreach (RoleFeature f in Object.FindObjectsOfType<RoleFeature>())
		{
			// Camps are 1 and 2 here, so this gives a 0-based camp.
			int camp = f.roleControlInfo.camp - 1;
			BodyCloth body = f.GetComponentInChildren<BodyCloth>();
			int cloth = Index(body.renderer);
			// Camp 0 uses cloth textures 0 to 3 and hats 0 to 2, while camp 1 uses cloth 4 to 7
			// and hats 3 to 5.
			Assert.InRange(cloth, 4 * camp, 4 * camp + 3);
			Assert.InRange(Index(f.transform.FindChild("Substitute/HeadCloth/Hat").renderer), 3 * camp, 3 * camp + 2);
			if (camp == 1) Assert.True(body.shoulder == null);
			else Assert.Equal(cloth, Index(body.shoulder.renderer));
			// Players wear cloth mesh 8, computers among more than four wear mesh 4.
			Assert.Same(RoleManager.cloth[f.roleControlInfo.isAI ? 0 : 4], body.GetComponent<InteractiveCloth>().mesh);
		}
	}

	[Fact]
	public void UnknownTextureCategoriesGiveNull()
	{
		Play.Start();
		// Unknown categories and unknown names give null rather than throwing.
		Assert.Null(TextureManager.GetRoleTexture("Boots", 0));
		Assert.Null(TextureManager.GetTexture("Rock"));
		Assert.Null(TextureManager.GetTexture("Plant", "Pine", "Trunk"));
		Assert.Null(TextureManager.GetTexture("Plant", "Bamboo", "Leaf", "Leaf4096"));
	}

	[Fact]
	public void CaptureScreenshotsFixesTheStepAndSavesEveryFrame()
	{
		Play.Start();
		// Screenshots go to a temporary folder named with the process id, and the finally deletes
		// it recursively.
		string folder = Path.Combine(Path.GetTempPath(), "shots" + Environment.ProcessId);
		new GameObject("Capture").AddComponent<CaptureScreenshots>().mainFolder = folder;
		try
		{
			Play.Frames(3);
			// With CaptureScreenshots present, each frame advances by exactly 1/25 s.
			Assert.Equal(1f / 25, Time.deltaTime);
			string[] shots = Directory.GetFiles(Directory.GetDirectories(folder).Single()).Select(Path.GetFileName).ToArray();
			// One subfolder holds one file per frame, numbered from 0000.
			Assert.Equal(new[] { "0000 shot.png", "0001 shot.png", "0002 shot.png" }, shots.OrderBy(n => n));
		}
		finally { Directory.Delete(folder, true); }
	}

	[Fact]
	public void OnATerrainThingsKeepToItsHeightAndItsColliderIsTurnedOff()
	{
		Play.Start();
		GameObject terrain = new GameObject("Terrain");
		terrain.AddComponent<Terrain>();
		terrain.AddComponent<TerrainCollider>();
		TerrainUntrigger untrigger = terrain.AddComponent<TerrainUntrigger>();
		GameObject cone = new GameObject("Cone");
		cone.AddComponent<SampleHeight>();
		cone.transform.position = new Vector3(3, 5, 4);
		Play.Frames(1);
		// The terrain has no height data, so it samples 0 here: y drops from 5 to 0 while x and z
		// stay the same.
		Assert.Equal(new Vector3(3, 0, 4), cone.transform.position);
		Assert.False(terrain.collider.enabled);
		// TerrainUntrigger removes itself after turning the collider off.
		Assert.True(untrigger == null);
	}

	[Fact]
	public void TheCursorFollowsGeneralSystemAndTheConeTimerWrapsAtHalfASecond()
	{
		Play.Start();
		Object.FindObjectsOfType<GeneralSystem>()[0].ifLockCursor = true;
		InitializeCone cone = new GameObject("Cone").AddComponent<InitializeCone>();
		Play.Frames(12);
		Assert.True(Screen.lockCursor && !Screen.showCursor);
		// Frames are 1/30 s here, so 12 frames give 12/30 = 0.4.
		Assert.Equal(0.4f, cone.timer, 3);
		// Past 0.5 s (frame 16) it starts again from 0.
		Play.Frames(6);
		// Frames 17 and 18 each add 1/30 after the reset, giving 2/30, about 0.067.
		Assert.Equal(2f / 30, cone.timer, 3);
		Object.FindObjectsOfType<GeneralSystem>()[0].ifLockCursor = false;
		Play.Frames(1);
		// Clearing the flag frees and shows the cursor again within one frame.
		Assert.True(!Screen.lockCursor && Screen.showCursor);
	}
}
