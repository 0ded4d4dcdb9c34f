/*
 * Sets up one fighter when Initialize is called with the screen rectangle for its camera. It
 * passes the health proportion and voice chance to child components found by path. An AI fighter
 * gets an AIInput driven by aiInfo and a random weapon set. Before that, aiInfo is rebuilt from
 * AIManager.survivedAI whenever one is stored. A player gets the weapons ticked in initialWeapons.
 * The getters expose player index, camp, tone and the AI flag to other scripts.
 */
using UnityEngine;
public class RoleFeature: MonoBehaviour
{
	//武器属性（现在只有两种武器：双手剑、手盾）
	[System.Serializable]
	public class InitialWeapons
	{
		public bool doubleHandsSword = true;//双手剑（初始都有）
		public bool singleHandSword0 = false;//主要武器
		public bool singleHandSword1 = false;//副手武器
		public bool sheild = false;
		public bool bow = false;
		/// <summary>
		/// Only read when bow is true, and then passed to the bow's WeaponSet.
		/// </summary>
		public int arrowNum = 0;
	}
	public InitialWeapons initialWeapons;
	
	//体格特征（现在有：血量、音高）
	[System.Serializable]
	public class Constitution
	{
		public float healthProportion = 1;
		//默认音高无作用
		[Range(0.5f,2f)]		public float tone = 1.2345f;
		/// <summary>
		/// Handed to the Head component on Substitute/HeadCloth during Initialize.
		/// </summary>
		[Range(0f,1f)]			public float voiceChance = 0.1f;
	}
	public Constitution constitution;

	//角色控制信息
	[System.Serializable]
	public class RoleControlInfo
	{
		public bool isAI = true;	//是否是AI
		public bool withCam;//带有摄像机
		public int camp;//阵营
		public int playerController;//玩家操纵哪个角色
	}
	public RoleControlInfo roleControlInfo;

