// J8: computer fighters (AIInput decisions, SetAI rolls, loadout roll, survivor carried over: AIManager, RebuildAI, AIInfo).
public class AITests
{
	/// <summary>
	/// Looks up the "Role" child of a fighter and returns its AIInput, which holds the rolled
	/// AIInfo.
	/// </summary>
	static AIInput AI(RoleFeature f) { return f.transform.FindChild("Role").GetComponent<AIInput>(); }

	[Fact]
	public void ComputerGivenATargetArmsItselfAndClosesIn()
	{
		Play.Match(1, 0, 0, 0, -1);
		Play.Frames(15);
		RoleFeature[] f = Object.FindObjectsOfType<RoleFeature>();
		Transform me = f.First(r => !r.IsAI()).transform.FindChild("Role"), ai = f.First(r => r.IsAI()).transform.FindChild("Role");
		// This is the starting distance: after 150 frames the computer must be more than 10 units
		// closer, so just wandering nearby does not pass.
		float gap = Vector3.Distance(me.position, ai.position);
		// The probe's growing sphere reaches the player: the engine's trigger.
		ai.FindChild("RoleProbe").gameObject.SendMessage("OnTriggerEnter", me.collider);
		// Only the sent trigger stands between the player and the computer here, so GetTarget must
		// already return the player's transform.
		Assert.Equal(me, ai.GetComponent<RoleController>().GetTarget());
		Play.Frames(150);
		Assert.True(Vector3.Distance(me.position, ai.position) < gap - 10f);
		// The private equipState is read by reflection and must have left None, meaning the
		// computer has taken up a weapon while closing in.
		Assert.NotEqual(EquipState.None, (EquipState)Play.Get(ai.GetComponent<AIInput>(), "equipState"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MarkedTraitsAreRolledInTheirRanges_SetOnesKept_AndEachGetsOneOfFourLoadouts()
	{
		Host.Game.Load();
		RoleFeature prefab = ((GameObject)Resources.Load("Role/Person")).GetComponent<RoleFeature>();
		// This makes a copy of the prefab's AIInfo, so the original can go back on the prefab
		// afterwards while the copy carries the forced traits.
		AIInfo kept = prefab.aiInfo, info = new AIInfo(kept);
		info.attackGap = 3f;
		info.aiHandState = AIHandState.Right;
		info.subHand.recoverSide = RecoverSide.OwnSide;
		prefab.aiInfo = info;
		// Eight computers; the seed is one whose eight loadout rolls reach all four loadouts.
		try
		{
			Play.Start();
			GameSystem.warrior = new int[,] { { -1, -1, -1, -1 }, { -1, -1, -1, -1 } };
			Play.Set(typeof(GameSystem), "isNextStarter", false);
			Random.seed = 3;
			Engine.LoadScene("PKScene");
			Play.Frames(2);
		}
		finally { prefab.aiInfo = kept; }
		var loadouts = new HashSet<string>();
		foreach (RoleFeature f in Object.FindObjectsOfType<RoleFeature>())
		{
			AIInfo d = AI(f).GetAI();
			Assert.Equal(3f, d.attackGap);
			Assert.Equal(HandState.Right, d.handState);
			Assert.Equal(HandState.Right, f.GetComponentInChildren<RoleController>().GetHandState());
			Assert.Equal(RecoverSide.OwnSide, d.subHand.recoverSide);
			// Whatever the prefab held, the rolled main hand never ends up with Ran.
			Assert.NotEqual(RecoverSide.Ran, d.mainHand.recoverSide);
			Assert.InRange(d.attackLast, 0.25f, 2f);
			Assert.InRange(d.meleeRange.nearDis, 5f, 10f);
			// Each step is a whole number from 5 to 14, and 14.001 allows for float error. The
			// long near distance is measured from the melee near distance, for example near 7, far
			// 16, long near 19, long far 25.
			foreach (float step in new[] { d.meleeRange.farDis - d.meleeRange.nearDis, d.longRange.nearDis - d.meleeRange.nearDis, d.longRange.farDis - d.longRange.nearDis })
			{
				Assert.InRange(step, 5f, 14.001f);
				Assert.Equal(Mathf.RoundToInt(step), step, 3);
			}
			Assert.InRange(d.mainHand.ownSide, 45f, 90f);
			Assert.InRange(d.subHand.otherSide, 30f, 45f);
			Assert.InRange(d.subHand.waveOutValue, -0.25f, 0.25f);
			// The key joins the sorted names of every WeaponSet, inactive ones included, so a pair
			// of blades reads "DanshouYanlingdao(Clone)+DanshouYanlingdao(Clone)".
			loadouts.Add(string.Join("+", f.GetComponentsInChildren<WeaponSet>(true).Select(w => w.name).OrderBy(n => n)));
		}
		Assert.Equal(new HashSet<string> { "ShuangshouYanlingdao(Clone)", "DanshouYanlingdao(Clone)",
			"DanshouYanlingdao(Clone)+DanshouYanlingdao(Clone)", "DanshouYanlingdao(Clone)+Tengpai(Clone)" }, loadouts);
	}

	[Fact]
	public void LastSurvivorIsCarriedOverAsACopy_AndNextRoundsComputersAreItMutatedWithin15Percent()
	{
		Play.Match(-1, 0, 0, 0, -1);
		RoleFeature[] f = Object.FindObjectsOfType<RoleFeature>();
		AIInfo survivor = AI(f.First(r => r.GetCamp() == 1)).GetAI();
		Transform flesh = f.First(r => r.GetCamp() == 2).transform.FindChild("Role/Body/BodyFlesh");
		// A 100-point hurt to the camp 2 body kills that fighter, which leaves the camp 1 computer
		// as the last survivor.
		flesh.GetComponent<FleshHurt>().GetHurt(100f, flesh.position, flesh.position + Vector3.right);
		Play.Frames(10);
		AIInfo s = AIManager.survivedAI;
		// AIManager.survivedAI and its sub-objects must be different instances from the
		// survivor's, so this is a deep copy even though the values match.
		Assert.True(s != survivor && s.meleeRange != survivor.meleeRange && s.mainHand != survivor.mainHand);
		Assert.Equal(survivor.meleeRange.farDis, s.meleeRange.farDis);
		Assert.Equal(survivor.mainHand.ownSide, s.mainHand.ownSide);
		float attackGap = s.attackGap, farDis = s.meleeRange.farDis;
		Play.Frames(60);
		f = Object.FindObjectsOfType<RoleFeature>();
		Assert.Equal(2, f.Length);
		foreach (RoleFeature r in f)
		{
			AIInfo d = AI(r).GetAI();
			// Each pair is {new value, survivor value}. For example, a survivor attackGap of 2
			// allows any next-round value from 1.7 to 2.3 except exactly 2.
			foreach (float[] v in new[] { new[] { d.attackGap, s.attackGap }, new[] { d.meleeRange.farDis, s.meleeRange.farDis },
				new[] { d.longRange.nearDis, s.longRange.nearDis }, new[] { d.subHand.otherSide, s.subHand.otherSide } })
			{
				Assert.NotEqual(v[1], v[0]);
				Assert.InRange(v[0] / v[1], 0.85f, 1.15f);
			}
		}
		// The carried copy keeps its values after the next round's computers are made from it, so
		// mutation works on copies and not on survivedAI.
		Assert.Equal(attackGap, s.attackGap);
		Assert.Equal(farDis, s.meleeRange.farDis);
	}
}
