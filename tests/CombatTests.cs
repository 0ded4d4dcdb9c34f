// J7: damage and death (WeaponHurt, SwordCollider, FleshHurt, RoleController health, BloodWound, SetImpact, Head).
public class CombatTests
{
	/// <summary>
	/// Sword sets these two fields, and Hit, Health and the tests below read them, so Sword must
	/// run first in each test.
	/// </summary>
	static RoleController foe;
	static Transform me;

	// Player 1 wears the two-handed sword and faces player 2; with attacking the attack key is held.
	static WeaponSet Sword(bool attacking)
	{
		Play.Match(1, 0, 0, 0, 2);
		Play.Press(KeyCode.Return);
		Input.SetKey(KeyCode.Y, true); Play.Frames(1);
		Input.SetKey(KeyCode.Mouse0, true); Play.Frames(1);
		Input.SetKey(KeyCode.Y, false); Play.Frames(2);
		// After 40 frames the held weapon's IsAttacking must equal attacking, so the rest of the
		// test knows which damage rule applies.
		Input.SetKey(KeyCode.Mouse0, attacking); Play.Frames(40);
		RoleFeature[] f = Object.FindObjectsOfType<RoleFeature>();
		me = f.First(r => r.GetCamp() == 1).transform.FindChild("Role");
		foe = f.First(r => r.GetCamp() == 2).transform.FindChild("Role").GetComponent<RoleController>();
		// The sword is looked up in the left hand first and then in the right.
		WeaponSet w = me.GetComponent<Equipment>().GetHolding(HandState.Left) ?? me.GetComponent<Equipment>().GetHolding(HandState.Right);
		Assert.Equal(attacking, w.IsAttacking());
		return w;
	}

	// The blade swings at v for one physics step, then touches the parts: returns the speed WeaponHurt reads.
	static float Hit(WeaponSet w, float v, params string[] parts)
	{
		// The velocity runs along the blade's local z axis.
		w.rigidbody.velocity = w.transform.TransformDirection(new Vector3(0, 0, v));
		// One fixed step lets the blade measure this speed before the touches are sent.
		Step(1);
		foreach (string p in parts) w.gameObject.SendMessage("OnTriggerEnter", foe.transform.FindChild(p).collider);
		// The returned value is the speed the blade's SwordCollider recorded, which may differ
		// from v.
		return w.GetComponentInChildren<SwordCollider>().GetSpeed();
	}

	static void Step(int n) { for (int i = 0; i < n; i++) Engine.Frame(Time.fixedDeltaTime); }
	/// <summary>
	/// The part name gets "Health" appended, so "leftArm" reads the private field leftArmHealth.
	/// </summary>
	static float Health(string part) { return (float)Play.Get(foe, part + "Health"); }

