/*
 * Runs both the pre-fight setup screen and the fight itself from one scene, "PKScene", choosing
 * between them with the static isStarter flag, which Awake copies from isNextStarter on every
 * load. On the setup screen each PlayerInput entry moves a cursor over a camp-by-slot grid and
 * writes player numbers or -1 (computer) into the static warrior table. Confirming Start reloads
 * the scene in fight mode. Awake then spawns a role for every filled slot and splits the screen
 * between camera-carrying roles. Update ends the round once a camp has no live role, counting
 * losses in campLoseTimer, and also handles pause, the in-fight menu and delayed reloads. OnGUI
 * draws whichever state is active.
 */
using UnityEngine;

public class GameSystem : MonoBehaviour {

	public string bottom01;
	public string bottom02;
	public string bottom03;

    string bottom04 = "单击鼠标出刀，按住鼠标拖动挥刀";
    string bottom05 = "Click mouse to get sword, hold to wave";
	string bottom06 = "更多More：http://games.example/game.html";

	/// <summary>
	/// Applied to Time.timeScale and Time.fixedDeltaTime; pausing stores it in lastTimeScale and
	/// sets it to 0, and resuming copies it back.
	/// </summary>
	public float scaleTime=1.0f;
	private float lastTimeScale=1.0f;
	/// <summary>
	/// Filled on the first pause and reused afterwards; its entries can be destroyed roles, so
	/// every use checks for null.
	/// </summary>
	private BodyCloth[] cloths;

	/// <summary>
	/// The starter Awake sets initializeStep to 3 and clears alreadyInitialized. Each
	/// InitializeStep call decrements the count, and the flag turns true only when the count lands
	/// exactly on 0.
	/// </summary>
	public static bool alreadyInitialized;
	public static int initializeStep;

	/// <summary>
	/// Sizes of the camp-by-slot tables. campRelationship gets one extra row and column for camp
	/// index 0.
	/// </summary>
	public int campNum = 2;
	public int maxWarriors = 4;

	/// <summary>
	/// Rounds lost per camp. It is incremented when a camp has no live role and reset only by the
	/// starter Awake, so counts build up across fight restarts.
	/// </summary>
	public static int[] campLoseTimer;
	/// <summary>
	/// Symmetric table indexed by camp number, where 0 is neutral and 1..campNum match
	/// roleControlInfo.camp = i+1. Awake fills it with 1 for the same camp, -1 for different camps
	/// and 0 against neutral.
	/// </summary>
	public static int[,] campRelationship;
	/// <summary>
	/// Indexed [camp, slot]: 0 is empty, -1 is a computer, and n &gt; 0 is player n, which uses
	/// input index n-1. Being static, it survives scene reloads.
	/// </summary>
	public static int[,] warrior;
    /// <summary>
    /// Role spawned for each slot in fight mode. A destroyed role compares equal to null here, and
    /// the round-end check counts such entries as dead.
    /// </summary>
    RoleFeature[,] campWarrior;

	/// <summary>
	/// One cursor per input. x is the camp column and y the slot row; y == maxWarriors is the Start
	/// row and y == -1 means no row is selected yet.
	/// </summary>
	Vector2[] player;
	/// <summary>
	/// Spawn centres at x = 50*i - 25, so with two camps they sit at -25 and 25.
	/// </summary>
	Vector3[] campPos;
	
	static Texture logo;

	float screenPixel;
	public GUIStyle basicStyle;

	Rect headPos;

	public static bool isPausing;
	bool isQuitGame;
	int quitGameIndex=1;
	bool isLoading;
    bool isMenuShow;
    bool isRoundOver;

    bool fightOver;
    static bool computerOnly;
    static bool hasEnemy;
    
    int menuShowIndex;
    int roundOverIndex;

	static Text text;
	/// <summary>
	/// Set to -1 on the setup screen and to Time.time when a fight loads.
	/// </summary>
	public static float startTime=-1;
	public static Transform tempTrans;
	/// <summary>
	/// -1 means idle. Once it is 0 or more, Update adds deltaTime and reloads PKScene after it
	/// passes startTimerPoint: 1 s by default, 0.25 s for restarts chosen from a menu.
	/// </summary>
	float startTimer=-1;
	float startTimerPoint=1;
	/// <summary>
	/// Dividing the time scale by this keeps 32.5 physics steps per scaled second; at scale 1
	/// fixedDeltaTime is about 0.0308 s.
	/// </summary>
	float fixedFrameRate=32.5f;
	/// <summary>
	/// Random.Range(0, 2) returns 0 or 1, so 2*r - 1 gives -1 or 1.
	/// </summary>
	public static int rotV=1;

    static Texture mask;

    /// <summary>
    /// Rebuilt every frame until the fight ends, then kept so the survivor scan knows which camps
    /// still have roles.
    /// </summary>
    int[] liveCounter;
	
