// The scene "PKScene" and the prefabs that its managers load: the objects and components that the code looks up.
namespace Host
{
	public static partial class Game
	{
		static void LoadScene()
		{
			Engine.Prefab("Audio/AudioShooter", () => Build.Obj("AudioShooter", null, typeof(AudioSource), typeof(AudioController)));
			Engine.Prefab("Audio/Listener", () => Build.Obj("Listener", null, typeof(AudioListener), typeof(Listener)));
			Engine.RegisterScene("PKScene", () =>
			{
				// Awake runs in the order made: the managers wake before GameSystem, which reads them.
				Build.Obj("PlayerInput", null, typeof(PlayerInput));
				Build.Obj("AudioManager", null, typeof(SpawnPool), typeof(AudioManager));
				Build.Obj("TextureManager", null, typeof(TextureManager));
				RoleManager roles = Build.Obj("RoleManager", null, typeof(RoleManager)).GetComponent<RoleManager>();
				// BodyCloth takes cloth meshes 4, 5 and 8 less 4; Head takes a hat per camp.
				roles.clothMesh = Enumerable.Range(1, 5).Select(i => Build.Mesh("Cloth" + i, 4)).ToArray();
				roles.hatMesh = Enumerable.Range(1, 2).Select(i => Build.Mesh("Hat" + i, 1)).ToArray();
				Build.Obj("ColorManager", null, typeof(ColorManager)).GetComponent<ColorManager>().backColor = new[] { Color.white };
				Build.Obj("GeneralSystem", null, typeof(GeneralSystem));
				Build.Obj("MusicPlayer", null, typeof(AudioSource), typeof(MusicPlayer));
				Build.Obj("System", null);
				Build.Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
				GameObject system = Build.Obj("GameSystem", null, typeof(GameSystem));
				Build.Obj("TempTrans", system.transform);
			});
		}
	}
}
