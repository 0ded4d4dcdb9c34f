// J4: fighter control (RoleController, CharacterMotor, HeadMove, RoleProbe), strength and health recovery.
public class FighterTests
{
	// Player n of a match (slots as Play.Match); the keyboard goes to player 1.
	static RoleController Player(int n, params int[] slots)
	{
		// When slots are given, a match starts first; with no slots, a fighter is only looked up
		// in the running match.
		if (slots.Length > 0) { Play.Match(slots); Play.Press(KeyCode.Return); }
		// Player n is the non-computer fighter whose GetPlayerNum is n − 1.
		return Object.FindObjectsOfType<RoleFeature>().First(f => !f.IsAI() && f.GetPlayerNum() == n - 1).transform.FindChild("Role").GetComponent<RoleController>();
	}

	[Fact]
	public void KeysWalkRunSquatJumpAndTheMouseTurnsTheFighter()
	{
		RoleController p = Player(1, 1);
		Input.SetKey(KeyCode.W, true);
		Play.Frames(20);
		float walk = p.GetVelocity(), ground = p.transform.position.y;
		Input.SetKey(KeyCode.LeftShift, true);
		Play.Frames(15);
		// Running must be more than twice the walking speed, and walking must be faster than 2.
		Assert.True(walk > 2 && p.GetVelocity() > 2 * walk);
		// Running tires the left leg below 0.9.
		Assert.True((float)Play.Get(p, "leftLegStrength") < 0.9f);
		Input.SetKey(KeyCode.LeftShift, false); Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftControl, true);
		Play.Frames(15);
		// Squatting drops the body's local height below −0.4.
		Assert.True(p.transform.FindChild("Body").localPosition.y < -0.4f);
		Input.SetKey(KeyCode.LeftControl, false);
		Input.SetKey(KeyCode.Space, true);
		Play.Frames(4);
		Input.SetKey(KeyCode.Space, false);
		Assert.True(p.transform.position.y > ground + 0.1f);
		Play.Frames(30);
		// After 30 frames the fighter is back on the ground at its starting height, to three
		// decimals.
		Assert.Equal(ground, p.transform.position.y, 3);
		float heading = p.transform.eulerAngles.y;
		Play.Mouse(5, 0, 0, 15);
		// Fifteen frames of mouse x movement turn the fighter by more than 20 degrees.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(heading, p.transform.eulerAngles.y)) > 20);
	}

	[Fact]
	public void HoldingXLocksOnlyAnEnemyTurnsTowardItAndATapDropsIt()
	{
		RoleController p = Player(1, 1, 2, 0, 0, 3), friend = Player(2), enemy = Player(3);
		GameObject probe = p.transform.FindChild("RoleProbe").gameObject;
		Input.SetKey(KeyCode.X, true);
		Play.Frames(10);
		probe.SendMessage("OnTriggerEnter", friend.collider);
		Assert.False(p.IsTargeted());
		probe.SendMessage("OnTriggerEnter", enemy.collider);
		Assert.Equal(enemy.transform, p.GetTarget());
		Input.SetKey(KeyCode.X, false);
		Play.Frames(30);
		Vector3 to = enemy.transform.position - p.transform.position;
		// Atan2(x, z) is the yaw toward the enemy, with 0 pointing along +z, compared to the
		// nearest degree.
		Assert.Equal((float)Math.Atan2(to.x, to.z) * Mathf.Rad2Deg, p.transform.eulerAngles.y, 0);
		Play.Press(KeyCode.X);
		Play.Frames(1);
		Assert.False(p.IsTargeted());
	}

	[Fact]
	public void TheHeadPitchesThirtyDegreesInThirdPersonAndSeventyFiveInFirst()
	{
		RoleController p = Player(1, 1);
		Transform head = p.transform.FindChild("Head");
		Play.Mouse(0, 5, 0, 30);
		// With the mouse moved up, the head pitches to 330, which is −30 degrees.
		Assert.Equal(330, head.localEulerAngles.x, 0);
		Play.Mouse(0, 0, -1, 15);
		Assert.True(p.GetFirstPersonController());
		Play.Mouse(0, 5, 0, 30);
		// In first person the same movement reaches 285, which is −75 degrees.
		Assert.Equal(285, head.localEulerAngles.x, 0);
	}

	[Fact]
	public void TiredLegsRecoverAndHealthComesBackOnlyFifteenSecondsAfterAHurt()
	{
		RoleController p = Player(1, 1);
		Input.SetKey(KeyCode.W, true); Input.SetKey(KeyCode.LeftShift, true);
		Play.Frames(20);
		Input.SetKey(KeyCode.W, false); Input.SetKey(KeyCode.LeftShift, false);
		// Ninety frames are 3 s at 30 frames a second, enough for tired legs to recover.
		Play.Frames(30 * 3);
		Assert.True((float)Play.Get(p, "leftLegStrength") > 0.99f);
		p.GetHurt(FleshPart.Body, 0.5f);
		Play.Frames(30 * 14);
		// Fourteen seconds after the hurt, body health is still exactly 0.5.
		Assert.Equal(0.5f, (float)Play.Get(p, "bodyHealth"));
		Play.Frames(30 * 2);
		// By 16 s recovery has begun, raising body health above 0.55.
		Assert.True((float)Play.Get(p, "bodyHealth") > 0.55f);
	}
}