	public static void InitializeStep(){
		initializeStep--;
		if(initializeStep==0){
			alreadyInitialized=true;
		}
	}

    /// <summary>
    /// Awake copies isNextStarter into isStarter. StartGame clears both, and the menu's finish
    /// option sets isNextStarter again so the next load shows the setup screen.
    /// </summary>
    static bool isNextStarter = true;
    static bool isStarter = true;
	void Awake(){
		// Reuses an existing Environment object and creates one only when none is found.
		if (GameObject.Find ("Environment") == null) {
			Object environment= Instantiate (Resources.Load ("Environment/Environment"), Vector3.zero, Quaternion.identity);
			environment.name="Environment";
		}

        isStarter = isNextStarter;
		// Time.timeScale is global and outlives scene loads, so each load reapplies the scale held
		// by this fresh component.
		scaleTime=lastTimeScale;
		isPausing=false;
		
		Time.timeScale=scaleTime;
		Time.fixedDeltaTime=scaleTime/fixedFrameRate;

		basicStyle.font=Resources.Load ("Font/SentyZHAO") as Font;
		basicStyle.alignment=TextAnchor.MiddleCenter;

        if (isStarter)
        {

            mask = Resources.Load("Texture/Other/Mask") as Texture;

            computerOnly = false;
            hasEnemy = false;
			startTime=-1;
			
			// Three InitializeStep calls are needed before alreadyInitialized turns true.
			initializeStep=3;
			alreadyInitialized=false;
			logo=Resources.Load ("Texture/Other/Logo_black") as Texture;
			
			// Built only once. With campNum 2 the 3x3 result is [0,0]=1, the rest of row and
			// column 0 is 0, [1,1]=[2,2]=1, and [1,2]=[2,1]=-1.
			if(campRelationship==null){
				campRelationship = new int[campNum+1, campNum+1];
				
				for(int i=0; i<campNum+1; i++){
					for(int j=0; j<campNum+1; j++){
						if(i==0 || j==0){//neutral
							if(i==0 && j==0){
								SetCampRelationship(i,j,1);
							}
							else{
								SetCampRelationship(i,j,0);
							}
						}
						else if(i==j){
							SetCampRelationship(i,j,1);
						}
						else{
							SetCampRelationship(i,j,-1);
						}
					}
				}
			}

            rotV = 2 * Random.Range(0, 2) - 1;
			
			// Created only when missing, so returning to the setup screen shows the previous
			// line-up.
			if(warrior==null){
				warrior=new int[campNum, maxWarriors];
			}
			
			campLoseTimer=new int[campNum];
			
            text = new Text();

            // i%2 starts player 0 in camp 0, player 1 in camp 1, player 2 in camp 0 and so on; y
            // -1 leaves no slot highlighted until up or down is pressed.
            player = new Vector2[PlayerInput.playerInput.Length];
			for(int i=0; i<player.Length; i++){
				player[i]=new Vector2(i%2, -1);
			}
		}
		else{
			campWarrior=new RoleFeature[campNum, maxWarriors];
			
			// The scene camera is removed. Views come from roles flagged withCam, or from the
			// CamWatch camera added below for large computer-only battles.
			Destroy(Camera.main.gameObject);
			
			campPos=new Vector3[campNum];
			for(int i=0; i<campNum; i++){
				campPos[i]=new Vector3(50*i-25, 2.0f, 0);
			}
			
            startTime=Time.time;

            // Both counts decide the camera split and the computer look below.
            int playerCount = 0;
            int computerCount = 0;
			for(int i=0; i<campNum; i++){
				for(int j=0; j<maxWarriors; j++){
					if(warrior[i,j]>0){
						playerCount++;
					}
					else if(warrior[i,j]==-1){
						computerCount++;
					}
				}
			}
            
            // tempNum counts roles given a camera so that each gets its own GetRect slice.
            // tempRect keeps its last value when passed to roles without a camera.
            int tempNum = 0;
            Vector3 tempPos = Vector3.zero;
            Quaternion tempRot = Quaternion.identity;
            Rect tempRect=new Rect();

            bool[] isCampAlive = new bool[campNum];
			
			for(int i=0; i<campNum; i++){
				for(int j=0; j<maxWarriors; j++){
					if(warrior[i,j]!=0){
                        isCampAlive[i] = true;
						// Positions are random within ±10 on x and z around the camp centre. The
						// integer Random.Range gives a yaw of 0 to 359 whole degrees.
						tempPos=campPos[i]+new Vector3(Random.Range(-10.0f, 10.0f), 0, Random.Range(-10.0f, 10.0f));
						tempRot.eulerAngles=new Vector3(0, Random.Range(0, 360), 0);

						if(warrior[i,j]>0){
							GameObject tempObject=Instantiate(Resources.Load ("Role/Person"), tempPos, tempRot) as GameObject;
							tempObject.GetComponentInChildren<Head>().SetHeadAndElse(i);
							tempObject.GetComponentInChildren<BodyCloth>().SetBodyCloth(8, i);
							RoleFeature tempDesignation=tempObject.GetComponent<RoleFeature>();
							campWarrior[i, j]=tempDesignation;
							
							tempDesignation.roleControlInfo.isAI=false;
							// Player n in the table maps to controller index n-1.
							tempDesignation.roleControlInfo.playerController=warrior[i,j]-1;
							tempDesignation.roleControlInfo.withCam=true;
							
							tempRect=GetRect(tempNum, playerCount);
							tempNum++;
							
							// Camp numbers start at 1 because index 0 of campRelationship is
							// neutral.
							tempDesignation.roleControlInfo.camp=i+1;
							tempDesignation.Initialize(tempRect);
						}
						else if(warrior[i,j]==-1){
							GameObject tempObject;
							// The BodyCloth argument depends on whether there are at most 4
							// computers or more.
							if(computerCount<=4){
								tempObject=Instantiate(Resources.Load ("Role/Person"), tempPos, tempRot) as GameObject;
								tempObject.GetComponentInChildren<Head>().SetHeadAndElse(i);
								tempObject.GetComponentInChildren<BodyCloth>().SetBodyCloth(5, i);
							}
							else{
								tempObject=Instantiate(Resources.Load ("Role/Person"), tempPos, tempRot) as GameObject;
								tempObject.GetComponentInChildren<Head>().SetHeadAndElse(i);
								tempObject.GetComponentInChildren<BodyCloth>().SetBodyCloth(4, i);
							}
							RoleFeature tempDesignation=tempObject.GetComponent<RoleFeature>();
							campWarrior[i, j]=tempDesignation;
							
							tempDesignation.roleControlInfo.isAI=true;
							// With no human players and at most 4 computers, each computer gets a
							// split-screen slice; otherwise computers carry no camera.
							if(playerCount==0 && computerCount<=4){//no player
								tempDesignation.roleControlInfo.withCam=true;
								tempRect=GetRect(tempNum, computerCount);
								tempNum++;
							}
							else{
								tempDesignation.roleControlInfo.withCam=false;
							}
							tempDesignation.roleControlInfo.camp=i+1;
							tempDesignation.Initialize(tempRect);
						}
					}					
				}
			}

			// hasEnemy becomes true once a second camp with any filled slot is found. With a
			// single camp, the round-end check in Update never runs.
			int campCounter=0;
			for(int i=0; i<isCampAlive.Length; i++){
				if(isCampAlive[i]){
                    campCounter++;
					if(campCounter>1){
						hasEnemy=true;
                    }
				}
            }

			if(playerCount==0){//computer battle
				computerOnly=true;
			}

			// More than 4 computers and no players: one overview camera is created from the
			// prefab, with CameraSet swapped for CamWatch.
			if (playerCount == 0)
			{
				if (computerCount > 4)
				{
					GameObject camera=(GameObject)Instantiate(Resources.Load ("Camera/Main Camera"), new Vector3(0, 15, -10), Quaternion.identity);
					Destroy(camera.GetComponent<CameraSet>());
					camera.AddComponent<CamWatch>();
				}
			}
			
			
			Instantiate(Resources.Load ("Audio/Listener"));
		}

		// Looked up on every load because the static handle would otherwise point at the previous
		// scene's object.
		tempTrans=transform.FindChild("TempTrans");
	}

