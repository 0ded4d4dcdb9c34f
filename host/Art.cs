// Blank placeholder art for the managers (textures, sounds, meshes, font), in the numbers their indexes need.
namespace Host
{
	public static partial class Game
	{
		static void Art(string folder, int count, Func<string, Object> make)
		{
			for (int i = 1; i <= count; i++)
			{
				string name = folder.Substring(folder.LastIndexOf('/') + 1) + i.ToString("00");
				Resources.Add(folder + "/" + name, make(name));
			}
		}

		static void LoadArt()
		{
			Resources.Add("Font/SentyZHAO", new Font { name = "SentyZHAO" });
			Resources.Add("Texture/Other/Mask", Build.Texture("Mask"));
			Resources.Add("Texture/Other/Logo_black", Build.Texture("Logo_black"));
			// Hats: three for each of the two camps; cloth and shoulder: four each.
			Art("Texture/Role/Hat", 6, Build.Texture);
			Art("Texture/Role/Cloth", 8, Build.Texture);
			Art("Texture/Role/Shoulder", 8, Build.Texture);
			// SystemPlay("Click", n) takes clip n, n up to 3; the music needs one piece of each.
			Art("Audio/System/Click", 4, n => new AudioClip { name = n, length = 0.2f });
			Art("Audio/Music/XiaoShort", 1, n => new AudioClip { name = n, length = 20f });
			Art("Audio/Music/GuangLingSan", 1, n => new AudioClip { name = n, length = 60f });
			foreach (string folder in new[] { "Role/Ground/Grass/Step", "Role/Ground/Grass/Run", "Role/Ground/Grass/Jump",
				"Role/Ground/Grass/Land", "Role/Ground/Grass/Fall", "Role/Ground/Grass/Blood", "Role/Voice/BreathIn",
				"Role/Voice/BreathOut", "Role/Voice/Howl", "Role/Voice/Attack", "Role/Voice/SufferIn", "Role/Voice/SufferOut",
				"Role/Cloth/Wind", "Role/Cloth/Tear", "Weapon/Sword/Rub", "Weapon/Sword/Impact", "Weapon/Sword/Wind",
				"Weapon/Sword/Take", "Weapon/Sword/Back", "Weapon/Shield/Rub", "Weapon/Shield/Impact", "Weapon/Shield/Wind",
				"Weapon/Bow/Rub", "Weapon/Bow/Impact", "Weapon/Bow/Wind", "Weapon/Bow/Shoot", "Weapon/Arrow/Rub",
				"Weapon/Arrow/Impact", "Weapon/Arrow/Wind" })
				Art("Audio/" + folder, 2, n => new AudioClip { name = n, length = 0.5f });
		}
	}
}