	[Fact]
	public void AttackingSwordWoundsByItsSpeed_HeadTwiceTheBody_WithBleedKnockbackAndVoice()
	{
		WeaponSet w = Sword(true);
		Vector3 at = foe.transform.position, away = at - me.position;
		float s = Hit(w, 8f, "Head/HeadFlesh", "Body/BodyFlesh");
		// The hurt is mass times speed. For example, mass 2 at speed 5 gives hurt 10, so the body
		// drops to 1 − 100/1000 = 0.9 and the head to 1 − 100/500 = 0.8.
		float hurt = w.rigidbody.mass * s;
		Step(6);
		Assert.Equal(1f - hurt * hurt / 1000f, Health("body"), 4);
		Assert.Equal(1f - hurt * hurt / 500f, Health("head"), 4);
		Assert.True(foe.transform.FindChild("Body/BodyFlesh/BloodWound").particleSystem.emissionRate > 0f);
		// The foe must have moved at least 0.1 along the level direction pointing away from the
		// attacker.
		Assert.True(Vector3.Dot(foe.transform.position - at, new Vector3(away.x, 0, away.z).normalized) > 0.1f);
		// The foe's cry comes from the HeadCloth audio, with a clip whose name starts with
		// "SufferOut".
		AudioSource voice = foe.transform.parent.FindChild("Substitute/HeadCloth").audio;
		Assert.True(voice.isPlaying);
		Assert.StartsWith("SufferOut", voice.clip.name);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OneTouchCountsItsPeakOnce_AndAnIdleBladeWoundsAtAQuarter()
	{
		WeaponSet w = Sword(false);
		Hit(w, 20f, "Body/BodyFlesh");
		// Only this 40-speed hit counts, at a quarter strength because the blade is idle. The
		// 20-speed touches before and after it add nothing.
		float peak = 0.25f * w.rigidbody.mass * Hit(w, 40f, "Body/BodyFlesh");
		Hit(w, 20f, "Body/BodyFlesh");
		Step(3);
		Assert.Equal(1f - peak * peak / 1000f, Health("body"), 4);
	}

	[Fact]
	public void HealthIsClamped_BodyAtMostTwiceHead_HeadAtMostBody_LimbsAtMostBodyStrength()
	{
		WeaponSet w = Sword(true);
		Hit(w, 17f, "Head/HeadFlesh");
		Step(3);
		Assert.True(Health("head") < 0.5f);
		// After the head hit, body health is held at twice head health. For example, head 0.4
		// gives body 0.8.
		Assert.Equal(2f * Health("head"), Health("body"), 4);
		Hit(w, 22f, "Body/BodyFlesh");
		Step(30);
		Assert.True(Health("body") < 0.5f);
		// After the body hit, head health can be no higher than body health, so the two are equal.
		Assert.Equal(Health("body"), Health("head"), 4);
		// The left arm is held to the private bodyStrength, which the hits have pushed below 0.9.
		Assert.Equal((float)Play.Get(foe, "bodyStrength"), Health("leftArm"), 4);
		Assert.True(Health("leftArm") < 0.9f);
	}

	[Fact]
	public void DeathThrowsTheWeaponsAndDropsClothHatAndHead()
	{
		WeaponSet w = Sword(true);
		Transform person = foe.transform.parent, cloth = person.FindChild("Substitute/BodyCloth");
		Transform headCloth = person.FindChild("Substitute/HeadCloth"), hat = headCloth.FindChild("Hat");
		Transform handle = foe.transform.FindChild("Body/BodyFlesh/BodyHandle");
		for (int i = 0; i < 2; i++)
			foe.GetComponent<Equipment>().GetEquipment(((GameObject)Object.Instantiate(Resources.Load("Weapon/DanshouYanlingdao"))).transform);
		Transform[] stored = person.Cast<Transform>().Where(t => t.GetComponent<WeaponSet>()).ToArray();
		Assert.Equal(3, stored.Length);
		Hit(w, 30f, "Head/HeadFlesh");
		Play.Frames(30);
		Assert.True(foe == null && person.GetComponent<RoleFeature>() == null);
		// On death every stored weapon is moved under a parent named "System".
		Assert.All(stored, s => Assert.Equal("System", s.parent.name));
		// The hat leaves the head cloth and becomes a sibling of it, and the body handle moves to
		// the person.
		Assert.Equal(headCloth.parent, hat.parent);
		Assert.Equal(person, handle.parent);
		// Both the hat and the body handle become free physics bodies.
		Assert.False(hat.rigidbody.isKinematic || handle.rigidbody.isKinematic);
		Assert.NotNull(headCloth.FindChild("BloodWound"));
		// Only the wounded head bleeds on.
		Assert.Null(handle.FindChild("BloodWound"));
		Play.Frames(150);
		// After 150 more frames the Head and BodyCloth scripts are removed and the cloth
		// simulation is switched off.
		Assert.Null(headCloth.GetComponent<Head>());
		Assert.False(cloth.GetComponent<InteractiveCloth>().enabled);
		Assert.Null(cloth.GetComponent<BodyCloth>());
		Assert.Empty(Engine.exceptions);
	}
}
