/*
 * Loads every game sound from Resources into nested clip tables once, then serves them through
 * static calls. Each call picks a clip by type and action name and plays it on a pooled copy of
 * the AudioShooter prefab. Awake fills the instance tables and publishes them through the static
 * role, weapon, system and music fields. It does this only while GameSystem.alreadyInitialized is
 * false, so later scenes keep the first load. GetSound maps names to a clip array and RandomClip
 * picks one. SoundPlay also ties the copy to a moving parent and allows one positional sound per
 * physics step.
 */
using UnityEngine;
using PathologicalGames;

public class AudioManager : MonoBehaviour {
	/// <summary>
	/// This prefab is loaded once in Awake and cloned from the pool for every sound played.
	/// </summary>
	private	static Transform	audioShooter;
	/// <summary>
	/// Counts positional play requests since the last physics step; FixedUpdate resets it and
	/// SoundPlay checks it.
	/// </summary>
	private	static int			limitUpdatePlay;
	/// <summary>
	/// Holds the pool that sound copies come from and return to; it is set in every Awake, unlike
	/// the clip tables.
	/// </summary>
	public	static SpawnPool	pool;

	/// <summary>
	/// These serializable classes mirror the folder layout under Resources/Audio, with one clip
	/// array per folder.
	/// </summary>
	[System.Serializable]
	public class RoleType {
		public	GroundLand		ground;
		public	VoiceSound		voice;
		public	ClothSound		cloth;
	}
	[System.Serializable]
	public class GroundLand {
		public	GroundSound	grass;
		public	GroundSound	rock;
		public	GroundSound	gravel;
		public	GroundSound	sand;
		public	GroundSound	water;
		public	GroundSound	wood;
	}
	[System.Serializable]
	public class GroundSound {
		public	AudioClip[]		step;
		public	AudioClip[]		run;
		public	AudioClip[]		jump;
		public	AudioClip[]		land;
		public	AudioClip[]		fall;
		public	AudioClip[]		blood;
	}
	[System.Serializable]
	public class VoiceSound {
		public	AudioClip[]		breathIn;
		public	AudioClip[]		breathOut;
		public	AudioClip[]		howl;
		public	AudioClip[]		attack;
		public	AudioClip[]		sufferIn;
		public	AudioClip[]		sufferOut;
	}
	[System.Serializable]
	public class ClothSound {
		public	AudioClip[]		wind;
		public	AudioClip[]		tear;
	}
	[System.Serializable]
	public class WeaponType {
		public	SwordSound		sword;
		public	WeaponSound		shield;
		public	BowSound		bow;
		public	WeaponSound		arrow;
	}
	[System.Serializable]
	public class WeaponSound {
		public	AudioClip[]		rub;
		public	AudioClip[]		impact;
		public	AudioClip[]		wind;
	}
	[System.Serializable]
	public class SwordSound : WeaponSound {
		public	AudioClip[]		take;
		public	AudioClip[]		back;
	}
	[System.Serializable]
	public class BowSound : WeaponSound {
		public	AudioClip[]		shoot;
	}
	[System.Serializable]
	public class SystemType {
		public	AudioClip[]		click;
	}
	[System.Serializable]
	public class MusicType {
		public	AudioClip[]		xiaoShort;
		public	AudioClip[]		guangLingSan;
	}

	/// <summary>
	/// These instance tables are filled by LoadAudioResouces from Resources rather than assigned in
	/// the Inspector.
	/// </summary>
	[HideInInspector]
	public	RoleType 		roleSound 	= new RoleType();
	[HideInInspector]
	public	WeaponType 		weaponSound = new WeaponType();
	[HideInInspector]
	public	SystemType 		systemSound = new SystemType();
	[HideInInspector]
	public	MusicType 		musicSound 	= new MusicType();

	/// <summary>
	/// GetSound reads these static tables; they are replaced by the instance tables on first load
	/// and kept for later instances.
	/// </summary>
	public	static RoleType 	role 		= new RoleType();
	public	static WeaponType 	weapon 		= new WeaponType();
	public	static SystemType 	system 		= new SystemType();
	public	static MusicType 	music 		= new MusicType();

	/// <summary>
	/// Every volume set here is scaled by this value; music and system sounds play at exactly this
	/// level.
	/// </summary>
	public	static float		mainVolume = 0.5f;

	void Awake () {
		pool = GetComponent<SpawnPool>();
		// Only the first AudioManager loads clips and calls GameSystem.InitializeStep; later ones
		// only take over the pool reference.
		if (!GameSystem.alreadyInitialized) {
			audioShooter = Resources.Load<GameObject> ("Audio/AudioShooter").transform;
			LoadAudioResouces ();

			role = roleSound;
			weapon = weaponSound;
			system = systemSound;
			music = musicSound;
			// This call comes after the static tables point at the loaded clips.
			GameSystem.InitializeStep ();
		}
	}

