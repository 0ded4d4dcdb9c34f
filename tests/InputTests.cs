// J18: keyboard keys through Input and GamepadInput into PlayerInput's InputData.
public class InputTests
{
	[Fact]
	public void ReturnGivesYesOnItsFirstFrameAndAnArrowMovesTheCursor()
	{
		Play.Start();
		Input.SetKey(KeyCode.Return, true);
		Play.Frames(1);
		InputData p = PlayerInput.playerInput[0];
		Assert.Equal(5, p.controller);
		Assert.True(p.yes && p.yesP);
		Play.Frames(1);
		Assert.True(p.yes && !p.yesP);
		Input.SetKey(KeyCode.Return, false);
		Input.SetKey(KeyCode.LeftArrow, true);
		Play.Frames(1);
		Assert.True(p.left && p.leftP && !p.yes);
		// The release is found on the key let go, not on its alternate.
		Assert.True(GamepadInput.GameInput.GetButtonUp(GamepadInput.Button.A, GamepadInput.Index.Zero));
		Assert.True(GamepadInput.GameInput.GetButtonUp(GamepadInput.Button.A, GamepadInput.Index.Any));
		Assert.True(p.move.x < 0);
		// Mouse up looks up: the input manager inverts the mouse's y against the pad's.
		Play.Mouse(0, 10, 0, 1);
		Assert.True(p.turn.y > 0);
	}

	[Fact]
	public void AnIdlePadIsHandedOverOnlyAfterTenSeconds()
	{
		Play.Start();
		Play.Frames(1);
		InputData[] p = PlayerInput.playerInput;
		p[0].controller = 2; p[1].controller = 1; p[2].controller = 3; p[3].controller = 4;
		Play.Frames(30 * 9);
		Play.Press(KeyCode.X);
		Assert.Equal(2, p[0].controller);
		Play.Frames(30 * 2);
		Play.Press(KeyCode.X);
		Assert.Equal(5, p[0].controller);
	}

	[Fact]
	public void ATapAgainOnTheSameWayRuns()
	{
		Play.Start();
		Play.Press(KeyCode.X);
		InputData p = PlayerInput.playerInput[0];
		Input.SetKey(KeyCode.D, true);
		Play.Frames(10);
		Assert.False(p.runP);
		Input.SetKey(KeyCode.D, false);
		Play.Frames(1);
		Input.SetKey(KeyCode.D, true);
		Play.Frames(1);
		Assert.True(p.runP);
		// Swung from up-right to down-right, a tap to the right runs: the way taken crosses the 0/360 seam.
		Input.SetKey(KeyCode.W, true);
		Play.Frames(10);
		Input.SetKey(KeyCode.W, false); Input.SetKey(KeyCode.S, true);
		Play.Frames(5);
		Input.SetKey(KeyCode.D, false); Input.SetKey(KeyCode.S, false);
		Play.Frames(1);
		Input.SetKey(KeyCode.D, true);
		Play.Frames(1);
		Assert.True(p.runP);
	}
}
