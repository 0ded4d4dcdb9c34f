// J1 start screen, J2 quit dialog, J3 starting a match, J9 round over, J10 in-match menu and pause (GameSystem).
using System.Reflection;

public class GameSystemTests
{
	/// <summary>
	/// All tests share this one instance, and a screen is recognised by matching its strings
	/// against what the GUI drew.
	/// </summary>
	static Text text = new Text();

	/// <summary>
	/// This matches whole labels only, so a label built from parts must be rebuilt the same way
	/// here, as the round-over test does.
	/// </summary>
	static bool Shown(string label) { return GUI.drawn.Any(d => d.text == label); }

	/// <summary>
	/// This returns every fighter in the scene, both players and computers.
	/// </summary>
	static RoleFeature[] Fighters() { return Object.FindObjectsOfType<RoleFeature>(); }

	// A fighter dies as its health runs out: RoleController.Die on the next fixed step.
	static void Kill(RoleFeature f)
	{
		RoleController role = f.GetComponentInChildren<RoleController>();
		// The field bodyHealth is private, so it is set through reflection; if the field is
		// renamed, GetField returns null and SetValue throws.
		typeof(RoleController).GetField("bodyHealth", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(role, 0f);
	}

	// The rect of the view that follows this player's fighter.
	static Rect ViewOf(int player)
	{
		// Each CameraSet keeps its fighter's RoleController in the private field role, and that
		// controller's parent carries the RoleFeature naming the player; Single throws unless
		// exactly one view follows that player.
		return Object.FindObjectsOfType<CameraSet>().Single(c => ((RoleController)Play.Get(c, "role")).transform.parent
			.GetComponent<RoleFeature>().roleControlInfo.playerController == player).camera.rect;
	}

	[Fact]
	public void ASlotCyclesEmptyPlayerComputerAndStartIsTakenOnlyWithAFilledSlot()
	{
		Play.Start();
		// Down then Up leaves the cursor on Start with every slot still 0, so Return must not
		// begin loading.
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.UpArrow);
		Play.Press(KeyCode.Return);
		Assert.False(Shown(text.loading));
		Play.Press(KeyCode.DownArrow);
		// Right moves to camp 2's column, so the slot filled is warrior[1, 0].
		Play.Press(KeyCode.RightArrow);
		Play.Press(KeyCode.Return);
		Assert.Equal(1, GameSystem.warrior[1, 0]);
		// Each further Return cycles the same slot: 1, then -1 drawn as computer, then back to 0.
		Play.Press(KeyCode.Return);
		Assert.Equal(-1, GameSystem.warrior[1, 0]);
		Assert.True(Shown(text.computer));
		Play.Press(KeyCode.Return);
		Assert.Equal(0, GameSystem.warrior[1, 0]);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void APlayerHoldsOneSlotAndLeavesOtherPlayersSlotsAlone()
	{
		Play.Start();
		// Player 2 holds camp 1's second slot, and player 1's presses must leave it alone.
		GameSystem.warrior[0, 1] = 2;
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		// Player 1 already holds [0, 0], so Return on [0, 2] skips straight to computer (-1), and
		// the Return on player 2's slot keeps its 2.
		Assert.Equal(new[] { 1, 2, -1, 0 }, Enumerable.Range(0, 4).Select(j => GameSystem.warrior[0, j]));
	}

	[Fact]
	public void CampsAreFriendsToThemselvesFoesToEachOtherAndNeutralToNone()
	{
		Play.Start();
		// Same camp gives 1, a side of 0 gives 0, and camps 1 and 2 give -1 either way round.
		Assert.Equal(1, GameSystem.GetCampRelationship(0, 0));
		Assert.Equal(0, GameSystem.GetCampRelationship(0, 2));
		Assert.Equal(0, GameSystem.GetCampRelationship(1, 0));
		Assert.Equal(1, GameSystem.GetCampRelationship(2, 2));
		Assert.Equal(-1, GameSystem.GetCampRelationship(1, 2));
		Assert.Equal(-1, GameSystem.GetCampRelationship(2, 1));
	}

	[Fact]
	public void TheMenuKeyOpensTheQuitDialogNoClosesItAndYesQuits()
	{
		Play.Start();
		Play.Press(KeyCode.Escape);
		Assert.True(Shown(text.quitGame));
		// Return on the dialog's first choice closes it, as Backspace does.
		Play.Press(KeyCode.Return);
		Assert.False(Shown(text.quitGame));
		Play.Press(KeyCode.Escape);
		Play.Press(KeyCode.Backspace);
		Assert.False(Shown(text.quitGame));
		Play.Press(KeyCode.Escape);
		// Right moves to the quitting choice, and only the Return after it sets quitRequested.
		Play.Press(KeyCode.RightArrow);
		Assert.False(Engine.quitRequested);
		Play.Press(KeyCode.Return);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void StartLoadsAndReloadsAsAMatchWithTheSlotsFighters()
	{
		Play.Start();
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		// Player 1 already holds the first slot, so this Return makes the second a computer; two
		// Ups bring the cursor back to Start.
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		Play.Press(KeyCode.UpArrow);
		Play.Press(KeyCode.UpArrow);
		Play.Press(KeyCode.Return);
		Assert.True(Shown(text.loading));
		// Forty frames at 1/30 s give the scene time to load and spawn.
		Play.Frames(40);
		RoleFeature[] f = Fighters();
		Assert.Equal(2, f.Length);
		RoleFeature p = f.Single(r => !r.IsAI()), c = f.Single(r => r.IsAI());
		// Slot value 1 becomes playerController 0, and both fighters are in camp 1.
		Assert.Equal(new[] { 0, 1, 1 }, new[] { p.roleControlInfo.playerController, p.roleControlInfo.camp, c.roleControlInfo.camp });
		// Camp 1 spawns within 10 units of x -25, z 0.
		Assert.All(f, r => Assert.True(Mathf.Abs(r.transform.position.x + 25) <= 10 && Mathf.Abs(r.transform.position.z) <= 10));
		Assert.NotNull(c.GetComponentInChildren<AIInput>());
		Assert.False(c.roleControlInfo.withCam);
		// The computer gets no camera, so the one player's view fills the screen.
		Assert.Equal(new Rect(0, 0, 1, 1), ViewOf(0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FourViewsMakeAGridByColumnsOtherCountsStripsFromTheTop()
	{
		Play.Match(1, 2, 0, 0, 3, 4, 0, 0);
		// The four views fill columns first: players 0 and 1 on the left, top then bottom, and
		// players 2 and 3 on the right.
		Assert.Equal(new Rect(0, 0.5f, 0.5f, 0.5f), ViewOf(0));
		Assert.Equal(new Rect(0, 0, 0.5f, 0.5f), ViewOf(1));
		Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), ViewOf(2));
		Assert.Equal(new Rect(0.5f, 0, 0.5f, 0.5f), ViewOf(3));
		// With three players and a computer there are three strips of height 1/3 in slot order,
		// camp 1 first: player 0 on top at y 2/3, player 2 in the middle, and player 1 at the
		// bottom at 0.
		Play.Match(1, -1, 0, 0, 3, 2, 0, 0);
		Assert.Equal(3, Object.FindObjectsOfType<CameraSet>().Length);
		Assert.Equal(2f / 3, ViewOf(0).y, 4);
		Assert.Equal(1f / 3, ViewOf(2).height, 4);
		Assert.Equal(0, ViewOf(1).y, 4);
	}

	[Fact]
	public void ComputersAloneGetSplitViewsUpToFourAndOneWatchAboveFour()
	{
		Play.Match(-1, 0, 0, 0, -1, 0, 0, 0);
		// With no player, two computers still get two half-height strips.
		Assert.Equal(new[] { 0.5f, 0 }, Object.FindObjectsOfType<CameraSet>().Select(c => c.camera.rect.y).OrderDescending());
		Assert.Empty(Object.FindObjectsOfType<CamWatch>());
		// Five computers exceed four, so no CameraSet is made and one CamWatch covers the match.
		Play.Match(-1, -1, -1, 0, -1, -1, 0, 0);
		Assert.Equal(5, Fighters().Length);
		Assert.Empty(Object.FindObjectsOfType<CameraSet>());
		Assert.Single(Object.FindObjectsOfType<CamWatch>());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ACampLeftEmptyLosesOnceAndPlayersAreAskedToRestart()
	{
		Play.Match(1, 0, 0, 0, -1, -1, 0, 0);
		foreach (RoleFeature f in Fighters().Where(r => r.IsAI())) Kill(f);
		Play.Frames(5);
		// The index is the camp minus one, so camp 2 has lost once.
		Assert.Equal(new[] { 0, 1 }, GameSystem.campLoseTimer);
		Assert.True(Shown(text.ifRestart));
		// The label is camp text, the camp number, loseTimes text, then the count.
		Assert.True(Shown(text.camp + 2 + text.loseTimes + 1));
		// Return restarts the match, which neither adds a loss nor keeps a surviving computer.
		Play.Press(KeyCode.Return);
		Play.Frames(10);
		Assert.Equal(3, Fighters().Length);
		Assert.Equal(new[] { 0, 1 }, GameSystem.campLoseTimer);
		Assert.Null(AIManager.survivedAI);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ComputersAloneRestartByThemselvesCarryingTheWinnerOver()
	{
		Play.Match(-1, 0, 0, 0, -1, 0, 0, 0);
		// An attackGap of 7 marks camp 1's computer, so the winner can be recognised after the
		// carry-over.
		Fighters().Single(r => r.roleControlInfo.camp == 1).aiInfo.attackGap = 7;
		Kill(Fighters().Single(r => r.roleControlInfo.camp == 2));
		Play.Frames(5);
		// With no player, no restart question is drawn.
		Assert.False(Shown(text.ifRestart));
		Assert.Equal(7, AIManager.survivedAI.attackGap);
		// Thirty more frames let the match restart on its own with two fighters and the loss count
		// unchanged.
		Play.Frames(30);
		Assert.Equal(2, Fighters().Length);
		Assert.Equal(new[] { 0, 1 }, GameSystem.campLoseTimer);
	}

	[Fact]
	public void TheMatchMenuContinuesRestartsOrGoesBackToTheStartScreen()
	{
		Play.Match(1, 0, 0, 0, -1, 0, 0, 0);
		RoleFeature first = Fighters()[0];
		Play.Press(KeyCode.Escape);
		Assert.True(Shown(text.goon));
		// Return on the menu's first item continues, and the same fighter lives on.
		Play.Press(KeyCode.Return);
		Play.Frames(10);
		Assert.False(Shown(text.goon));
		// Unity's == treats a destroyed object as null, so this checks that the fighter was not
		// replaced.
		Assert.True(first != null);
		Play.Press(KeyCode.Escape);
		// Down, Return restarts: the old fighter is destroyed and a new pair spawned.
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Return);
		Play.Frames(10);
		Assert.True(first == null);
		Assert.Equal(2, Fighters().Length);
		Kill(Fighters().Single(r => !r.IsAI()));
		Play.Frames(5);
		Assert.NotNull(AIManager.survivedAI);
		// Backspace dismisses the restart question; Up then selects going back to the start
		// screen, which clears the fighters and survivedAI.
		Play.Press(KeyCode.Backspace);
		Play.Press(KeyCode.Escape);
		Play.Press(KeyCode.UpArrow);
		Play.Press(KeyCode.Return);
		Assert.Empty(Fighters());
		Assert.True(Shown(text.start));
		Assert.Null(AIManager.survivedAI);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PauseStopsTimeAndClothTakesAScreenshotAndKeepsTheMenuShut()
	{
		Play.Match(1, 0, 0, 0, -1, 0, 0, 0);
		// Files already in Screenshot are remembered, so only the shot taken here is counted and
		// deleted.
		string[] before = Directory.Exists("Screenshot") ? Directory.GetFiles("Screenshot") : new string[0];
		Play.Press(KeyCode.P);
		string[] shots = Directory.GetFiles("Screenshot").Except(before).ToArray();
		foreach (string shot in shots) File.Delete(shot);
		Assert.Single(shots);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, Time.fixedDeltaTime);
		Assert.True(Shown(text.pausing));
		Assert.All(Object.FindObjectsOfType<InteractiveCloth>(), c => Assert.False(c.enabled));
		// While paused, Escape does not open the match menu.
		Play.Press(KeyCode.Escape);
		Assert.False(Shown(text.goon));
		Play.Press(KeyCode.P);
		foreach (string shot in Directory.GetFiles("Screenshot").Except(before)) File.Delete(shot);
		// The folder is removed only if it did not exist before the test.
		if (before.Length == 0) Directory.Delete("Screenshot");
		Assert.Equal(1, Time.timeScale);
		Assert.All(Object.FindObjectsOfType<InteractiveCloth>(), c => Assert.True(c.enabled));
	}
}