	/// <summary>
	/// Each path is relative to Resources/Audio; a missing folder yields an empty array, which
	/// RandomClip turns into no sound.
	/// </summary>
	void LoadAudioResouces () {
		roleSound.ground.grass.step = Load ("Role/Ground/Grass/Step");
		roleSound.ground.grass.run  = Load ("Role/Ground/Grass/Run");
		roleSound.ground.grass.jump = Load ("Role/Ground/Grass/Jump");
		roleSound.ground.grass.land = Load ("Role/Ground/Grass/Land");
		roleSound.ground.grass.fall = Load ("Role/Ground/Grass/Fall");
		roleSound.ground.grass.blood = Load ("Role/Ground/Grass/Blood");

		roleSound.ground.rock.step = Load ("Role/Ground/Rock/Step");
		roleSound.ground.rock.run  = Load ("Role/Ground/Rock/Run");
		roleSound.ground.rock.jump = Load ("Role/Ground/Rock/Jump");
		roleSound.ground.rock.land = Load ("Role/Ground/Rock/Land");
		roleSound.ground.rock.fall = Load ("Role/Ground/Rock/Fall");
		roleSound.ground.rock.blood = Load ("Role/Ground/Rock/Blood");

		roleSound.ground.gravel.step = Load ("Role/Ground/Gravel/Step");
		roleSound.ground.gravel.run  = Load ("Role/Ground/Gravel/Run");
		roleSound.ground.gravel.jump = Load ("Role/Ground/Gravel/Jump");
		roleSound.ground.gravel.land = Load ("Role/Ground/Gravel/Land");
		roleSound.ground.gravel.fall = Load ("Role/Ground/Gravel/Fall");
		roleSound.ground.gravel.blood = Load ("Role/Ground/Gravel/Blood");

		roleSound.ground.sand.step = Load ("Role/Ground/Sand/Step");
		roleSound.ground.sand.run  = Load ("Role/Ground/Sand/Run");
		roleSound.ground.sand.jump = Load ("Role/Ground/Sand/Jump");
		roleSound.ground.sand.land = Load ("Role/Ground/Sand/Land");
		roleSound.ground.sand.fall = Load ("Role/Ground/Sand/Fall");
		roleSound.ground.sand.blood = Load ("Role/Ground/Sand/Blood");

		roleSound.ground.water.step = Load ("Role/Ground/Water/Step");
		roleSound.ground.water.run  = Load ("Role/Ground/Water/Run");
		roleSound.ground.water.jump = Load ("Role/Ground/Water/Jump");
		roleSound.ground.water.land = Load ("Role/Ground/Water/Land");
		roleSound.ground.water.fall = Load ("Role/Ground/Water/Fall");
		roleSound.ground.water.blood = Load ("Role/Ground/Water/Blood");

		roleSound.ground.wood.step = Load ("Role/Ground/Wood/Step");
		roleSound.ground.wood.run  = Load ("Role/Ground/Wood/Run");
		roleSound.ground.wood.jump = Load ("Role/Ground/Wood/Jump");
		roleSound.ground.wood.land = Load ("Role/Ground/Wood/Land");
		roleSound.ground.wood.fall = Load ("Role/Ground/Wood/Fall");
		roleSound.ground.wood.blood = Load ("Role/Ground/Wood/Blood");

		roleSound.voice.breathIn = Load ("Role/Voice/BreathIn");
		roleSound.voice.breathOut = Load ("Role/Voice/BreathOut");
		roleSound.voice.howl = Load ("Role/Voice/Howl");
		roleSound.voice.attack = Load ("Role/Voice/Attack");
		roleSound.voice.sufferIn = Load ("Role/Voice/SufferIn");
		roleSound.voice.sufferOut = Load ("Role/Voice/SufferOut");

		roleSound.cloth.wind = Load ("Role/Cloth/Wind");
		roleSound.cloth.tear = Load ("Role/Cloth/Tear");

		weaponSound.sword.rub = Load ("Weapon/Sword/Rub");
		weaponSound.sword.impact = Load ("Weapon/Sword/Impact");
		weaponSound.sword.wind = Load ("Weapon/Sword/Wind");
		weaponSound.sword.take = Load ("Weapon/Sword/Take");
		weaponSound.sword.back = Load ("Weapon/Sword/Back");

		weaponSound.shield.rub = Load ("Weapon/Shield/Rub");
		weaponSound.shield.impact = Load ("Weapon/Shield/Impact");
		weaponSound.shield.wind = Load ("Weapon/Shield/Wind");

		weaponSound.bow.rub = Load ("Weapon/Bow/Rub");
		weaponSound.bow.impact = Load ("Weapon/Bow/Impact");
		weaponSound.bow.wind = Load ("Weapon/Bow/Wind");
		weaponSound.bow.shoot = Load ("Weapon/Bow/Shoot");

		weaponSound.arrow.rub = Load ("Weapon/Arrow/Rub");
		weaponSound.arrow.impact = Load ("Weapon/Arrow/Impact");
		weaponSound.arrow.wind = Load ("Weapon/Arrow/Wind");

		systemSound.click = Load ("System/Click");

		musicSound.xiaoShort = Load ("Music/XiaoShort");
		musicSound.guangLingSan = Load ("Music/GuangLingSan");
	}

