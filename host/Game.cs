// The host's part of the engine's work: it serves the prefabs and the placeholder art through Resources and
// registers the scene, once.
namespace Host
{
	public static partial class Game
	{
		static bool loaded;

		public static void Load()
		{
			if (loaded) return;
			loaded = true;
			LoadArt();
			LoadRole();
			LoadWeapons();
			LoadEnvironment();
			LoadScene();
		}
	}
}