	//角色初始化
	public void Initialize(Rect rect)
	{
		//设置个体差异
		if(constitution.tone==1.2345f)
			constitution.tone = Random.Range(0.85f,1.15f);
		// Children are looked up by path, so the prefab needs a child named Role with a
		// RoleController. A tone left at exactly 1.2345 is treated as unset and replaced by a
		// random value in 0.85–1.15.
		transform.FindChild("Role").GetComponent<RoleController>().SetHealthProportion(constitution.healthProportion);	//个体差异的全局加成

		GameObject weapon;
		// RebuildAI runs before AIInput.SetAI, so the new AIInput receives the mutated aiInfo.
		// With no stored survivedAI, the inspector aiInfo is used as is.
		if(IsAI())
		{
			//设置AI
			if(AIManager.survivedAI!=null)RebuildAI();	//太强则重新生成
			//apply ai component to person object
			transform.FindChild("Role").gameObject.AddComponent<AIInput>().SetAI(aiInfo);
			// One roll picks the whole loadout: below 0.35 one Weapon/ShuangshouYanlingdao (35%);
			// 0.35–0.5 one Weapon/DanshouYanlingdao (15%); 0.5–0.75 two of them (25%); otherwise
			// one Weapon/DanshouYanlingdao plus Weapon/Tengpai (25%).
			float r = Random.value;
			//武器
			if(r<0.35f)
			{
				//双手剑
				weapon = Instantiate(Resources.Load("Weapon/ShuangshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			else if(r<0.5f)
			{
				//单持剑
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			else if(r<0.75f)
			{
				//双持剑
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			else
			{
				//单持剑盾
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
				weapon = Instantiate(Resources.Load("Weapon/Tengpai")) as GameObject;
				weapon.transform.parent = transform;
			}
		}
		else
		{
			//设置玩家属性
			if(initialWeapons.doubleHandsSword)
			{
				// The player flags are checked independently, so any combination can spawn,
				// including none. Every weapon becomes a child of this root transform.
				weapon = Instantiate(Resources.Load("Weapon/ShuangshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			if(initialWeapons.singleHandSword0)
			{
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			if(initialWeapons.singleHandSword1)
			{
				weapon = Instantiate(Resources.Load("Weapon/DanshouYanlingdao")) as GameObject;
				weapon.transform.parent = transform;
			}
			if(initialWeapons.sheild)
			{
				weapon = Instantiate(Resources.Load("Weapon/Tengpai")) as GameObject;
				weapon.transform.parent = transform;
			}
			if(initialWeapons.bow)
			{
				weapon = Instantiate(Resources.Load("Weapon/Bow")) as GameObject;
				weapon.GetComponent<WeaponSet>().SetArrowNum(initialWeapons.arrowNum);
				weapon.transform.parent = transform;
			}
		}
		transform.FindChild("Substitute/HeadCloth").GetComponent<Head>().SetVoiceChance(constitution.voiceChance);
		//如果带camera
		if(roleControlInfo.withCam)
		{
			// The camera prefab receives this fighter's transform and the rect given to
			// Initialize.
			GameObject cam = Instantiate(Resources.Load("Camera/Camera")) as GameObject;
			cam.GetComponent<CameraSet>().Initialise(transform,rect);
		}
	}

	/// <summary>
	/// Used as is or replaced by RebuildAI, then handed to the AIInput added in Initialize.
	/// </summary>
	[Header("随机值为0.12345")]
	public AIInfo aiInfo;

	//生成AI
	public void RebuildAI ()
	{
		//从已经存在的AI1中设定变异后的AI2
		// A new AIInfo is built from the stored survivor, then each tuning value below is scaled
		// by its own random factor in 0.85–1.15. For example, an attackGap of 2 ends up between
		// 1.7 and 2.3.
		aiInfo = new AIInfo(AIManager.survivedAI);
		if(Random.value/10 > 0.05f)aiInfo.handState = HandState.Left;//新产生的AI固定左手优先
		else aiInfo.handState = HandState.Right;//一定概率产生右手AI
		aiInfo.attackGap *= Random.Range(0.85f, 1.15f);
		aiInfo.attackLast *= Random.Range(0.85f, 1.15f);
		aiInfo.meleeAttackDis *= Random.Range(0.85f, 1.15f);
		aiInfo.forwardHorMove *= Random.Range(0.85f, 1.15f);
		aiInfo.backHorMove *= Random.Range(0.85f, 1.15f);
		aiInfo.meleeRange.nearDis *= Random.Range(0.85f, 1.15f);
		aiInfo.meleeRange.farDis *= Random.Range(0.85f, 1.15f);
		aiInfo.longRange.nearDis *= Random.Range(0.85f, 1.15f);
		aiInfo.longRange.farDis *= Random.Range(0.85f, 1.15f);
		aiInfo.mainHand.ownSide *= Random.Range(0.85f, 1.15f);
		aiInfo.mainHand.otherSide *= Random.Range(0.85f, 1.15f);
		aiInfo.mainHand.waveInValue *= Random.Range(0.85f, 1.15f);
		aiInfo.mainHand.waveOutValue *= Random.Range(0.85f, 1.15f);
		aiInfo.subHand.ownSide *= Random.Range(0.85f, 1.15f);
		aiInfo.subHand.otherSide *= Random.Range(0.85f, 1.15f);
		aiInfo.subHand.waveInValue *= Random.Range(0.85f, 1.15f);
		aiInfo.subHand.waveOutValue *= Random.Range(0.85f, 1.15f);
		// Each hand's recoverSide is set by an independent coin flip between OwnSide and
		// BothSides.
		if(Random.value>0.5f)
			aiInfo.mainHand.recoverSide = RecoverSide.OwnSide;
		else
			aiInfo.mainHand.recoverSide = RecoverSide.BothSides;
		if(Random.value>0.5f)
			aiInfo.subHand.recoverSide = RecoverSide.OwnSide;
		else
			aiInfo.subHand.recoverSide = RecoverSide.BothSides;
	}
	
	//获取玩家操纵角色
	public int GetPlayerNum ()
	{
		return roleControlInfo.playerController;
	}

	//获取阵营
	public int GetCamp()
	{
		return roleControlInfo.camp;
	}
	
	//获取音高
	public float GetTone()
	{
		return constitution.tone;
	}

	//是否是AI
	public bool IsAI ()
	{
		return roleControlInfo.isAI;
	}

	//获取主手状态（左1 右0）
	HandState IsLeftHand()
	{
		return aiInfo.handState;
	}
}