	AudioClip[] Load (string path) {
		return Resources.LoadAll<AudioClip> ("Audio/" + path);
	}

	/// <summary>
	/// Runs once per physics step, so SoundPlay accepts one positional sound per step across all
	/// callers.
	/// </summary>
	void FixedUpdate () {
		limitUpdatePlay = 0;
	}

	/// <summary>
	/// Unlike SoundPlay, music and system sounds skip the startup and per-step limits and the
	/// random volume and pitch; num is passed on to GetSound.
	/// </summary>
	public static void MusicPlay (string soundAct, int num = 0) {
		AudioClip ac = GetSound ("Music", soundAct, num);
		if (ac) {
			Transform tfClone = pool.Spawn (audioShooter);
			tfClone.audio.clip = ac;
			tfClone.audio.volume = mainVolume * 1;
			tfClone.audio.pitch = 1;
			tfClone.audio.Play ();
		}
	}

	/// <summary>
	/// For Click, GetSound adds one to num, so num 0 gives the first clip rather than a random one.
	/// </summary>
	public static void SystemPlay (string soundAct, int num) {
		AudioClip ac = GetSound ("System", soundAct, num);
		if (ac) {
			Transform tfClone = pool.Spawn (audioShooter);
			tfClone.audio.clip = ac;
			tfClone.audio.volume = mainVolume * 1;
			tfClone.audio.pitch = 1;
			tfClone.audio.Play ();
		}
	}

	/// <summary>
	/// Plays the clip for soundType and soundAct on a copy that follows parent at offset relPos.
	/// </summary>
	public static void SoundPlay (string soundType, string soundAct, Transform parent, Vector3 relPos, 
	                              float volume = 1, float pitch = 1) {
		// Stays silent for one second after GameSystem.startTime and after the first request in a
		// physics step; the counter also rises on rejected calls.
		if (Time.time - GameSystem.startTime > 1f && limitUpdatePlay < 1) {
			AudioClip ac = GetSound (soundType, soundAct);
			if (ac) {
				Transform tfClone = pool.Spawn (audioShooter);
				tfClone.GetComponent<AudioController>().SetPos (parent, relPos);
				tfClone.audio.clip = ac;
				// Volume is jittered by up to 20% and capped at 1 before mainVolume is applied;
				// for example, volume 1 with jitter +0.15 gives min(1, 1.15) = 1, and times 0.5
				// gives 0.5.
				tfClone.audio.volume = mainVolume * Mathf.Min (1, volume * (1 + Random.Range (-0.2f, 0.2f)));
				// Pitch varies by up to 10% either way; for example, 1.2 becomes somewhere from
				// 1.08 to 1.32.
				tfClone.audio.pitch = pitch * (1 + Random.Range (-0.1f, 0.1f));
				// Take clips start 0.4 seconds after the call.
				if (soundAct == "Take") {
					tfClone.audio.PlayDelayed (0.4f);
				} else {
					tfClone.audio.Play ();
				}
			}
		}
		limitUpdatePlay ++;
	}

