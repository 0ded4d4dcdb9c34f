// J5: weapons (ObjectProbe, Equipment, WeaponSet, fades); J6: archery (WeaponSet bow, BowBend, ArrowSet, Equipment).
public class WeaponTests
{
	// Player 1 in camp 1 with this loadout, player 2 standing in camp 2; the prefab's own loadout is put back.
	static RoleController Fighter(RoleFeature.InitialWeapons loadout)
	{
		Host.Game.Load();
		RoleFeature f = ((GameObject)Resources.Load("Role/Person")).GetComponent<RoleFeature>();
		RoleFeature.InitialWeapons kept = f.initialWeapons;
		// The loadout is set on the prefab itself, so it is put back in finally even if the match
		// fails to start.
		f.initialWeapons = loadout;
		// Slots 1, 0, 0, 0, 2 put player 1 in camp 1's first slot and player 2 in camp 2's first
		// slot.
		try { Play.Match(1, 0, 0, 0, 2); }
		finally { f.initialWeapons = kept; }
		Play.Press(KeyCode.Return);
		return Role(1);
	}

	static RoleController Role(int camp)
	{
		// This takes the first fighter of the camp; its RoleController sits on the child named
		// Role.
		return Object.FindObjectsOfType<RoleFeature>().First(f => f.GetCamp() == camp).transform.FindChild("Role").GetComponent<RoleController>();
	}

	// Y held, then a hand's key, then Y let go: the hand wears or takes off.
	static void YWith(KeyCode hand)
	{
		Input.SetKey(KeyCode.Y, true); Play.Frames(1);
		Input.SetKey(hand, true); Play.Frames(1);
		// Y is released while the hand key is still down and is given two frames before the hand
		// key is released.
		Input.SetKey(KeyCode.Y, false); Play.Frames(2);
		Input.SetKey(hand, false); Play.Frames(1);
	}

	// A loose weapon or arrow under System, as ObjectProbe finds it while Y is held.
	static Transform Drop(string name)
	{
		GameObject w = Object.Instantiate(Resources.Load("Weapon/" + name)) as GameObject;
		// The copy is parented under System so the probe can find it among loose items.
		w.transform.parent = GameObject.Find("System").transform;
		return w.transform;
	}

	static void PickUp(RoleController p, Transform shown)
	{
		Input.SetKey(KeyCode.Y, true); Play.Frames(1);
		// OnTriggerEnter is sent straight to the probe, so the item is seen without moving the
		// fighter; Y must be held in that frame.
		p.transform.FindChild("ObjectProbe").gameObject.SendMessage("OnTriggerEnter", shown.collider);
		Input.SetKey(KeyCode.Y, false); Play.Frames(1);
	}

	// Attack nocks, defend held for draw frames draws, letting it go looses: returns the arrow in flight.
	static ArrowSet Loose(WeaponSet bow, int draw)
	{
		Input.SetKey(KeyCode.Mouse0, true); Play.Frames(3);
		Input.SetKey(KeyCode.Mouse1, true); Play.Frames(draw);
		// The arrow is read from the bow's private currentArrow before defend is released, since
		// the release looses it.
		ArrowSet arrow = ((Transform)Play.Get(bow, "currentArrow")).GetComponent<ArrowSet>();
		Input.SetKey(KeyCode.Mouse1, false); Play.Frames(3);
		Input.SetKey(KeyCode.Mouse0, false);
		return arrow;
	}

	/// <summary>
	/// This reads the alpha of the weapon's first material, where 1 means fully faded in.
	/// </summary>
	static float Alpha(WeaponSet w) { return ((Material[])Play.Get(w, "materials"))[0].color.a; }

	[Fact]
	public void AttackArmsTheStoredSwordFadingInAndYWithAttackStoresItFadingOut()
	{
		RoleController p = Fighter(new RoleFeature.InitialWeapons());
		Equipment e = p.GetComponent<Equipment>();
		// A default InitialWeapons still stores a sword, and holding attack for five frames arms
		// it in both hands (LeftBoth).
		Input.SetKey(KeyCode.Mouse0, true);
		Play.Frames(5);
		Input.SetKey(KeyCode.Mouse0, false);
		WeaponSet sword = e.GetHolding(HandState.Left);
		Assert.Equal(WearState.LeftBoth, Play.Get(p, "wearState"));
		Play.Frames(15);
		// Twenty frames in all finish the fade-in.
		Assert.Equal(1f, Alpha(sword));
		// Y with attack stores the sword: the left hand empties, it still counts as one melee
		// weapon, and ten frames later its object is inactive.
		YWith(KeyCode.Mouse0);
		Assert.Null(e.GetHolding(HandState.Left));
		Assert.Equal(1, e.MeleeWeaponNum());
		Play.Frames(10);
		Assert.False(sword.gameObject.activeSelf);
	}

