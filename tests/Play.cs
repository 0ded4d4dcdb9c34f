// The tests' way into the game: the host's prefabs and scene, a fresh start, keys in, frames run.
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// Starts the game afresh at the start screen, clearing first the statics that the game keeps across scenes.
	public static void Start()
	{
		Host.Game.Load();
		Engine.Reset();
		Set(typeof(GameSystem), "alreadyInitialized", false);
		Set(typeof(GameSystem), "warrior", null);
		Set(typeof(GameSystem), "campRelationship", null);
		Set(typeof(GameSystem), "isNextStarter", true);
		Set(typeof(GameSystem), "isPausing", false);
		Set(typeof(PlayerInput), "controller", null);
		Set(typeof(AIManager), "survivedAI", null);
		Random.seed = 1;
		Engine.LoadScene("PKScene");
	}

	public static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}

	public static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	// Starts a match as the start screen leaves it: camp 1's slots then camp 2's (0 empty, -1 computer, n player n).
	public static void Match(params int[] slots)
	{
		Start();
		int[,] warrior = new int[2, 4];
		for (int i = 0; i < slots.Length; i++) warrior[i / 4, i % 4] = slots[i];
		GameSystem.warrior = warrior;
		Set(typeof(GameSystem), "isNextStarter", false);
		Engine.LoadScene("PKScene");
		Frames(2);
	}

	public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(1f / 30f); }

	// The mouse moves by x and y and scrolls by scroll on each of n frames.
	public static void Mouse(float x, float y, float scroll, int n)
	{
		for (int i = 0; i < n; i++) { Input.MoveMouse(x, y, scroll); Frames(1); }
	}

	// A key pressed for one frame and released the next.
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true); Frames(1);
		Input.SetKey(key, false); Frames(1);
	}
}