	/// <summary>
	/// Resolves names to a clip in this order: System and Music by action, ground actions by
	/// surface type, then Voice, Cloth, Sword, Shield and Bow, with any other type treated as
	/// Arrow. An unknown action gets the last branch of its type, or null for System and Music.
	/// </summary>
	public static AudioClip GetSound (string soundType, string soundAct, int num = 0) {
		if (soundType == "System") {
			switch (soundAct) {
			case "Click"	: return RandomClip (system.click, num + 1);
			default			: return null;
			}
		} else
		if (soundType == "Music") {
			switch (soundAct) {
			// XiaoShort ignores num and always takes a random pick.
			case "XiaoShort": 	return RandomClip (music.xiaoShort);
			// num 0 picks at random; a value of 1 or more selects that clip directly.
			case "GuangLingSan":return RandomClip (music.guangLingSan, num);
			default		: return null;
			}
		} else
		if ((soundAct == "Step") || (soundAct == "Run") || (soundAct == "Jump") ||
		    (soundAct == "Land") || (soundAct == "Fall") || (soundAct == "Blood")) {
			// Unknown surface names and unset surfaces both use grass.
			GroundSound gs = new GroundSound ();
			switch (soundType) {
			case "Grass"	: gs = role.ground.grass;	break;
			case "Gravel"	: gs = role.ground.gravel;	break;
			case "Sand"		: gs = role.ground.sand;	break;
			case "Water"	: gs = role.ground.water;	break;
			case "Wood"		: gs = role.ground.wood;	break;
			case "Rock"		: gs = role.ground.rock;	break;
			default			: gs = role.ground.grass;	break;
			}
			if (gs == null) {
				gs = role.ground.grass;
			}
			AudioClip ac;
			switch (soundAct) {
			case "Blood"	: ac = RandomClip (gs.blood); 	break;
			case "Jump"		: ac = RandomClip (gs.jump); 	break;
			case "Land"		: ac = RandomClip (gs.land); 	break;
			case "Fall"		: ac = RandomClip (gs.fall); 	break;
			case "Step"		: ac = RandomClip (gs.step); 	break;
			case "Run"		: ac = RandomClip (gs.run); 	break;
			default			: ac = RandomClip (gs.step); 	break;
			}
			// A surface with no clips for this action retries as grass; for example, an empty
			// Sand/Land returns a Grass/Land clip. Grass itself ends the recursion.
			if (ac == null && soundType != "Grass") {
				return GetSound ("Grass", soundAct);
			}
			return ac;
		} else
		if (soundType == "Voice") {
			if (soundAct == "Howl") {
				return RandomClip (role.voice.howl);
			} else if (soundAct == "Attack") {
				return RandomClip (role.voice.attack);
			} else if (soundAct == "SufferIn") {
				return RandomClip (role.voice.sufferIn);
			} else if (soundAct == "SufferOut") {
				return RandomClip (role.voice.sufferOut);
			} else if (soundAct == "BreathIn") {
				return RandomClip (role.voice.breathIn);
			} else  {
				return RandomClip (role.voice.breathOut); // BreathOut
			}
		} else
		if (soundType == "Cloth") {
			if (soundAct == "Tear") {
				return RandomClip (role.cloth.tear);
			} else {
				return RandomClip (role.cloth.wind);
			}
		} else 
		if (soundType == "Sword") {
			if (soundAct == "Wind") {
				return RandomClip (weapon.sword.wind);
			} else if (soundAct == "Impact") {
				return RandomClip (weapon.sword.impact);
			} else if (soundAct == "Take") {
				return RandomClip (weapon.sword.take);
			} else if (soundAct == "Back") {
				return RandomClip (weapon.sword.back);
			} else {
				return RandomClip (weapon.sword.rub); // Rub
			}
		} else
		if (soundType == "Shield") {
			if (soundAct == "Wind") {
				return RandomClip (weapon.shield.wind);
			} else if (soundAct == "Impact") {
				return RandomClip (weapon.shield.impact);
			} else {
				return RandomClip (weapon.shield.rub); // Rub
			}
		} else
		if (soundType == "Bow") {
			if (soundAct == "Wind") {
				return RandomClip (weapon.bow.wind);
			} else if (soundAct == "Impact") {
				return RandomClip (weapon.bow.impact);
			} else if (soundAct == "Shoot") {
				return RandomClip (weapon.bow.shoot);
			} else {
				return RandomClip (weapon.bow.rub); // Rub
			}
		} else 
			if (soundAct == "Wind") {
				return RandomClip (weapon.arrow.wind);
			} else if (soundAct == "Impact") {
				return RandomClip (weapon.arrow.impact);
			} else {
				return RandomClip (weapon.arrow.rub); // Rub
			}
	}

	/// <summary>
	/// Returns null for an empty array. num n returns clip n-1 directly. With num 0 it swaps a
	/// random later clip into slot 0 and returns it, which reorders the shared array.
	/// </summary>
	static AudioClip RandomClip (AudioClip[] clip, int num = 0) {
		if (clip.Length == 0) {
			return null;
		}
		if (num == 0) {
			if (clip.Length > 1) {
				// The integer range excludes the upper bound and index 0, so the clip just
				// returned is never picked twice running; for example, [A,B,C] with ran 2 becomes
				// [C,B,A] and returns C, which the next pick cannot reach.
				int ran = Random.Range (1, clip.Length);
				AudioClip ach = clip[0];
				clip[0] = clip[ran];
				clip[ran] = ach;
			}
			return clip[0];
		} else {
			return clip[num - 1];
		}
	}
}