	[Fact]
	public void AFighterWithModelsBesideEveryWeaponStoresThemAll()
	{
		Host.Game.Load();
		Transform person = ((GameObject)Resources.Load("Role/Person")).transform;
		Transform[] models = { Engine.Prefab("Model/0", () => new GameObject("Model")).transform, Engine.Prefab("Model/1", () => new GameObject("Model")).transform };
		// The two Model objects go under the prefab's root, so they are parented back out in
		// finally.
		foreach (Transform m in models) m.parent = person;
		RoleController p;
		try { p = Fighter(new RoleFeature.InitialWeapons { singleHandSword0 = true, singleHandSword1 = true, sheild = true, bow = true }); }
		finally { foreach (Transform m in models) m.parent = null; }
		Assert.Equal(9, p.transform.parent.childCount);
		Assert.Equal(4, p.GetComponent<Equipment>().MeleeWeaponNum());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PickedUpWeaponsAreSearchedFromTheCursorWrappingOverTheSlots()
	{
		RoleController p = Fighter(new RoleFeature.InitialWeapons());
		Equipment e = p.GetComponent<Equipment>();
		Transform shield = Drop("Tengpai"), sword = Drop("DanshouYanlingdao");
		PickUp(p, shield.FindChild("Shield"));
		PickUp(p, sword.FindChild("Sword"));
		// Both picked-up weapons now hang under the fighter's root.
		Assert.Equal(p.transform.parent, shield.parent);
		// The cursor stands on the last pick; the shield's slot lies before it.
		YWith(KeyCode.Mouse1);
		Assert.Equal(sword, e.GetHolding(HandState.Right).transform);
		YWith(KeyCode.Mouse0);
		Assert.Equal(shield, e.GetHolding(HandState.Left).transform);
		Assert.Equal(WearState.LeftAndRight, Play.Get(p, "wearState"));
	}

	[Fact]
	public void YHeldPastHalfASecondThrowsTheBowWithTheArrowsWhichComeBackWithIt()
	{
		RoleController p = Fighter(new RoleFeature.InitialWeapons { doubleHandsSword = false, bow = true, arrowNum = 3 });
		Equipment e = p.GetComponent<Equipment>();
		YWith(KeyCode.Mouse0);
		Transform bow = e.GetHolding(HandState.Left).transform;
		Input.SetKey(KeyCode.Y, true);
		// Twenty frames is about 0.67 s, past the half second, so attack then throws the bow.
		Play.Frames(20);
		Input.SetKey(KeyCode.Mouse0, true);
		Play.Frames(2);
		Input.SetKey(KeyCode.Y, false); Input.SetKey(KeyCode.Mouse0, false);
		Play.Frames(2);
		Assert.Null(e.GetHolding(HandState.Left));
		// The bow stays active under System, and its arrows leave with it, so the count drops to
		// 0.
		Assert.Equal("System", bow.parent.name);
		Assert.True(bow.gameObject.activeSelf);
		Assert.Equal(0, e.ArrowNum());
		// With no bow a picked-up arrow is dropped anew; with one it counts.
		Transform arrow = Drop("Arrow");
		PickUp(p, arrow.FindChild("Arrow"));
		Assert.Equal(0, e.ArrowNum());
		Assert.False(arrow.GetComponent<ArrowSet>().IsActive());
		Assert.Single(Object.FindObjectsOfType<ArrowSet>(), a => a.IsActive());
		PickUp(p, bow.FindChild("Bow"));
		PickUp(p, Drop("Arrow").FindChild("Arrow"));
		// Picking the bow back up brings its 3 arrows, and the new arrow makes 4.
		Assert.Equal(4, e.ArrowNum());
	}

	[Fact]
	public void TheStickSwingsTheSwordAndDefendRaisesTheShieldToItsCap()
	{
		RoleController p = Fighter(new RoleFeature.InitialWeapons { doubleHandsSword = false, singleHandSword0 = true, sheild = true });
		Equipment e = p.GetComponent<Equipment>();
		YWith(KeyCode.Mouse1); YWith(KeyCode.Mouse0);
		WeaponSet sword = e.GetHolding(HandState.Left), shield = e.GetHolding(HandState.Right);
		// Which hand takes which item is not assumed, so the two are swapped when the left hand
		// holds the shield.
		if (sword.GetWeaponType() == WeaponType.Shield) { sword = shield; shield = e.GetHolding(HandState.Left); }
		Play.Frames(30);
		float x = sword.GetPos().x;
		Input.SetKey(KeyCode.Mouse0, true);
		// Attack held while the mouse moves 3 on x for ten frames must swing the sword more than
		// 0.5 along x.
		Play.Mouse(3, 0, 0, 10);
		Assert.True(sword.GetPos().x > x + 0.5f);
		Input.SetKey(KeyCode.Mouse0, false);
		Input.SetKey(KeyCode.Mouse2, true);
		// Mouse2 held while the mouse moves up 3 per frame for thirty frames stops the shield at y
		// 0.6.
		Play.Mouse(0, 3, 0, 30);
		Assert.Equal(0.6f, shield.GetPos().y, 2);
	}

	[Fact]
	public void ABowMadeOneHandedStillTakesTheOtherHandForItsString()
	{
		Host.Game.Load();
		WeaponSet bow = ((GameObject)Resources.Load("Weapon/Bow")).GetComponent<WeaponSet>();
		// The prefab's bow is made one-handed only for the spawn and set back to TwoHand in
		// finally.
		bow.weaponHand = WeaponHand.OneHand;
		try { Fighter(new RoleFeature.InitialWeapons { doubleHandsSword = false, bow = true }); }
		finally { bow.weaponHand = WeaponHand.TwoHand; }
		YWith(KeyCode.Mouse0);
		Play.Frames(20);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AttackNocksDefendDrawsLettingGoLoosesAnArrowThatSticksAndWoundsUndrawnItGoesBack()
	{
		RoleController p = Fighter(new RoleFeature.InitialWeapons { doubleHandsSword = false, bow = true, arrowNum = 3 });
		Equipment e = p.GetComponent<Equipment>();
		YWith(KeyCode.Mouse0);
		Play.Frames(10);
		WeaponSet bow = e.GetHolding(HandState.Left);
		Input.SetKey(KeyCode.Mouse0, true);
		// Three frames of attack nock an arrow, taking the stock from 3 to 2; released undrawn, it
		// goes back and the stock returns to 3.
		Play.Frames(3);
		Assert.True(bow.IsArrowOn());
		Assert.Equal(2, e.ArrowNum());
		Input.SetKey(KeyCode.Mouse0, false);
		Play.Frames(10);
		Assert.False(bow.IsArrowOn());
		Assert.Equal(3, e.ArrowNum());
		RoleController enemy = Role(2);
		// Drawn briefly, below 60: a head hit that passes the roll only glances back, slowed once.
		ArrowSet arrow = Loose(bow, 20);
		Vector3 v = arrow.rigidbody.velocity;
		Assert.True((float)Play.Get(arrow, "lastSpeed") < 60);
		Random.seed = 8; // its first value passes the roll
		arrow.gameObject.SendMessage("OnTriggerEnter", enemy.transform.FindChild("Head/HeadFlesh").collider);
		// The glance reverses the arrow's velocity and scales it by 0.1.
		Assert.Equal(-0.1f * v, arrow.rigidbody.velocity);
		Play.Frames(10);
		arrow = Loose(bow, 40);
		Assert.False(bow.IsArrowOn());
		// Drawn under full, below 75: a body hit always sticks.
		float speed = (float)Play.Get(arrow, "lastSpeed");
		Assert.True(speed > 30 && speed < 75, "" + speed);
		arrow.gameObject.SendMessage("OnTriggerEnter", enemy.transform.FindChild("Body/BodyFlesh").collider);
		Play.Frames(3);
		// Here hasInserted means the arrow stuck, and bodyHealth below 1 means it wounded.
		Assert.True((bool)Play.Get(arrow, "hasInserted"));
		Assert.True((float)Play.Get(enemy, "bodyHealth") < 1);
	}
}
