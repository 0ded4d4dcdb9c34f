// J11: each fighter's view (CameraSet through RoleFeature and RoleController), SelfHalfTrans, CamWatch.
public class CameraTests
{
	static RoleController Fighter(int player)
	{
		// Single throws unless exactly one non-computer fighter has this playerController.
		return Object.FindObjectsOfType<RoleFeature>().Single(f => !f.roleControlInfo.isAI && f.roleControlInfo.playerController == player)
			.GetComponentInChildren<RoleController>();
	}

	/// <summary>
	/// Matches a view to its fighter through the private role field that CameraSet holds.
	/// </summary>
	static CameraSet ViewOf(RoleController role) { return Object.FindObjectsOfType<CameraSet>().Single(c => (RoleController)Play.Get(c, "role") == role); }

	// Where the view sits for a distance d behind the head.
	static Vector3 Behind(Transform head, float d) { return head.position - d * (head.forward - 0.25f * Vector3.up); }

	[Fact]
	public void TheViewFollowsItsFighterAndScrollingInEndsInFirstPerson()
	{
		Play.Match(1, 0, 0, 0, -1);
		Play.Press(KeyCode.X);
		RoleController role = Fighter(0);
		Transform head = role.transform.FindChild("Head/HeadFlesh");
		// The camera here belongs to the view found for player 0's fighter.
		Camera cam = ViewOf(role).camera;
		Vector3 start = head.position;
		Input.SetKey(KeyCode.W, true);
		Play.Frames(30);
		Input.SetKey(KeyCode.W, false);
		// Holding W for 30 frames must move the head by more than one unit, so the check below
		// uses a head that has moved.
		Assert.True(Vector3.Distance(start, head.position) > 1);
		// The view trails the moved head at distance 4. For a head at (0,2,0) facing +z, Behind
		// gives (0,2,0) − 4·(0,−0.25,1) = (0,3,−4).
		Assert.True(Vector3.Distance(Behind(head, 4), cam.transform.position) < 0.01f);
		Play.Mouse(0, 0, -1, 6);
		// Six frames of scrolling in leave third person, and eight more reach first person with
		// the camera on the head.
		Assert.False(role.GetFirstPersonController());
		Play.Mouse(0, 0, -1, 8);
		Assert.True(role.GetFirstPersonController());
		Assert.True(Vector3.Distance(head.position, cam.transform.position) < 0.01f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AHurtFlashesItsOwnViewRedAndAfterDeathTheViewStaysPut()
	{
		Play.Match(1, 0, 0, 0, 2);
		Play.Press(KeyCode.X);
		RoleController role = Fighter(1);
		Camera cam = ViewOf(role).camera;
		FleshHurt body = role.transform.FindChild("Body/BodyFlesh").GetComponent<FleshHurt>();
		// A hurt of 3 is small enough that the second player survives to show the flash.
		body.GetHurt(3, body.transform.position, role.transform.position);
		Play.Frames(2);
		// The flash is the one drawn texture with zero green. It is full width and starts half way
		// down the screen, on the second player's half.
		GUIRecord flash = GUI.drawn.Single(d => d.texture != null && d.color.g == 0);
		Assert.Equal(new Rect(0, 0.5f * Screen.height, Screen.width, 0.5f * Screen.height), flash.rect);
		Play.Frames(15);
		// Fifteen frames later the flash is no longer drawn.
		Assert.DoesNotContain(GUI.drawn, d => d.texture != null && d.color.g == 0);
		body.GetHurt(100, body.transform.position, role.transform.position);
		Play.Frames(3);
		// The controller compares equal to null because Unity destroyed it.
		Assert.True(role == null);
		Vector3 at = cam.transform.position;
		Play.Mouse(0, 0, 1, 10);
		// With the fighter gone, ten frames of scrolling leave the view where it was.
		Assert.Equal(at, cam.transform.position);
	}

	[Fact]
	public void InFirstPersonOnlyTheFightersOwnViewSeesItFaded()
	{
		Play.Match(1, 0, 0, 0, 2);
		Play.Press(KeyCode.X);
		Camera own = ViewOf(Fighter(0)).camera, other = ViewOf(Fighter(1)).camera;
		Material hat = Fighter(0).transform.parent.FindChild("Substitute/HeadCloth").renderer.material;
		// Only the fighter's own camera renders here, so the hat's alpha reflects that view alone.
		other.enabled = false;
		Play.Mouse(0, 0, -1, 30);
		// In first person the hat's alpha is the controller's private transparentValue.
		Assert.Equal((float)Play.Get(Fighter(0), "transparentValue"), hat.color.a);
		own.enabled = false; other.enabled = true;
		Play.Frames(1);
		// When the other camera renders, the same material shows alpha 1, so the fade applies only
		// to the owner's camera.
		Assert.Equal(1, hat.color.a);
		own.enabled = true; other.enabled = false;
		Play.Mouse(0, 0, 1, 30);
		// Scrolling back out restores full alpha even in the owner's view.
		Assert.Equal(1, hat.color.a);
	}

	[Fact]
	public void TwoComputersGetViewsThatEaseAfterTheirFighters()
	{
		Play.Match(-1, 0, 0, 0, -1);
		// The computers scroll to their habit at the start: the view lags behind the distance they ask for.
		Play.Frames(5);
		CameraSet[] views = Object.FindObjectsOfType<CameraSet>();
		Assert.Equal(2, views.Length);
		foreach (CameraSet v in views)
		{
			Transform head = ((RoleController)Play.Get(v, "role")).transform.FindChild("Head/HeadFlesh");
			// Each computer's view sits more than 0.1 from the spot for its current distance, so
			// it has not yet caught up.
			Assert.True(Vector3.Distance(Behind(head, v.GetCanvasValue()), v.transform.position) > 0.1f);
		}
	}

	[Fact]
	public void MoreThanFourComputersShareOneOverviewThatWidensWithTheirSpread()
	{
		// Five computers and three empty slots make more than four fighters, so the only camera
		// carries CamWatch and no CameraSet.
		Play.Match(-1, -1, -1, 0, -1, -1, 0, 0);
		Play.Frames(30);
		Camera cam = Object.FindObjectsOfType<Camera>().Single();
		Assert.NotNull(cam.GetComponent<CamWatch>());
		Assert.Null(cam.GetComponent<CameraSet>());
		// The field of view widens above 61 as the fighters spread, and stays at most 160.
		Assert.InRange(cam.fieldOfView, 61, 160);
		Assert.Empty(Engine.exceptions);
	}
}