	/// <summary>
	/// Returns a normalized viewport rect. For total 4 it builds a 2x2 grid using integer num/2:
	/// num 0 gives (0, 0.5), 1 gives (0, 0), 2 gives (0.5, 0.5) and 3 gives (0.5, 0). Otherwise it
	/// stacks full-width strips from the top: with total 3, num 0 gets y 2/3 and num 2 gets y 0,
	/// each 1/3 high; total 1 fills the screen.
	/// </summary>
	Rect GetRect(int num, int total){
		Rect temp=new Rect(0, 0, 1, 1);
        if (total == 4)
        {
			temp.x=0.5f*(num/2);
			temp.width=0.5f;
			
			temp.y=0.5f*(1-num%2);
			temp.height=0.5f;
		}
		else{
			temp.y=1.0f/total*(total-num-1);
			temp.height=1.0f/total;
		}
		
		return temp;
	}

	/// <summary>
	/// Clearing both flags makes the coming reload run fight mode. isLoading makes OnGUI show the
	/// loading text and skips fight input, and startTimer 0 starts the countdown in Update that
	/// calls LoadLevel.
	/// </summary>
	void StartGame(){
        isNextStarter = false;
        isStarter = false;

		isLoading=true;
		
		startTimer=0;
	}

	/// <summary>
	/// Setup input runs while isStarter is set and fight input once loading is over. The reload
	/// timer and the screenshot key are handled afterwards in every state.
	/// </summary>
	void Update(){
        if (isStarter)
        {
			// All cursors share one quit dialog, so any player's menu key opens or closes it.
			for(int i=0; i<player.Length; i++){
				if(PlayerInput.playerInput[i].menuP){
					AudioManager.SystemPlay("Click", i);
					isQuitGame=!isQuitGame;
					quitGameIndex=1;
				}
				
				if(isQuitGame){
					if(PlayerInput.playerInput[i].leftP){
						// With two options, left and right both flip the index: (1+1)%2 = 0 and
						// (0+1)%2 = 1. 0 quits, 1 (the default) cancels.
						quitGameIndex=(quitGameIndex+2-1)%2;
						AudioManager.SystemPlay("Click", i);
					}
					if(PlayerInput.playerInput[i].rightP){
						quitGameIndex=(quitGameIndex+2+1)%2;
						AudioManager.SystemPlay("Click", i);
					}
					
					if(PlayerInput.playerInput[i].yesP){
						AudioManager.SystemPlay("Click", i);
						if(quitGameIndex==0){
							Application.Quit();
						}
						else{
							isQuitGame=false;
							quitGameIndex=1;
						}
					}
					else if(PlayerInput.playerInput[i].noP){
						AudioManager.SystemPlay("Click", i);
						isQuitGame=false;
						quitGameIndex=1;
					}
				}
				else{
					if(PlayerInput.playerInput[i].leftP){
						// Wraps across camps; with campNum 2, (0 - 1 + 2) % 2 = 1. The click
						// sounds only when the cursor is on a slot row.
						player[i].x=(player[i].x-1+campNum)%campNum;
						if(player[i].y!=maxWarriors && player[i].y!=-1){
							AudioManager.SystemPlay("Click", i);
						}
					}
					if(PlayerInput.playerInput[i].rightP){
						player[i].x=(player[i].x+1+campNum)%campNum;
                        if (player[i].y != maxWarriors && player[i].y != -1)
                        {
							AudioManager.SystemPlay("Click", i);
						}
					}
					if(PlayerInput.playerInput[i].upP){
						// y cycles over maxWarriors+1 rows. From -1 with maxWarriors 4, up gives
						// (-1 - 1 + 5) % 5 = 3 and down gives 0; from 0, up gives 4, the Start
						// row.
						player[i].y=(player[i].y-1+maxWarriors+1)%(maxWarriors+1);
						AudioManager.SystemPlay("Click", i);
					}
					if(PlayerInput.playerInput[i].downP){
						player[i].y=(player[i].y+1+maxWarriors+1)%(maxWarriors+1);
						AudioManager.SystemPlay("Click", i);
					}
					
					if(PlayerInput.playerInput[i].yesP){
                        // The Start row only starts the game when at least one slot in the table
                        // is filled.
                        if (player[i].y == maxWarriors)
                        {
                            for (int j = 0; j < campNum; j++)
                            {
                                for (int k = 0; k < maxWarriors; k++)
                                {
                                    if (warrior[j, k] != 0)
                                    {
							StartGame();
							AudioManager.SystemPlay("Click", i);
						}
									
								}
							}
                        }
                        else if (player[i].y != -1)
                        {
							// The cursor is stored as floats, so it is rounded before indexing the
							// table.
							int x=Mathf.RoundToInt(player[i].x);
							int y=Mathf.RoundToInt(player[i].y);
							
                            // An empty slot becomes this player's (i+1) if the player holds no
                            // slot yet, and a computer otherwise. The player's own slot becomes a
                            // computer, and a computer becomes empty. A slot held by another
                            // player is left unchanged. Example: player 0 presses three times on
                            // an empty slot: 1, then -1, then 0.
                            if (warrior[x, y] == 0)
                            {
								bool isPlayer=false;
                                for (int j = 0; j < campNum; j++)
                                {
                                    for (int k = 0; k < maxWarriors; k++)
                                    {
                                        if (warrior[j, k] == i + 1)
                                        {
                                            isPlayer = true;
                                        }
                                    }
                                }
                                if (isPlayer)
                                {
                                    warrior[x, y] = -1;
									AudioManager.SystemPlay("Click", i);
								}
								else{
									warrior[x, y]=i+1;
									AudioManager.SystemPlay("Click", i);
								}
							}
                            else if (warrior[x, y] == i + 1)
                            {
                                warrior[x, y] = -1;
								AudioManager.SystemPlay("Click", i);
							}
							else if(warrior[x,y]==-1){
								warrior[x, y]=0;
								AudioManager.SystemPlay("Click", i);
							}
						}
					}
				}
			}
		}
		else if(!isLoading){
            if (isRoundOver)
            {
                // Computer-only rounds restart on their own after 1 s. The startTimer == -1 test
                // stops the countdown being reset every frame.
                if (computerOnly)
                {
                    if (startTimer == -1)
                    {
                        startTimerPoint = 1;
                        Restart();
                    }
                }
                else
                {
                    for (int i = 0; i < PlayerInput.playerInput.Length; i++)
                    {
                        if (PlayerInput.playerInput[i].leftP)
                        {
                            // Index 0 restarts and 1 dismisses. Dismissing only hides the overlay;
                            // fightOver stays true, so no new round end is detected before a
                            // reload.
                            roundOverIndex = (roundOverIndex + 2 - 1) % 2;
                            AudioManager.SystemPlay("Click", 1);
                        }
                        if (PlayerInput.playerInput[i].rightP)
                        {
                            roundOverIndex = (roundOverIndex + 2 + 1) % 2;
                            AudioManager.SystemPlay("Click", 1);
                        }

                        if (PlayerInput.playerInput[i].yesP)
                        {
                            if (roundOverIndex == 0)
                            {
                                AudioManager.SystemPlay("Click", 2);
                                startTimerPoint = 0.25f;
                                Restart();
                            }
                            else if (roundOverIndex == 1)
                            {
                                AudioManager.SystemPlay("Click", 2);
                                isRoundOver = false;
                            }
                        }
                        else if (PlayerInput.playerInput[i].noP)
                        {
                            AudioManager.SystemPlay("Click", 2);
                            isRoundOver = false;
                        }
                    }
                }
            }
            else
            {
                // The menu key is ignored while paused, so the menu cannot open over a pause.
                if (!isPausing)
                {
                    for (int i = 0; i < PlayerInput.playerInput.Length; i++)
                    {
                        if (PlayerInput.playerInput[i].menuP)
                        {
                            menuShowIndex = 0;
                            AudioManager.SystemPlay("Click", 1);
                            isMenuShow = !isMenuShow;
                        }
                    }
                }

                if (isMenuShow)
                {
                    for (int i = 0; i < PlayerInput.playerInput.Length; i++)
                    {
                        if (PlayerInput.playerInput[i].upP)
                        {
                            // Three entries wrap around: 0 continue, 1 restart, 2 finish; up from
                            // 0 gives (0 + 3 - 1) % 3 = 2.
                            menuShowIndex = (menuShowIndex + 3 - 1) % 3;
                            AudioManager.SystemPlay("Click", 1);
                        }
                        if (PlayerInput.playerInput[i].downP)
                        {
                            menuShowIndex = (menuShowIndex + 3 + 1) % 3;
                            AudioManager.SystemPlay("Click", 1);
                        }

                        if (PlayerInput.playerInput[i].yesP)
                        {
                            if (menuShowIndex == 0)
                            {
                                AudioManager.SystemPlay("Click", 2);
                                isMenuShow = false;
                                menuShowIndex = 0;
                            }
                            else if (menuShowIndex == 1)
                            {
                                AudioManager.SystemPlay("Click", 2);
                                startTimerPoint = 0.25f;
                                Restart();
                            }
                            else if (menuShowIndex == 2)
                            {
                                AudioManager.SystemPlay("Click", 2);
                                // Setting isNextStarter makes the reloaded scene run the setup
                                // branch of Awake. Environment is destroyed so that Awake
                                // instantiates it again, and the stored survivor AI is cleared.
                                isNextStarter = true;

                                GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
                                for (int j = 0; j < cameras.Length; j++)
                                {
                                    cameras[j].camera.clearFlags = CameraClearFlags.Nothing;
                                }
                                Destroy(GameObject.Find("Environment"));
                                AIManager.survivedAI = null;
                                Application.LoadLevel("PKScene");
                            }
                        }
                        else if (PlayerInput.playerInput[i].noP)
                        {
                            AudioManager.SystemPlay("Click", 2);
                            isMenuShow = false;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < PlayerInput.playerInput.Length; i++)
                    {
                        if (PlayerInput.playerInput[i].pauseP)
                        {
                            // Searched once, at the first pause press, and reused for later
                            // toggles.
                            if (cloths == null)
                            {
                                cloths = FindObjectsOfType(typeof(BodyCloth)) as BodyCloth[];
                            }

                            if (isPausing)
                            {
                                // Resume restores the scale saved at pause time and re-enables
                                // each remaining cloth.
                                scaleTime = lastTimeScale;
                                Time.timeScale = scaleTime;
                                Time.fixedDeltaTime = scaleTime / fixedFrameRate;
                                foreach (BodyCloth cloth in cloths)
                                {
                                    if (cloth != null)
                                    {
                                        cloth.GetComponent<InteractiveCloth>().enabled = true;
                                    }
                                }
                            }
                            else
                            {
                                // Pause saves the current scale, then sets both timeScale and
                                // fixedDeltaTime to 0 (0 / 32.5) and disables each cloth's
                                // InteractiveCloth.
                                lastTimeScale = scaleTime;
                                scaleTime = 0;
                                foreach (BodyCloth cloth in cloths)
                                {
                                    if (cloth != null)
                                    {
                                        cloth.GetComponent<InteractiveCloth>().enabled = false;
                                    }
                                }
                                Time.timeScale = scaleTime;
                                Time.fixedDeltaTime = scaleTime / fixedFrameRate;
                            }
                            isPausing = !isPausing;
                        }
                    }
                }
            }

            // Runs only with two or more camps. Each frame counts the non-null roles per camp.
            // Every camp found empty has its loss count incremented, so two camps emptied in the
            // same frame both gain a loss. The round then ends with restart preselected.
            if (hasEnemy)
            {
                if (!fightOver)
                {
                    liveCounter = new int[campNum];
                    for (int i = 0; i < campNum; i++)
                    {
                        for (int j = 0; j < maxWarriors; j++)
                        {
                            if (campWarrior[i, j] != null)
                            {
                                liveCounter[i]++;
                            }
                        }
                        if (liveCounter[i] == 0)
                        {
                            campLoseTimer[i]++;
                            fightOver = true;
                            isRoundOver = true;
                            roundOverIndex = 0;
                        }
                    }
                }
                else if (!isNextStarter)
                {
                    // Stops once the finish option has set isNextStarter.
                    for (int i = 0; i < liveCounter.Length; i++)
                    {
                        if (liveCounter[i] != 0)
                        {
                            // Scans the losing-side survivors from a random slot, wrapping with j
                            // % maxWarriors. The last computer found in that order becomes
                            // survivedAI. This runs every frame after the fight ends, until the menu
                            // chooses the start screen.
                            int startIndex = Random.Range(0, maxWarriors);
                            for (int j = startIndex; j < startIndex + maxWarriors; j++)
                            {
                                RoleFeature survivor = campWarrior[i, j % maxWarriors];
                                if (survivor != null && survivor.transform.FindChild("Role").GetComponent<AIInput>() != null)
                                {
                                    AIManager.survivedAI = new AIInfo(survivor.transform.FindChild("Role").GetComponent<AIInput>().GetAI());
                                }
                            }
                        }
                    }
                }
            }
		}

		// Runs in every state, so it serves both StartGame and Restart. Because isNextStarter is
		// still false, the reload respawns the same line-up.
		if(startTimer>=0){
			startTimer+=Time.deltaTime;
			if(startTimer>startTimerPoint){
				Application.LoadLevel("PKScene");
			}
		}

		// The pause key also saves a screenshot. It goes into a Screenshot folder, named by the
		// current time in yyyyMMddHHmmss form, at supersize 1.
		for(int i=0; i<PlayerInput.playerInput.Length; i++){
			if(PlayerInput.playerInput[i].pauseP){
				AudioManager.SystemPlay("Click", 3);
				string fileName=string.Format("{0}/{1}.png", "Screenshot", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
				Application.CaptureScreenshot(fileName, 1);
			}
		}
	}

	/// <summary>
	/// Starts the reload countdown, leaving the delay in startTimerPoint, and frees unused assets
	/// and memory before the load.
	/// </summary>
	void Restart(){
		startTimer=0;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Covers the whole screen behind each overlay.
	/// </summary>
	void ShowMask(){
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), mask);
	}

	void OnGUI(){
		// Sizes follow the smaller of 60% of the width and the full height. At 1920x1080 that is
		// min(1152, 1080) = 1080, so unit = 81 px and the footer font is round(0.45*81) = 36.
		screenPixel=Mathf.Min(0.6f*Screen.width, Screen.height);
		float unit=0.075f*screenPixel;

		if(isStarter){
			ShowMask();

			basicStyle.fontSize=Mathf.RoundToInt(0.45f*unit);
			basicStyle.fontStyle=FontStyle.Italic;
			basicStyle.normal.textColor=new Color(0.85f, 0.85f, 0.85f, 0.95f);
			GUI.Label(GetPos(0.8f, 0.85f, 0), bottom01, basicStyle);
			GUI.Label(GetPos(0.8f, 0.9f, 0), bottom02, basicStyle);
			GUI.Label(GetPos(0.8f, 0.95f, 0), bottom03, basicStyle);
			GUI.Label(GetPos(0.2f, 0.85f, 0), bottom04, basicStyle);
			GUI.Label(GetPos(0.2f, 0.9f, 0), bottom05, basicStyle);
			GUI.Label(GetPos(0.2f, 0.95f, 0), bottom06, basicStyle);

			if(isQuitGame){
				// Each option is drawn once: plain when unselected, then larger and bold italic
				// when selected.
				basicStyle.normal.textColor=new Color(0.1f, 0.1f, 0.1f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.25f*unit);
				basicStyle.fontStyle=FontStyle.Bold;
				GUI.Label(GetPos(0.5f, 0.5f, 0), text.quitGame, basicStyle);

				basicStyle.normal.textColor=new Color(0.15f, 0.15f, 0.15f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(unit);
				basicStyle.fontStyle=FontStyle.Normal;
				if(quitGameIndex!=0){
					GUI.Label(GetPos(0.4f, 0.7f, 0), text.yes, basicStyle);
				}
				if(quitGameIndex!=1){
					GUI.Label(GetPos(0.6f, 0.7f, 0), text.no, basicStyle);
				}

				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.2f*unit);
				basicStyle.fontStyle=FontStyle.BoldAndItalic;
				if(quitGameIndex==0){
					GUI.Label(GetPos(0.4f, 0.7f, 0), text.yes, basicStyle);
				}
				else if(quitGameIndex==1){
					GUI.Label(GetPos(0.6f, 0.7f, 0), text.no, basicStyle);
				}
			}
			else{
				// A square of half screenPixel centred at 80% of the width and half the height.
				headPos=GetPos(0.8f, 0.5f, 0.5f*screenPixel);
				GUI.DrawTexture(headPos, logo);

				basicStyle.fontStyle=FontStyle.Bold;
				basicStyle.fontSize=Mathf.RoundToInt(2.0f*unit);
				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				GUI.Label(GetPos(0.5f, 0.1f, 0), text.gameNameCn, basicStyle);

				basicStyle.fontSize=Mathf.RoundToInt(1.0f*unit);
				basicStyle.normal.textColor=new Color(0.15f, 0.15f, 0.15f, 0.95f);
				GUI.Label(GetPos(0.5f, 0.2f, 0), text.gameNameEn, basicStyle);

				basicStyle.fontSize=Mathf.RoundToInt(1.1f*unit);
				basicStyle.fontStyle=FontStyle.Bold;
				basicStyle.normal.textColor=Color.black;
				// The two headers are fixed at x 0.2 and 0.5, matching the column positions 0.2 +
				// 0.3*i for camps 0 and 1.
				GUI.Label(GetPos(0.2f, 0.35f, 0), text.camp+" "+1, basicStyle);
				GUI.Label(GetPos(0.5f, 0.35f, 0), text.camp+" "+2, basicStyle);

				for(int i=0; i<campNum; i++){
					for(int j=0; j<maxWarriors; j++){
						basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
						basicStyle.fontSize=Mathf.RoundToInt(unit);
						basicStyle.fontStyle=FontStyle.Normal;

						string label=string.Empty;
						if(warrior[i,j]==0){
							basicStyle.normal.textColor=new Color(0.2f, 0.2f, 0.2f, 0.95f);
							label=text.empty;
						}
						else if(warrior[i,j]==-1){
							label=text.computer;
						}
						else{
							label=text.player;
							label=label+" "+warrior[i,j];
						}

						// Enlarges every cell under a cursor. Each cursor on the same cell
						// multiplies the size again: 81 becomes 89, and 98 for two cursors.
						if(player!=null){
							for(int k=0; k<player.Length; k++){
								if(player[k]==new Vector2(i, j)){
									basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
									basicStyle.fontSize=Mathf.RoundToInt(1.1f*basicStyle.fontSize);
									basicStyle.fontStyle=FontStyle.BoldAndItalic;
								}
							}
						}

						GUI.Label(GetPos(0.2f+0.3f*i, 0.45f+0.1f*j, 0), label, basicStyle);
					}
				}

				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.1f*unit);
				basicStyle.fontStyle=FontStyle.Normal;
				if(player!=null){
					for(int i=0; i<player.Length; i++){
						// The Start label grows by 15% for each cursor resting on the Start row.
						if(player[i].y==maxWarriors){
							basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
							basicStyle.fontSize=Mathf.RoundToInt(1.15f*basicStyle.fontSize);
							basicStyle.fontStyle=FontStyle.BoldAndItalic;
						}
					}
				}
				GUI.Label(GetPos(0.5f, 0.9f, 0), text.start, basicStyle);
			}
		}
		else if(isLoading){
			ShowMask();
			basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
			basicStyle.fontSize=Mathf.RoundToInt(unit);
			basicStyle.fontStyle=FontStyle.Italic;
			GUI.Label(GetPos(0.5f, 0.9f, 0), text.loading, basicStyle);
		}
		else if(isRoundOver){
			// break leaves only the inner loop, which does not change the result.
			bool hasPlayer=false;
			for(int i=0; i<campNum; i++){
				for(int j=0; j<maxWarriors; j++){
					if(warrior[i,j]>0){
						hasPlayer=true;
						break;
					}
				}
			}

			if(hasPlayer){
				ShowMask();
				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.75f*unit);
				basicStyle.fontStyle=FontStyle.Normal;
				// Shows the loss counts of camp indices 0 and 1 under the labels 1 and 2, above
				// the restart question.
				GUI.Label(GetPos(0.5f, 0.2f, 0), text.camp+1+text.loseTimes+campLoseTimer[0], basicStyle);
				GUI.Label(GetPos(0.5f, 0.35f, 0), text.camp+2+text.loseTimes+campLoseTimer[1], basicStyle);

				basicStyle.normal.textColor=new Color(0.1f, 0.1f, 0.1f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.5f*unit);
				basicStyle.fontStyle=FontStyle.Bold;
				GUI.Label(GetPos(0.5f, 0.65f, 0), text.ifRestart, basicStyle);

				basicStyle.normal.textColor=new Color(0.15f, 0.15f, 0.15f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(unit);
				basicStyle.fontStyle=FontStyle.Normal;
				if(roundOverIndex!=0){
					GUI.Label(GetPos(0.4f, 0.8f, 0), text.yes, basicStyle);
				}
				if(roundOverIndex!=1){
					GUI.Label(GetPos(0.6f, 0.8f, 0), text.no, basicStyle);
				}

				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.2f*unit);
				basicStyle.fontStyle=FontStyle.BoldAndItalic;
				if(roundOverIndex==0){
					GUI.Label(GetPos(0.4f, 0.8f, 0), text.yes, basicStyle);
				}
				else if(roundOverIndex==1){
					GUI.Label(GetPos(0.6f, 0.8f, 0), text.no, basicStyle);
				}
			}
			else{
				// Computer-only rounds show only the loss counts, with no choice, because Update
				// restarts them on its own.
				ShowMask();
				basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
				basicStyle.fontSize=Mathf.RoundToInt(1.75f*unit);
				basicStyle.fontStyle=FontStyle.Normal;
				GUI.Label(GetPos(0.5f, 0.425f, 0), text.camp+1+text.loseTimes+campLoseTimer[0], basicStyle);
				GUI.Label(GetPos(0.5f, 0.575f, 0), text.camp+2+text.loseTimes+campLoseTimer[1], basicStyle);
			}
		}
		else if(isMenuShow){
			ShowMask();
			basicStyle.normal.textColor=new Color(0.15f, 0.15f, 0.15f, 0.95f);
			basicStyle.fontSize=Mathf.RoundToInt(1.25f*unit);
			basicStyle.fontStyle=FontStyle.Normal;
			// Same pattern as the other dialogs: unselected entries are drawn plain, then the
			// selected one larger in italics.
			if(menuShowIndex!=0){
				GUI.Label(GetPos(0.5f, 0.35f, 0), text.goon, basicStyle);
			}
			if(menuShowIndex!=1){
				GUI.Label(GetPos(0.5f, 0.5f, 0), text.restart, basicStyle);
			}
			if(menuShowIndex!=2){
				GUI.Label(GetPos(0.5f, 0.65f, 0), text.finish, basicStyle);
			}

			basicStyle.normal.textColor=new Color(0, 0, 0, 0.85f);
			basicStyle.fontSize=Mathf.RoundToInt(1.5f*unit);
			basicStyle.fontStyle=FontStyle.Italic;
			if(menuShowIndex==0){
				GUI.Label(GetPos(0.5f, 0.35f, 0), text.goon, basicStyle);
			}
			else if(menuShowIndex==1){
				GUI.Label(GetPos(0.5f, 0.5f, 0), text.restart, basicStyle);
			}
			else{
				GUI.Label(GetPos(0.5f, 0.65f, 0), text.finish, basicStyle);
			}
		}
		else if(isPausing){
			ShowMask();
			basicStyle.normal.textColor=new Color(0.05f, 0.05f, 0.05f, 0.95f);
			basicStyle.fontSize=Mathf.RoundToInt(1.5f*unit);
			basicStyle.fontStyle=FontStyle.Italic;
			GUI.Label(GetPos(0.5f, 0.5f, 0), text.pausing, basicStyle);
		}
	}

	/// <summary>
	/// Writes both directions so the table stays symmetric.
	/// </summary>
	public void SetCampRelationship(int camp1, int camp2, int value){
		campRelationship[camp1, camp2]=value;
		campRelationship[camp2, camp1]=value;
	}

	/// <summary>
	/// Reads one direction only; both indices are camp numbers from 0 (neutral) to campNum.
	/// </summary>
	public static int GetCampRelationship(int camp1, int camp2){
		return campRelationship[camp1, camp2];
	}

	/// <summary>
	/// width and height are fractions of the screen, and the returned rect is centred on that
	/// point. For (0.5, 0.5, 100) at 1920x1080 it is x 910, y 490, 100x100; a size of 0 gives a
	/// zero-size rect at the point.
	/// </summary>
	Rect GetPos(float width, float height, float size=0){
		return GetPos(width, height, size, size);
	}

	Rect GetPos(float width, float height, float sizeX, float sizeY){
		return new Rect(width*Screen.width-0.5f*sizeX, height*Screen.height-0.5f*sizeY, sizeX, sizeY);
	}
}
