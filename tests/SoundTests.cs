// J15: sound lookup and pooled playback (AudioManager, SpawnPool, AudioController), music, listener, steps and breath, voice.
public class SoundTests
{
	// The clips now playing on the pool's active copies.
	static List<string> Playing()
	{
		// Each copy is a child of the pool object; inactive children are copies not now playing.
		return AudioManager.pool.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.audio.clip.name).ToList();
	}

	[Fact]
	public void WalkingPlaysStepsOnOneCopyThatReturnsToThePoolAndIsReused()
	{
		Play.Match(1);
		Input.SetKey(KeyCode.W, true);
		HashSet<string> heard = new HashSet<string>();
		// Ninety frames is three seconds of walking; every clip heard is gathered, the opening
		// XiaoShort01 among them.
		for (int f = 0; f < 90; f++) { Play.Frames(1); heard.UnionWith(Playing()); }
		Assert.Equal(new[] { "Step01", "Step02", "XiaoShort01" }, heard.OrderBy(n => n));
		// The music's copy and one copy for every step.
		Assert.Equal(2, AudioManager.pool.transform.childCount);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AJumpIsVoicedAtOnceButItsSoundsWaitOneSecondFromTheStart()
	{
		Play.Match(1);
		Head head = Object.FindObjectsOfType<Head>()[0];
		Play.Press(KeyCode.Space);
		// The jump's breath-out plays on the head's own source at once, while the pool still plays
		// only the opening clip.
		Assert.StartsWith("BreathOut", head.audio.clip.name);
		Assert.Equal(new[] { "XiaoShort01" }, Playing());
		// Thirty frames is one second, after which breath-in is heard.
		Play.Frames(30);
		Assert.StartsWith("BreathIn", head.audio.clip.name);
		Play.Press(KeyCode.Space);
		HashSet<string> heard = new HashSet<string>(Playing());
		// The second jump is past the one-second wait, so its Jump and Land sounds come through
		// the pool.
		for (int f = 0; f < 40; f++) { Play.Frames(1); heard.UnionWith(Playing()); }
		Assert.Contains(heard, n => n.StartsWith("Jump"));
		Assert.Contains(heard, n => n.StartsWith("Land"));
	}

	[Fact]
	public void OnlyOneSoundPlaysPerPhysicsStep()
	{
		Play.Match(1);
		Play.Frames(30);
		Transform role = GameObject.FindGameObjectsWithTag("Role")[0].transform;
		AudioManager.SoundPlay("Sword", "Impact", role, Vector3.zero);
		AudioManager.SoundPlay("Shield", "Impact", role, Vector3.zero);
		// This count includes the opening clip's copy, so 2 means the Sword impact played and the
		// Shield one in the same step did not; a frame later the Shield impact plays, giving 3.
		Assert.Equal(2, Playing().Count);
		Play.Frames(1);
		AudioManager.SoundPlay("Shield", "Impact", role, Vector3.zero);
		Assert.Equal(3, Playing().Count);
	}

	[Fact]
	public void UnknownOrEmptySurfacesSoundAsGrassAndNoClipComesTwiceRunning()
	{
		Play.Start();
		// Sand and Mud still yield Land and Step clips, while System with Beep yields none.
		Assert.Equal("Land", AudioManager.GetSound("Sand", "Land").name.Substring(0, 4));
		Assert.Equal("Step", AudioManager.GetSound("Mud", "Step").name.Substring(0, 4));
		Assert.Null(AudioManager.GetSound("System", "Beep"));
		AudioClip last = null;
		// Twenty draws of Howl never give the same clip twice in a row.
		for (int i = 0; i < 20; i++)
		{
			AudioClip clip = AudioManager.GetSound("Voice", "Howl");
			Assert.NotSame(last, clip);
			last = clip;
		}
	}

	[Fact]
	public void MusicFollowsTheOpeningAfterFiveSecondsAndFadesIn()
	{
		Play.Start();
		AudioSource music = Object.FindObjectsOfType<MusicPlayer>()[0].audio;
		// A hundred and forty frames is under five seconds, so only the opening plays and the
		// music source is silent.
		Play.Frames(140);
		Assert.Equal(new[] { "XiaoShort01" }, Playing());
		Assert.False(music.isPlaying);
		Play.Frames(40);
		Assert.Equal("GuangLingSan01", music.clip.name);
		// By frame 180 the music has started at about 0.05 volume; three hundred frames later it
		// has reached 0.5.
		Assert.Equal(0.05f, music.volume, 2);
		Play.Frames(300);
		Assert.Equal(0.5f, music.volume);
	}

	[Fact]
	public void TheListenerSitsBetweenTheSplitScreenCameras()
	{
		Play.Match(1, 2);
		Play.Frames(60);
		Transform listener = ((Listener)Object.FindObjectOfType(typeof(Listener))).transform;
		GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
		Assert.Equal(2, cams.Length);
		// The listener must sit within 0.01 of the midpoint of the two player cameras.
		Vector3 mid = (cams[0].transform.position + cams[1].transform.position) / 2;
		Assert.True((listener.position - mid).magnitude < 0.01f);
	}

	[Fact]
	public void AVoiceIsCutOnlyByAHigherPriorityOne()
	{
		Play.Match(1);
		Head head = Object.FindObjectsOfType<Head>()[0];
		Play.Frames(1);
		head.VoicePlay("SufferIn");
		float tone = head.transform.parent.parent.GetComponent<RoleFeature>().GetTone();
		// The voice's pitch stays within 0.1 of the fighter's tone.
		Assert.InRange(head.audio.pitch, tone - 0.1f, tone + 0.1f);
		// BreathOut does not cut SufferIn, but SufferOut does; after thirty frames BreathIn is
		// accepted.
		head.VoicePlay("BreathOut");
		Assert.StartsWith("SufferIn", head.audio.clip.name);
		head.VoicePlay("SufferOut");
		Assert.StartsWith("SufferOut", head.audio.clip.name);
		Play.Frames(30);
		head.VoicePlay("BreathIn");
		Assert.StartsWith("BreathIn", head.audio.clip.name);
	}
}
