/*
 * Drives one fighter on each physics step. It reads an input snapshot, from an AI component or
 * from a shared per-player table, and turns it into attack, movement and posture states. From
 * these it steers the head, body and move yaw angles, feeds scaled turn values to the held weapon
 * objects, and drains or restores per-limb strength based on per-limb health. Other components
 * push state in through WearWeapon, SetWearState, GetHurt, InitialByArm and SetHealthProportion,
 * and read angles, speed, sensitivity and camera values back through the getters. Start collects
 * the transforms and components every later step uses. When body health reaches zero, Die detaches
 * colliders and clothing and destroys the object.
 */
using UnityEngine;

public class RoleController : MonoBehaviour {//角色控制器
	private int playerNum;
	public InputData input;                           //输入数据
	private Transform target;                         //目标
	/// <summary>
	/// Toggled by a short tap of X when no target is set; while true, ApplyDir stops pulling
	/// moveDir back toward headDir as long as the move direction input is unchanged.
	/// </summary>
	private bool lockDir=false;                     //锁住方向
	/// <summary>
	/// X input from the previous step, used to detect the release edge of a tap.
	/// </summary>
	private bool lastInputX;
	/// <summary>
	/// How long X has been held; at 0.25 s the press counts as a hold, which GetX reports, instead
	/// of a tap.
	/// </summary>
	private float inputXTimer=0f;
	private AttackState attackState=AttackState.Prepare;         //攻击状态
	private MoveState moveState=MoveState.Stand;           //移动状态
	private HandState handState;                  //主手
	private PostureState postureState=PostureState.Right;           //朝向 
	private bool isAlive;                             //还活着?
	private float headHealth=1f;                         //头部健康
	private float bodyHealth=1f;                         //身体健康
	private float leftArmHealth=1f;                      //左臂健康
	private float rightArmHealth=1f;                     //右臂健康
	private float leftLegHealth=1f;                      //左腿健康
	private float rightLegHealth=1f;                     //右腿健康
	/// <summary>
	/// Yaw angles in degrees; LimitDir normalizes all four each step.
	/// </summary>
	private float headDir;                            //头部朝向方向
	private float moveDir;                            //移动朝向方向
	private float bodyDir;                            //身体朝向方向
	private float targetDir;                          //目标朝向方向
	private float lastControlDir;
	private Transform head;
	private Transform body;
	/// <summary>
	/// Turn input captured on the first step after a hand action is released (preTimer still
	/// exactly 0); during the wind-down, body and weapons replay it, faded by eValue.
	/// </summary>
	private Vector2 thenTurn;                          //最近一次大幅度输入
	private float thenTurnV;
	private float thenTurnA;
	/// <summary>
	/// Fade for the replayed turn, (1-preTimer)^2; preTimer 0.5 gives 0.25.
	/// </summary>
	private float eValue;
	private WeaponSet leftWeaponSet;                  //左手武器
	private WeaponSet rightWeaponSet;                 //右手武器
	private WearState wearState=WearState.None;               //穿戴状态

	private float headStrength=1f;                       //头部状态值
	private float bodyStrength=1f;                       //身体状态值
	private float leftArmStrength=1f;                    //左臂状态值
	private float rightArmStrength=1f;                   //右臂状态值
	private float leftLegStrength=1f;                    //左腿状态值
	private float rightLegStrength=1f;                   //右腿状态值
	/// <summary>
	/// Multipliers on arm health that cap arm strength; the larger one picks the main hand. The
	/// shifting code stops growing a side at 1.25 and floors the shrinking side at 0.8.
	/// </summary>
	private float leftByArm=1f;                          //左臂主手状态不变量
	private float rightByArm=1f;                         //右臂主手状态不变量

	/// <summary>
	/// 0.5 at rest, 0.125 during a left or right action, 0.25 while defending; scales vertical
	/// camera sensitivity.
	/// </summary>
	private float camValue=1f;                           //攻击时镜头感度系数
	/// <summary>
	/// 1 when standing, easing toward 0 while crouching.
	/// </summary>
	private float squat=1f;                              //蹲下程度
	/// <summary>
	/// Per-second lerp rate used by Recover; legs recover at a third of it.
	/// </summary>
	private float COR=5f;                              //生命值恢复系数
	/// <summary>
	/// Common gain for every turn-driven rotation and for weapon motion.
	/// </summary>
	private float SCON=45f;                            //感度大小系数
	private Vector2 strengthTurn;                       //转动状态
	/// <summary>
	/// Kept between 0.15 and 0.65 by GetAValue.
	/// </summary>
	private float aValue;                            //执行动作的有效性而造成的阻力系数
	/// <summary>
	/// Set to 0 while an action is held, then climbs back to 1, which ends the wind-down and
	/// returns to Prepare.
	/// </summary>
	private float preTimer=1f;                          //预备程度计时
	private float sValue=1f;                            //蹲下而造成的阻力系数计时
	private float sensitivity;
	/// <summary>
	/// Grows while a weapon reports an edge contact under fast turning, and lowers the aValue
	/// ceiling.
	/// </summary>
	private float edgeTimer=0f;                       //触边计时

	private CharacterMotor motor;                     //移动模块
	private bool lastGrounded;                        //最后地面情况
	private float moveSpeed=1f;                          //移动速度

	private bool isFirstPersonControl=false;          //第一人称视角？
	private bool isWearingBow=false;                  //正在装备弓类武器？
	private float bowWearTimer=0;                      //延时武器释放
	private float extraFieldOfView=0f;                //额外视野
	/// <summary>
	/// Turn magnitude after last step's easing, used to ramp turn speed at the start of each
	/// action.
	/// </summary>
	private float gradualValue=0f;                    //渐变值

	private Transform handleArea;
	private Transform leftHandle;
	private Transform rightHandle;
	private float sefAlphaValue=1f;                      //自身透明度
	/// <summary>
	/// Floor for self alpha in first person; Start raises it to 0.25 for AI.
	/// </summary>
	private float transparentValue=0.1f;                 //最小透明度
	private CameraSet camerSet;                       //摄像机组件
	private Collider[] attachedColliders;             //绑定身体碰撞器
	private InteractiveCloth cloth;                   //身体布料效果器
	private Head headVoice;                           //脑袋语音组件
	/// <summary>
	/// Divisor applied to incoming damage in HurtFlesh, set from outside.
	/// </summary>
	private float healthProportion;                      //灵敏度生命值系数

	private bool isAI;                                //是否是AI控制
	private AIInput aiInput;                          //AI输入

	private MoveBob moveBob;                          //移动位移

	private bool bowView=false;                       //拉弓的视野更新值

	private Equipment equip;                          //装备组件
	/// <summary>
	/// Step counter in WearOrTake. From 0 it goes to 1; on the next call it raises input.y and
	/// drops to -1, then climbs again, so the pickup request repeats every third call while
	/// auto-arming lasts.
	/// </summary>
	private float equipCounter=0;                      //装备计时
	private bool autoArm=false;                       //自动穿上武器？
	/// <summary>
	/// Hand and action presses latched when an action is pressed empty-handed, replayed into input
	/// while auto-arming.
	/// </summary>
	private HandState hs;
	private bool armAttack;
	private bool armDefend;
	private bool armRecover;

	/// <summary>
	/// Time.time of the last hit; health regenerates only between 15 and 30 s after it.
	/// </summary>
	private float lastHurtTimer;                       //上次受伤时间

	/// <summary>
	/// Finds child transforms and components. Picks the input source: AI data with a higher alpha
	/// floor, or the player table by player number. Attaches the four colliders to the body cloth,
	/// and starts every yaw from the current transform yaw.
	/// </summary>
	void Start () {//启动
		// Order is body handle, left handle, right handle, head cloth; Die tells them apart by the
		// names "HeadCloth" and "BodyHandle".
		attachedColliders=new Collider[4];
		attachedColliders[0]=transform.FindChild("Body").FindChild("BodyFlesh").FindChild("BodyHandle").collider;
		attachedColliders[1]=transform.FindChild("Body").FindChild("HandleArea").FindChild("LeftHandle").collider;
		attachedColliders[2]=transform.FindChild("Body").FindChild("HandleArea").FindChild("RightHandle").collider;
		attachedColliders[3]=transform.parent.FindChild("Substitute").FindChild("HeadCloth").collider;
		equip=GetComponent<Equipment>();
		isAI=transform.parent.GetComponent<RoleFeature>().IsAI();
		if(isAI){
			aiInput=GetComponent<AIInput>();
			input=aiInput.GetInput();
			transparentValue=0.25f;
		}else{
			playerNum=transform.parent.GetComponent<RoleFeature>().GetPlayerNum();
			input=PlayerInput.playerInput[playerNum];           //输入数据
		}
		headVoice=transform.parent.FindChild("Substitute").FindChild("HeadCloth").GetComponent<Head>();
		handleArea=transform.FindChild("Body").FindChild("HandleArea");
		leftHandle=handleArea.FindChild("LeftHandle");
		rightHandle=handleArea.FindChild("RightHandle");
		wearState=WearState.None;
		head=transform.FindChild("Head");
		body=transform.FindChild("Body");
		moveDir=transform.eulerAngles.y;
		headDir=moveDir;
		bodyDir=moveDir;
		targetDir=headDir;

		motor=GetComponent<CharacterMotor>();
		cloth=transform.parent.FindChild("Substitute").FindChild("BodyCloth").GetComponent<InteractiveCloth>();
		for(int i=0;i<attachedColliders.Length;i++){
			cloth.AttachToCollider(attachedColliders[i]);
		}
		moveBob=GetComponent<MoveBob>();
	}
	/// <summary>
	/// Fixed rest pose for an empty left hand relative to the handle area, mirrored by
	/// ApplyRightHand.
	/// </summary>
	void ApplyLeftHand(){
		leftHandle.localPosition=new Vector3(-0.4f,-0.8f,0f);
		leftHandle.localEulerAngles=new Vector3(0f,0f,60f);
	}
	void ApplyRightHand(){
		rightHandle.localPosition=new Vector3(0.4f,-0.8f,0f);
		rightHandle.localEulerAngles=new Vector3(0f,0f,-60f);
	}
	/// <summary>
	/// Auto-arm proceeds only while the equipment has a melee weapon. A hand already holding a
	/// sword needs nothing; a hand holding another type, or nothing, goes through WearOrTake. With
	/// no melee weapon, auto-arming stops.
	/// </summary>
	void GetMeleeWeapons(HandState hs){
		if(equip.MeleeWeaponNum()>0){         //有近战武器而
			if(equip.GetHolding(hs,true)){         //此手有持有
				if(equip.GetHolding(hs,true).GetWeaponType()!=WeaponType.Sword){
					WearOrTake(hs);
				}
			}else{
				WearOrTake(hs);
			}
		}else{
			autoArm=false;
		}
	}
	/// <summary>
	/// Pulses input.y on the counter's schedule and rewrites attack, recover and defend with the
	/// latched presses, so the action that triggered arming stays pressed.
	/// </summary>
	void WearOrTake(HandState hand){
		if(equipCounter<1f){
			equipCounter++;
		}else if(equipCounter==1f){
			input.y=true;
			equipCounter=-1f;
		}
		input.attack=armAttack;
		input.recover=armRecover;
		input.defend=armDefend;
	}
	/// <summary>
	/// Each step first handles auto-arming, hand rest poses and bow state, then, if alive, re-reads
	/// input and updates attack state, turn easing, sensitivity, posture and weapons, movement, X
	/// handling, angles, main hand, motor input, health clamp and recovery, in that order.
	/// </summary>
	void FixedUpdate () {//固定帧渲染
		//---------记录装备描述-------------------

		if(!leftWeaponSet&&!rightWeaponSet){//都没持着
			// Only starts auto-arming when no pickup request is pending.
			if(!input.y){//不在捡起

				// The hand defaults to the current main hand; attack picks left and recover picks
				// right.
				if(input.attackP||input.recoverP||input.defendP){//按下左右防
					hs=handState;
					if(input.attack){
						hs=HandState.Left;
					}else if(input.recover){
						hs=HandState.Right;
					}
					armAttack=input.attackP;
					armRecover=input.recoverP;
					armDefend=input.defendP;
					autoArm=true;
				}
			}
		}else if((leftWeaponSet&&leftWeaponSet.GetWeaponType()==WeaponType.Sword)
		         ||(rightWeaponSet&&rightWeaponSet.GetWeaponType()==WeaponType.Sword)){
			autoArm=false;
		}

		if(autoArm){
			GetMeleeWeapons(hs);
		}

		//---------设置手部装备-------------------
		if(!leftWeaponSet&&!rightWeaponSet){//都没持着
			handleArea.localEulerAngles=Vector3.zero;
			ApplyLeftHand();
			ApplyRightHand();
		}else if(leftWeaponSet&&leftWeaponSet.GetWeaponHand()==WeaponHand.OneHand){
			if(!rightWeaponSet){                              //没有副武器
				ApplyRightHand();
			}
		}else if(rightWeaponSet&&rightWeaponSet.GetWeaponHand()==WeaponHand.OneHand&&!leftWeaponSet){
			ApplyLeftHand();
		}

		//---------设置头部视角-------------------
		if(leftWeaponSet&&leftWeaponSet.GetWeaponType()==WeaponType.Bow){
			if(bowWearTimer<1){
				bowWearTimer+=Time.fixedDeltaTime;
			}
			isWearingBow=true;
		}else if(rightWeaponSet&&rightWeaponSet.GetWeaponType()==WeaponType.Bow){
			if(bowWearTimer<1){
				bowWearTimer+=Time.fixedDeltaTime;
			}
			isWearingBow=true;
		}else{
			bowWearTimer=0f;
			isWearingBow=false;
		}
		// The left hand is checked first when reading whether an arrow is on.
		if(isWearingBow){
			if(leftWeaponSet){
				bowView=leftWeaponSet.IsArrowOn();
			}else{
				bowView=rightWeaponSet.IsArrowOn();
			}
		}else{
			bowView=false;
		}
		//---------载入输入数据-------------------

		isAlive=!(bodyHealth==0f);
		// Die destroys this object, so the rest of the step is skipped.
		if(!isAlive){
		//---------若死了-------------------
			Die();
		}else{
			// Input is fetched again each step, after the auto-arm code above has written into it.
			if(isAI){
				input=aiInput.GetInput();
			}else{
				input=PlayerInput.playerInput[playerNum];
			}
			//---------若活着-------------------

			//---------设置攻击状态-------------
			if(wearState==WearState.None){
				if(preTimer<1f){
					if (isWearingBow) {
						preTimer += 5 * Time.fixedDeltaTime;
					} else {
						preTimer += Time.fixedDeltaTime;
					}
				}
				attackState = AttackState.Prepare;
				camValue = 0.5f;
			} else if (input.attack && wearState != WearState.Right) {
				preTimer = 0;
				if (attackState != AttackState.Left) {
					attackState = AttackState.Left;
					camValue = 0.125f;
				}
			} else if (input.recover && wearState != WearState.Left) {
				preTimer = 0;
				if (attackState != AttackState.Right) {
					attackState = AttackState.Right;
					camValue = 0.125f;
				}
			} else if (input.defend) {
				preTimer = 0;
				if (attackState != AttackState.Both) {
					attackState = AttackState.Both;
					camValue = 0.25f;
				}
			} else if (attackState != AttackState.Prepare) {
				if (preTimer < 1f) {
					// preTimer is still exactly 0 only on the first step after release, so the
					// snapshot is taken once.
					if (preTimer == 0) {
						thenTurn = input.turn;
						thenTurnV = input.turnV;
						thenTurnA = input.turnA;
					}
					if (isWearingBow) {
						preTimer += 5 * Time.fixedDeltaTime;
					} else {
						preTimer += Time.fixedDeltaTime;
					}
				} else {
					attackState = AttackState.Prepare;
					camValue = 0.5f;
				}
			}
		
			// Scale factor is min(1, previous magnitude / current magnitude + 5·dt). From rest
			// with dt 0.02 the first step gives 0.1 of the input, the next 0.2, and so on,
			// reaching full speed after 0.2 s. Outside actions gradualValue resets, so every
			// action starts slow.
			if (input.turn.magnitude != 0&&attackState!=AttackState.Prepare) {//转动速度渐变处理
				input.turn *= Mathf.Min (1, gradualValue / input.turn.magnitude + 5 * Time.fixedDeltaTime);
				gradualValue = input.turn.magnitude;
			} else {
				gradualValue = 0;
			}

			//---------调节镜头感度-------------

			SetCamValue(camValue);
			//---------计算状态因子-------------
			if(wearState==WearState.None){//无手持武器
				GetAValue ();
				GetSValue ();
				if(preTimer>0f){                                  //如果预备
					HeadMove ();
				}
				ApllyAreaTilt();

				bodyDir=Mathf.LerpAngle(bodyDir,headDir,1.5f*Time.fixedDeltaTime);
			}else{
				GetAValue ();
				GetSValue ();
				if(preTimer>0f){                                  //如果预备
					HeadMove ();
				}
				WeaponUse ();
				// In Prepare the posture eases to its side. During an action, the body turns on
				// edge contact and handedness may shift.
				if(attackState==AttackState.Prepare){                 //如果预备状态
					ApllyAreaTilt();
					PotureAdjust ();
				}else{
					GetEValue ();
					PotureMove ();
					// Bow while defending: handedness drifts toward the hand not holding the bow,
					// at half the melee rate.
					if (isWearingBow) {                                    //弓类武器需要臂力平衡
						if(attackState==AttackState.Both){              //同时使用
							if(leftWeaponSet){
								if(rightByArm<1.25f){
									rightByArm+=Time.fixedDeltaTime*0.005f;
									leftByArm-=Time.fixedDeltaTime*0.005f;
									if(leftByArm<0.8f){
										leftByArm=0.8f;
									}
								}
							}else{
								if(leftByArm<1.25f){
									leftByArm+=Time.fixedDeltaTime*0.005f;
									rightByArm-=Time.fixedDeltaTime*0.005f;
									if(rightByArm<0.8f){
										rightByArm=0.8f;
									}
								}
							}
						}
					}else if(Mathf.Abs(input.turn.x)>0.8f){
						switch(attackState){
						case AttackState.Left:
							if(leftByArm<1.25f){                               //左臂过渡
								leftByArm+=Time.fixedDeltaTime*0.01f;
								rightByArm-=Time.fixedDeltaTime*0.01f;
								if(rightByArm<0.8f){
									rightByArm=0.8f;
								}
							}
							break;
						case AttackState.Right:
							if(rightByArm<1.25f){                              //右臂过渡
								rightByArm+=Time.fixedDeltaTime*0.01f;
								leftByArm-=Time.fixedDeltaTime*0.01f;
								if(leftByArm<0.8f){
									leftByArm=0.8f;
								}
							}
							break;
						default:
							break;
						}
					}
				}
			}
			//---------设置移动状态-------------
			if(input.jump){
				moveState=MoveState.Jump;
			}else if(input.squat){
				moveState=MoveState.Squat;
			}else if(input.moveV==0f){
				moveState=MoveState.Stand;
			}else if(input.run){
				moveState=MoveState.Run;
			}else{
				moveState=MoveState.Walk;
			}
			
			// Heights come from the weaker leg and crouch depth: legs 1 and squat 1 give extra
			// 1.25 and base 0.125; fully crouched gives extra 1.5.
			if(moveState==MoveState.Jump){
				if(motor.grounded){
					motor.jumping.extraHeight=Mathf.Min(leftLegStrength,rightLegStrength)*(1.5f-0.25f*squat);
					motor.jumping.baseHeight=Mathf.Min(0.125f,motor.jumping.extraHeight);
				}
				// Refreshed only on the step the motor becomes grounded after being airborne.
				if(!lastGrounded&&motor.grounded){                 //起跳时上一步着地
					moveSpeed=Mathf.Min(leftLegStrength,rightLegStrength);
					// Direction penalty: |moveD| 180 gives 1-0.05 = 0.95 of the speed, 0 gives
					// full speed.
					moveSpeed*=1-0.05f*Mathf.Abs(input.moveD)/180f;//前进时全速，后退时速度减小
				}
			}else if(moveState==MoveState.Run){                       //跑
				// Running is four times the weaker leg's strength and drains both legs by moveV
				// per second.
				moveSpeed=4*Mathf.Min(leftLegStrength,rightLegStrength);
				moveSpeed*=1-0.05f*Mathf.Abs(input.moveD)/180f ;
				rightLegStrength-=1f*input.moveV*Time.fixedDeltaTime;
				leftLegStrength-=1f*input.moveV*Time.fixedDeltaTime;

			}else if(moveState==MoveState.Squat){                     //蹲
				moveSpeed=0.5f*Mathf.Min(leftLegStrength,rightLegStrength);
				moveSpeed*=1-0.05f*Mathf.Abs(input.moveD)/180f ;
			}else{                                                    //行走
				moveSpeed=Mathf.Min(leftLegStrength,rightLegStrength);
				moveSpeed*=1-0.05f*Mathf.Abs(input.moveD)/180f ;
			}
			// Floor keeps even exhausted legs moving at 0.4.
			moveSpeed=Mathf.Max(moveSpeed,0.4f);
			motor.SetMovementSpeed(moveSpeed);
			lastGrounded=motor.grounded;
			if(input.squat){
				// Crouch speed scales with the weaker leg; at strength 1 and dt 0.02 each step
				// closes 15% of the gap.
				squat=Mathf.Lerp(squat,0,Mathf.Min(leftLegStrength,rightLegStrength)*7.5f*Time.fixedDeltaTime);
			}else{
				squat=Mathf.Lerp(squat,1,Mathf.Min(leftLegStrength,rightLegStrength)*7.5f*Time.fixedDeltaTime);
			}
			// Standing puts the body at 0 and the head at 0.75; fully crouched gives -0.5 and
			// 0.25.
			body.localPosition=new Vector3(0,0.5f*squat-0.5f,0);
			head.localPosition=new Vector3(0,0.5f*squat+0.25f,0);

			// Speed above 3 is only reachable by running with strong legs; the howl is tied to
			// charging forward armed.
			if(wearState!=WearState.None&&moveSpeed>3f&&input.moveV>0.6f&&input.move.y>0f){
				headVoice.VoicePlay("Howl",bodyStrength);
			}

			// A tap released before 0.25 s clears the target if there is one, otherwise toggles
			// lockDir. A hold stops updating here, and GetX reports it until release, when timer
			// and last state reset so the release is not read as a tap.
			if(inputXTimer<0.25f){
				if(input.x){
					inputXTimer+= Time.fixedDeltaTime;
				}else{
					inputXTimer=0f;
				}
				if(target){//有目标且后向按键抬起
					if(!input.x&&lastInputX){
						target=null;
					}
				}else if(!input.x&&lastInputX){
					lockDir=!lockDir;
				}
				lastInputX=input.x;
			}else if(!input.x){                  //否则将时间归零
				inputXTimer=0;
				lastInputX=false;
			}
		
			//---------设置朝向方向-------------
			LimitDir ();                   //限制朝向范围
			ApplyDir ();                   //设置朝向
//---------设置装备状态-------------
			PotureSet ();
//---------装备效果-------------
			HandSet ();
			MoveSet();                       //移动速度设置
			// Health is clamped before recovery reads it as strength targets.
			ClampHealth ();
			StrengthRecover ();
		}
	}
	
	/// <summary>
	/// Vertical sensitivity in degrees per step: turn.y × max(0.25, head strength) × camValue ×
	/// aValue × SCON × dt × Rad2Deg; read through GetSensitivity.
	/// </summary>
	void SetCamValue(float s){
		sensitivity=input.turn.y*Mathf.Max(0.25f,headStrength)*s*aValue*SCON*Time.fixedDeltaTime*Mathf.Rad2Deg;
	}
	
	public float GetSensitivity(){
		return sensitivity;
	}
	/// <summary>
	/// After normalizing, keeps head and body within 90° of each other. While preTimer &gt; 0 the
	/// head leads and the body is dragged; during a held action (preTimer 0) the body leads and the
	/// head is dragged.
	/// </summary>
	void LimitDir () {//限制朝向范围
		Angle.Normalize(ref headDir);
		Angle.Normalize(ref moveDir);
		Angle.Normalize(ref bodyDir);
		Angle.Normalize(ref targetDir);
		if(preTimer>0f){               //如果在预备
			if(Angle.Minus(bodyDir,headDir)>90f){
				bodyDir=Angle.Plus(headDir,90f);
			}else if(Angle.Minus(bodyDir,headDir)<-90f){
				bodyDir=Angle.Plus(headDir,-90f);
			}
		}else{
			if(Angle.Minus(headDir,bodyDir)>90f){
				headDir=Angle.Plus(bodyDir,90f);
			}else if(Angle.Minus(headDir,bodyDir)<-90f){
				headDir=Angle.Plus(bodyDir,-90f);
			}
		}
	}
	/// <summary>
	/// Difference reported by Angle.Minus between body yaw and target yaw.
	/// </summary>
	public float GetDirOffset(){
		return Angle.Minus(bodyDir,targetDir);
	}
	/// <summary>
	/// The main hand is chosen by handState; each hand's direction is measured from this
	/// transform's origin to the handle in world X and Z.
	/// </summary>
	public float GetMainHandOffset(){
		if(handState==HandState.Left){
			return Angle.Minus(targetDir,LeftHandDir());
		}
		return Angle.Minus(targetDir,RightHandDir());
	}
	public float GetSubHandOffset(){
		if(handState==HandState.Left){
			return Angle.Minus(targetDir,RightHandDir());
		}
		return Angle.Minus(targetDir,LeftHandDir());
	}
	/// <summary>
	/// Handle height relative to the handle area, in world units.
	/// </summary>
	public float GetMainHandHeight(){
		if(handState==HandState.Left){
			return leftHandle.position.y-handleArea.position.y;
		}
		return rightHandle.position.y-handleArea.position.y;
	}
	public float GetSubHandHeight(){
		if(handState==HandState.Left){
			return rightHandle.position.y-handleArea.position.y;
		}
		return leftHandle.position.y-handleArea.position.y;
	}
	float LeftHandDir(){
		return Angle.GetV2(leftHandle.position.z-transform.position.z,leftHandle.position.x-transform.position.x);
	}
	float RightHandDir(){
		return Angle.GetV2(rightHandle.position.z-transform.position.z,rightHandle.position.x-transform.position.x);
	}
	/// <summary>
	/// With a target, targetDir aims at it. moveDir follows at 10 per second beyond 4 units and
	/// slower when closer: at 2 units the rate is 2.5×2 = 5. The head follows at 2 per second.
	/// Without a target, moveDir eases to headDir unless lockDir is on and the character keeps
	/// moving the same way. Only yaw is written.
	/// </summary>
	void ApplyDir () {//设置朝向
		if(target){
			targetDir=Angle.GetV2(target.position.z-transform.position.z,target.position.x-transform.position.x);
			float okdis=new Vector2(target.position.z-transform.position.z,target.position.x-transform.position.x).magnitude;
			if(okdis>4f){
				moveDir=Mathf.LerpAngle(moveDir,targetDir,10f*Time.fixedDeltaTime);
			}else{
				moveDir=Mathf.LerpAngle(moveDir,targetDir,2.5f*okdis*Time.fixedDeltaTime);
			}
			headDir=Mathf.LerpAngle(headDir,targetDir,2f*Time.fixedDeltaTime);
		}else{
			if(!(lockDir&&input.moveV != 0 && lastControlDir == input.moveD)){                //锁住方向时后退持续返回头部朝向
				moveDir = Mathf.LerpAngle (moveDir, headDir, Time.fixedDeltaTime * 10f);
			}
		}
		transform.eulerAngles=SetDir(transform.eulerAngles,moveDir);
		head.eulerAngles=SetDir(head.eulerAngles,headDir);
		body.eulerAngles=SetDir(body.eulerAngles,bodyDir);
		// Stored after use so the next step compares against this step's direction.
		lastControlDir=input.moveD;
	}
	Vector3 SetDir(Vector3 ang,float dir){
		return new Vector3(ang.x,dir,ang.z);
	}
	/// <summary>
	/// A two-handed bow forces the side opposite its hand. Otherwise a head aligned with the body
	/// uses the main hand's side, and the sign of the head-body difference picks the side.
	/// </summary>
	void PotureSet () {//设置朝向
		if(wearState==WearState.LeftBoth&&leftWeaponSet.GetWeaponType()==WeaponType.Bow){
			postureState=PostureState.Right;
		}else if(wearState==WearState.RightBoth&&rightWeaponSet.GetWeaponType()==WeaponType.Bow){
			postureState=PostureState.Left;
		}else if(Angle.Minus(headDir,bodyDir)==0f){            //头体方向一致
			if(handState==HandState.Left){                       //主手在左
				postureState=PostureState.Left;
			}else{                                               //主手在右
				postureState=PostureState.Right;
			}
		}else if(Angle.Minus(headDir,bodyDir)<0f){            //身体朝右
			postureState=PostureState.Right;
		}else{                                               //身体朝左
			postureState=PostureState.Left;
		}
	}
	/// <summary>
	/// p is |turnD - turnA|. Above 90°, aValue drops to at most 0.8 - p/300, so 180° gives 0.2;
	/// otherwise it rises 2.5 per second. Edge time adds a falling ceiling of 0.65 - 0.6·edgeTimer,
	/// floored at 0.15: after 0.5 s it is 0.35.
	/// </summary>
	void GetAValue(){
		float p=Mathf.Abs(input.turnD-input.turnA);
		if(p>90f){
			aValue=Mathf.Min(aValue,0.8f-p/300f);
		}else{
			aValue+=2.5f*Time.fixedDeltaTime;
		}
		if(GotEdge()&&input.turnV>0.1f){            //触边计时
			edgeTimer+=Time.fixedDeltaTime;
		}else{
			// Edge time decays five times faster than it builds and stops at 0.
			edgeTimer-=5*Time.fixedDeltaTime;
			edgeTimer=Mathf.Max(edgeTimer,0);
		}
		aValue=Mathf.Clamp(aValue,0.15f,0.65f);
		if(edgeTimer>0){
			aValue=Mathf.Clamp(aValue,0.15f,Mathf.Max(0.15f,0.65f-0.6f*edgeTimer));
		}
	}
	void GetEValue(){
		eValue=Mathf.Pow(Mathf.Clamp01(1-preTimer),2);
	}
	/// <summary>
	/// 1 standing, 0.4 fully crouched.
	/// </summary>
	void GetSValue(){
		sValue=0.6f*squat+0.4f;
	}
	/// <summary>
	/// Eases the body toward 60° off the head on the posture side, or 80° in the bow branch. The
	/// rate is scaled by min(2·preTimer, 1), reaching full once preTimer is 0.5.
	/// </summary>
	void PotureAdjust () {//预备动作
		if(isWearingBow&&attackState!=AttackState.Prepare){
			if(postureState==PostureState.Left){//如果身体朝左
				bodyDir=Mathf.LerpAngle(bodyDir,headDir-80,10*Time.fixedDeltaTime);
			}else{                               //身体朝右
				bodyDir=Mathf.LerpAngle(bodyDir,headDir+80,10*Time.fixedDeltaTime);
			}
		}else{
			float p=Mathf.Min(2*preTimer,1);
			if(postureState==PostureState.Left){//如果身体朝左
				bodyDir=Mathf.LerpAngle(bodyDir,headDir-60,1.5f*Time.fixedDeltaTime*p);
			}else{                               //身体朝右
				bodyDir=Mathf.LerpAngle(bodyDir,headDir+60,1.5f*Time.fixedDeltaTime*p);
			}
		}
	}
	/// <summary>
	/// Horizontal turn becomes head yaw, scaled by crouch, head strength (floor 0.2), aValue, SCON
	/// and the leg turn factor.
	/// </summary>
	void HeadMove () {//头部移动方式
		headDir+=sValue*Mathf.Max(0.2f,headStrength)*aValue*SCON*Time.fixedDeltaTime*GetDownBodyTurn(input.turn).x*input.turn.x*Mathf.Rad2Deg;
	}
	/// <summary>
	/// On edge contact the body turns instead, at 0.8 of the head gain, and an eighth of that with
	/// a bow; a held action uses live input, the wind-down uses the faded snapshot. A bow before 1
	/// s swings the body 80° off the head; after 1 s the head is pinned 80° off the body.
	/// </summary>
	void PotureMove () {//动作状态
		if(GotEdge()){
			if(isWearingBow){
				if(bowWearTimer>1){
					if(postureState==PostureState.Left){//如果身体朝左
						headDir=Mathf.LerpAngle(headDir,bodyDir+80f,10f*Time.fixedDeltaTime);
					}else{                               //身体朝右
						headDir=Mathf.LerpAngle(headDir,bodyDir-80f,10f*Time.fixedDeltaTime);
					}
				}
				if(preTimer==0f){
					bodyDir+=0.125f*sValue*0.8f*Mathf.Max(0.25f,bodyStrength)*aValue*SCON*Time.fixedDeltaTime*GetDownBodyTurn(input.turn).x*input.turn.x*Mathf.Rad2Deg;	
				}else{
					bodyDir+=0.125f*sValue*0.8f*eValue*Mathf.Max(0.25f,bodyStrength)*aValue*SCON*Time.fixedDeltaTime*GetDownBodyTurn(thenTurn).x*thenTurn.x*Mathf.Rad2Deg;
				}
			}
			else if(preTimer==0f){
				bodyDir+=sValue*0.8f*Mathf.Max(0.25f,bodyStrength)*aValue*SCON*Time.fixedDeltaTime*GetDownBodyTurn(input.turn).x*input.turn.x*Mathf.Rad2Deg;				
			}else{
				bodyDir+=sValue*0.8f*eValue*Mathf.Max(0.25f,bodyStrength)*aValue*SCON*Time.fixedDeltaTime*GetDownBodyTurn(thenTurn).x*thenTurn.x*Mathf.Rad2Deg;
			}
		}else{//未触边

			if(isWearingBow){
				if(bowWearTimer<1){
					if(postureState==PostureState.Left){//如果身体朝左
						bodyDir=Mathf.LerpAngle(bodyDir,headDir-80f,10f*Time.fixedDeltaTime);
					}else{                               //身体朝右
						bodyDir=Mathf.LerpAngle(bodyDir,headDir+80f,10f*Time.fixedDeltaTime);
					}
				}else{
					if(postureState==PostureState.Left){//如果身体朝左
						headDir=Mathf.LerpAngle(headDir,bodyDir+80f,10f*Time.fixedDeltaTime);
					}else{                               //身体朝右
						headDir=Mathf.LerpAngle(headDir,bodyDir-80f,10f*Time.fixedDeltaTime);
					}
				}
			}
		}
	}
	/// <summary>
	/// Passes crouch depth to every held weapon.
	/// </summary>
	void ApllyAreaTilt(){
		if(leftWeaponSet){
			leftWeaponSet.SetAreaTilt(squat);
		}
		if(rightWeaponSet){
			rightWeaponSet.SetAreaTilt(squat);
		}
	}
	/// <summary>
	/// With both hands armed, attack checks the left weapon, recover the right, otherwise either
	/// one.
	/// </summary>
	bool GotEdge () {//是否有边缘触发
		switch(wearState){
		case WearState.None:
			return false;
		case WearState.Left:
			return leftWeaponSet.GotEdge();
		case WearState.Right:
			return rightWeaponSet.GotEdge();
		case WearState.LeftAndRight:
			if(input.attack){
				return leftWeaponSet.GotEdge();
			}else if(input.recover){
				return rightWeaponSet.GotEdge();
			}else{
				return (leftWeaponSet.GotEdge()||rightWeaponSet.GotEdge());
			}
		case WearState.LeftBoth:
			return leftWeaponSet.GotEdge();
		case WearState.RightBoth:
			return rightWeaponSet.GotEdge();
		default:break;
		}
		return false;
	}
	/// <summary>
	/// Sends each held weapon a 2D motion: sValue × aValue × SCON × (arm factor ⊙ turn), plus turn
	/// speed and angle. The wind-down replays the snapshot faded by eValue. The wear state must
	/// match the held sets, since each case dereferences the set it names.
	/// </summary>
	void WeaponUse () {//武器使用
		switch(wearState){
		case WearState.None:
			break;
		case WearState.Left:                 //左手持武器
				if(preTimer==0f){                  //如果没预备
					leftWeaponSet.SetWeapon(sValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(input.turn),input.turn),attackState,input.turnV,input.turnA,squat);     
				} else {                          //如果预备
					leftWeaponSet.SetWeapon (sValue*eValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(thenTurn),thenTurn), attackState, thenTurnV, thenTurnA,squat);
				} 
	  		break;
	  	case WearState.Right:                //右手持武器
				if(preTimer==0f){                  //如果没预备			
					rightWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(input.turn),input.turn), attackState, input.turnV, input.turnA,squat);
				} else {                           //如果预备
					rightWeaponSet.SetWeapon (sValue*eValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(thenTurn),thenTurn), attackState, thenTurnV, thenTurnA,squat);
				}
			break;
		case WearState.LeftAndRight:         //双手各持武器
				if(preTimer==0f){                  //如果没预备				
					leftWeaponSet.SetWeapon(sValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(input.turn),input.turn),attackState,input.turnV,input.turnA,squat);
					rightWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(input.turn),input.turn), attackState, input.turnV, input.turnA,squat);
				} else {                           //如果预备
					leftWeaponSet.SetWeapon(sValue*eValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(thenTurn),thenTurn),attackState, thenTurnV,thenTurnA,squat);
					rightWeaponSet.SetWeapon(sValue*eValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(thenTurn),thenTurn), attackState, thenTurnV, thenTurnA,squat);
				}

				// Two swords closer than 0.24 are pushed apart about their midpoint to exactly
				// 0.24. For (0,0) and (0.12,0): p 0.12, midpoint (0.06,0), results (-0.06,0) and
				// (0.18,0).
				float p=Vector2.Distance(leftWeaponSet.GetPos(),rightWeaponSet.GetPos());
				float dm=0;
				if(leftWeaponSet.GetWeaponType()==WeaponType.Sword&&rightWeaponSet.GetWeaponType()==WeaponType.Sword){
					dm=0.24f;//近战武器之间间距保持在此水平才会交汇
					if(p<dm){
						Vector2 Scale1=0.5f*dm/p*(leftWeaponSet.GetPos()-rightWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
						Vector2 Scale2=0.5f*dm/p*(rightWeaponSet.GetPos()-leftWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
						leftWeaponSet.SetPos(Scale1);
						rightWeaponSet.SetPos(Scale2);
					}
				}else if(leftWeaponSet.GetWeaponType()==WeaponType.Shield||rightWeaponSet.GetWeaponType()==WeaponType.Shield){
					if(leftWeaponSet.GetWeaponType()==WeaponType.Shield&&rightWeaponSet.GetWeaponType()==WeaponType.Shield){//双手持盾
						dm=1.2f;//盾牌之间间距保持在此水平才会抬起并向右侧移动
						Vector2 Scale1=Vector2.zero;
						Vector2 Scale2=Vector2.zero;
						if(p<dm){
							if(attackState==AttackState.Both){
								Scale1=0.5f*dm/p*(leftWeaponSet.GetPos()-rightWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								Scale2=0.5f*dm/p*(rightWeaponSet.GetPos()-leftWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								leftWeaponSet.SetPos(Scale1);
								rightWeaponSet.SetPos(Scale2);
							}else if(attackState==AttackState.Left){
								Scale1=0.5f*dm/p*(leftWeaponSet.GetPos()-rightWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								leftWeaponSet.SetPos(Scale1);
							}else if(attackState==AttackState.Right){
								Scale2=0.5f*dm/p*(rightWeaponSet.GetPos()-leftWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								rightWeaponSet.SetPos(Scale2);
							}
						}
						Scale1=leftWeaponSet.GetPos();
						Scale2=rightWeaponSet.GetPos();

						if(leftWeaponSet.GetPos().x>rightWeaponSet.GetPos().x){
							Scale1.x=0.5f*(Scale1.x+Scale2.x);
							Scale2.x=Scale1.x;
							leftWeaponSet.SetPos(Scale1);
							rightWeaponSet.SetPos(Scale2);
						}
					}else{//单手持盾
						dm=0.6f;//盾牌之间间距保持在此水平才会抬起并向右侧移动
						if(p<dm){
							Vector2 Scale1=Vector2.zero;
							Vector2 Scale2=Vector2.zero;
							if(attackState==AttackState.Both){

								Scale1=0.5f*dm/p*(leftWeaponSet.GetPos()-rightWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								Scale2=0.5f*dm/p*(rightWeaponSet.GetPos()-leftWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								leftWeaponSet.SetPos(Scale1);
								rightWeaponSet.SetPos(Scale2);
							}else if(attackState==AttackState.Left){
								Scale1=0.5f*dm/p*(leftWeaponSet.GetPos()-rightWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								leftWeaponSet.SetPos(Scale1);
							}else if(attackState==AttackState.Right){
								Scale2=0.5f*dm/p*(rightWeaponSet.GetPos()-leftWeaponSet.GetPos())+0.5f*(leftWeaponSet.GetPos()+rightWeaponSet.GetPos());
								rightWeaponSet.SetPos(Scale2);
							}
						}
					}
				}
			break;
		case WearState.LeftBoth:         //左手操作双手武器
			// A two-handed bow in the left hand is driven by the right arm's factor and
			// GetArmStrength, and the reverse for the right hand.
			if(leftWeaponSet.GetWeaponType()==WeaponType.Bow){
				if(preTimer==0f){                  //如果没预备			
					leftWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(input.turn),input.turn),attackState,input.turnV,input.turnA,squat,GetArmStrength());
				} else {                           //如果预备
					leftWeaponSet.SetWeapon(sValue*eValue*aValue*SCON*Vector2.Scale(GetUpRightBodyTurn(thenTurn),thenTurn),attackState,thenTurnV,thenTurnA,squat,GetArmStrength());
				}
			}else{
				if(preTimer==0f){                  //如果没预备			
					leftWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpBodyTurn(input.turn),input.turn), attackState, input.turnV, input.turnA,squat);
				} else {                           //如果预备
					leftWeaponSet.SetWeapon (sValue*eValue*aValue*SCON*Vector2.Scale(GetUpBodyTurn(thenTurn),thenTurn), attackState, thenTurnV, thenTurnA,squat);
				}
			}
			break;
		case WearState.RightBoth:         //右手操作双手武器
			if(rightWeaponSet.GetWeaponType()==WeaponType.Bow){
				if(preTimer==0f){                  //如果没预备			
					rightWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(input.turn),input.turn),attackState,input.turnV,input.turnA,squat,GetArmStrength());
				} else {                           //如果预备
					rightWeaponSet.SetWeapon (sValue*eValue*aValue*SCON*Vector2.Scale(GetUpLeftBodyTurn(thenTurn),thenTurn),attackState,thenTurnV,thenTurnA,squat,GetArmStrength());
				}
			}else{
				if(preTimer==0f){                  //如果没预备			
					rightWeaponSet.SetWeapon (sValue*aValue*SCON*Vector2.Scale(GetUpBodyTurn(input.turn),input.turn), attackState, input.turnV, input.turnA,squat);
				} else {                           //如果预备
					rightWeaponSet.SetWeapon (sValue*eValue*aValue*SCON*Vector2.Scale(GetUpBodyTurn(thenTurn),thenTurn), attackState, thenTurnV, thenTurnA,squat);
				}
			}
			break;																												//武器的移动
		}
		// Every held weapon receives the body's yaw offset from the move direction.
		if(leftWeaponSet){
			leftWeaponSet.SetOffsetAngle(Angle.Minus(moveDir,bodyDir));
		}
		if(rightWeaponSet){
			rightWeaponSet.SetOffsetAngle(Angle.Minus(moveDir,bodyDir));
		}
	}
	/// <summary>
	/// x weighs the arms by turn direction: turn.x 1 gives 0.5·(1.5L + 0.5R), -1 gives 0.5·(0.5L +
	/// 1.5R), 0 gives the average; y is the average. Body strength scales it, floored at 0.25.
	/// </summary>
	Vector2 GetUpBodyTurn(Vector2 v2){//获得攻击肌力系数
		float px=Mathf.Pow(v2.x,2);
		float sign=Mathf.Sign(v2.x);
		v2.x=0.5f*(leftArmStrength*(1+sign*0.5f*px)+rightArmStrength*(1-sign*0.5f*px));
		v2.y=0.5f*(leftArmStrength+rightArmStrength);
		return Mathf.Max(0.25f,bodyStrength)*v2;
	}
	/// <summary>
	/// LeftBoth weights the right arm at 70%, otherwise the left arm is weighted at 70%.
	/// </summary>
	float GetArmStrength(){
		if(wearState==WearState.LeftBoth){
			return Mathf.Max(0.25f,bodyStrength)*(0.3f*leftArmStrength+0.7f*rightArmStrength);
		}
		return Mathf.Max(0.25f,bodyStrength)*(0.7f*leftArmStrength+0.3f*rightArmStrength);
	}
	/// <summary>
	/// Both components equal left arm strength times body strength, floored at 0.25.
	/// </summary>
	Vector2 GetUpLeftBodyTurn(Vector2 v2){//获得攻击肌力系数
		return Mathf.Max(0.25f,bodyStrength)*new Vector2(leftArmStrength,leftArmStrength);
	}
	Vector2 GetUpRightBodyTurn(Vector2 v2){//获得攻击肌力系数
		return Mathf.Max(0.25f,bodyStrength)*new Vector2(rightArmStrength,rightArmStrength);
	}
	/// <summary>
	/// Same blend as GetUpBodyTurn, using legs instead of arms.
	/// </summary>
	Vector2 GetDownBodyTurn (Vector2 v2) {//获得旋转肌力系数
		float px=Mathf.Pow(v2.x,2);
		float sign=Mathf.Sign(v2.x);
		v2.x=0.5f*(leftLegStrength*(1+sign*0.5f*px)+rightLegStrength*(1-sign*0.5f*px));
		v2.y=(leftLegStrength+rightLegStrength)/2;
		return Mathf.Max(0.25f,bodyStrength)*v2;
	}
	/// <summary>
	/// Only while armed: strength is spent, then the larger byArm sets the main hand, with ties
	/// going right.
	/// </summary>
	void HandSet () {//指定左右手
		if(wearState!=WearState.None){
			StrengthSpend();                                          //装备力量下降
			if(leftByArm>rightByArm){
				handState=HandState.Left;
			}else{
				handState=HandState.Right;
			}
		}
	}
	/// <summary>
	/// The stick is normalized, its length capped at 1 and squared, so 0.5 becomes 0.25, then
	/// rotated by the facing.
	/// </summary>
	void MoveSet (){//移动命令
		Vector3 moveDirection=new Vector3(input.move.x,0f,input.move.y);
		if(moveDirection!=Vector3.zero){
			float velocity=moveDirection.magnitude;
			moveDirection/=velocity;
			velocity=Mathf.Min(1f,velocity);
			velocity*=velocity;
			moveDirection*=velocity;
		}
		motor.inputMoveDirection=transform.rotation*moveDirection;
		motor.inputJump=input.jump;
	}
	/// <summary>
	/// Arm drain per second is proportional to turnV: full while attacking, half while defending, a
	/// quarter when turning hard.
	/// </summary>
	void StrengthSpend(){
		if(wearState!=WearState.None){
			if(input.attack){
				leftArmStrength-=input.turnV*Time.fixedDeltaTime;
				rightArmStrength-=input.turnV*Time.fixedDeltaTime;
			}else if(input.defend){
				leftArmStrength-=0.5f*input.turnV*Time.fixedDeltaTime;
				rightArmStrength-=0.5f*input.turnV*Time.fixedDeltaTime;
			}else if(Mathf.Abs(input.turn.x)>0.5f){
				leftArmStrength-=0.25f*input.turnV*Time.fixedDeltaTime;
				rightArmStrength-=0.25f*input.turnV*Time.fixedDeltaTime;
			}
		}
	}
	/// <summary>
	/// Head is capped by body and body by twice the head: body 0.3 and head 0.9 become 0.3 and 0.3.
	/// Limb health is capped by body strength.
	/// </summary>
	void ClampHealth(){
		headHealth=Mathf.Clamp01(headHealth);
		bodyHealth=Mathf.Clamp01(bodyHealth);
		headHealth=Mathf.Min(headHealth,bodyHealth);
		bodyHealth=Mathf.Min(2f*headHealth,bodyHealth);
		leftArmHealth=Mathf.Clamp(leftArmHealth,0,bodyStrength);
		rightArmHealth=Mathf.Clamp(rightArmHealth,0,bodyStrength);
		leftLegHealth=Mathf.Clamp(leftLegHealth,0,bodyStrength);
		rightLegHealth=Mathf.Clamp(rightLegHealth,0,bodyStrength);
	}
	void StrengthRecover () {//肌力一段时间恢复
		// Strength recovers every step when grounded, and on every fifth frame otherwise.
		if(motor.grounded||Time.frameCount%5==0){
			// Holding recover while armed makes the arms take an extra recovery step.
			if(wearState!=WearState.None&&input.recover){
				leftArmStrength=Recover(leftArmStrength,leftArmHealth,COR);
				rightArmStrength=Recover(rightArmStrength,rightArmHealth,COR);
			}
			// Head and body strength targets lie between 0.8 and 1 depending on health.
			headStrength=Recover(headStrength,0.2f*headHealth+0.8f,COR);
			bodyStrength=Recover(bodyStrength,0.2f*bodyHealth+0.8f,COR);
			leftArmStrength=Recover(leftArmStrength,leftByArm*leftArmHealth,COR);
			rightArmStrength=Recover(rightArmStrength,rightByArm*rightArmHealth,COR);
			leftLegStrength=Recover(leftLegStrength,leftLegHealth,COR/3);
			rightLegStrength=Recover(rightLegStrength,rightLegHealth,COR/3);
			
			leftArmStrength=Mathf.Clamp(leftArmStrength,0,leftByArm*leftArmHealth);
			rightArmStrength=Mathf.Clamp(rightArmStrength,0,rightByArm*rightArmHealth);
			leftLegStrength=Mathf.Clamp01(leftLegStrength);
			rightLegStrength=Mathf.Clamp01(rightLegStrength);
		}
		// Health regenerates at 1/15 per second between 15 and 30 s after the last hit.
		if(Time.time-lastHurtTimer>15f&&Time.time-lastHurtTimer<30){
			if(headHealth<1){
				headHealth+=Time.fixedDeltaTime/15f;
			}
			if(bodyHealth<1){
				bodyHealth+=Time.fixedDeltaTime/15f;
			}
		}
	}
	/// <summary>
	/// Above the target it snaps down at once; below it closes a c·dt share of the gap. COR 5 and
	/// dt 0.02 close 10% per step.
	/// </summary>
	public float Recover (float current,float target,float c) {//恢复
		if(current>target){
			return target;
		}
		return Mathf.Lerp(current,target,c*Time.fixedDeltaTime);
	}
	/// <summary>
	/// Zero after death.
	/// </summary>
	public float GetSpeed () {//获得速度
		if(isAlive){
			return moveSpeed*input.moveV;
		}
		return 0;
	}
	public float GetVelocity () {//获得速度
		if(isAlive){
			return motor.GetSpeed();
		}
		return 0;
	}
	public bool GetY () {//获得捡起评价
		return input.y;
	}
	public bool GetX () {//获得X
		if(inputXTimer>=0.25f){
			return true;
		}
		return false;
	}

	public bool IsPrepering () {//是否准备打击
		if(attackState==AttackState.Prepare||wearState==WearState.None){
			return true;
		}
		return false;
	}
	public void SetTargetTransform (Transform t) {//设置目标
		target=t;
	}
	public bool IsTargeted () {//是否有目标
		if(target){
			return true;
		}
		return false;
	}
	public Transform GetTarget () {//获得目标
		return target;
	}
	/// <summary>
	/// Stamps the hit time that gates regeneration.
	/// </summary>
	public void GetHurt (FleshPart part,float hurtValue) {//受伤
		lastHurtTimer=Time.time;
		switch(part){
		case FleshPart.Head:
			HurtFlesh(ref headHealth,hurtValue);
			break;
		case FleshPart.Body:
			HurtFlesh(ref bodyHealth,hurtValue);
			break;
		case FleshPart.LeftArm:
			HurtFlesh(ref leftArmHealth,hurtValue);
			break;
		case FleshPart.RightArm:
			HurtFlesh(ref rightArmHealth,hurtValue);
			break;
		case FleshPart.LeftLeg:
			HurtFlesh(ref leftLegHealth,hurtValue);
			break;
		case FleshPart.RightLeg:
			HurtFlesh(ref rightLegHealth,hurtValue);
			break;
		}
	}
	/// <summary>
	/// Flashes the camera and reduces health by hurtValue / healthProportion: proportion 2 and hit
	/// 0.5 remove 0.25. Health is floored at 0.
	/// </summary>
	void HurtFlesh(ref float fleshHealth,float hurtValue){
		if(camerSet){
			camerSet.RedFlash();
		}
		fleshHealth=fleshHealth-hurtValue/healthProportion;//血量受伤害比例
		if(fleshHealth<0){
			fleshHealth=0;
		}
	}
	/// <summary>
	/// Must agree with the held weapon sets, which GotEdge and WeaponUse dereference per state.
	/// </summary>
	public void SetWearState (WearState a) {//设置武器佩戴状态
		wearState=a;
	}
	/// <summary>
	/// ArmState values other than the two hands are ignored.
	/// </summary>
	public void WearWeapon (WeaponSet ws,ArmState arm) {//装备武器
		if(arm==ArmState.Lefthand){
			leftWeaponSet=ws;
		}else if(arm==ArmState.Righthand){
			rightWeaponSet=ws;
		}
	}
	public void TakeOffWeapon (ArmState arm) {//取下武器
		if(arm==ArmState.Lefthand){
			leftWeaponSet=null;
		}else if(arm==ArmState.Righthand){
			rightWeaponSet=null;
		}
	}
	public HandState GetHandState () {//获得主手
		return handState;
	}
	public int GetSchollValue () {//获得滚轮值
		return input.scholl;
	}
	public void SetFirstPersonController (bool t) {//是否第一人称视角
		isFirstPersonControl=t;
	}
	public bool GetFirstPersonController () {//是否第一人称视角
		return isFirstPersonControl;
	}
	/// <summary>
	/// Eases toward v at 5 per second using the frame delta, so each call advances by one frame.
	/// </summary>
	public void SetExtraFieldOfView (float v) {//设置额外视野
		extraFieldOfView=Mathf.Lerp(extraFieldOfView,v,5f*Time.deltaTime);
	}
	public float GetExtraFieldOfView () {//获得额外视野
		return extraFieldOfView;
	}
	public bool IsAlive () {//是否活着
		return isAlive;
	}
	/// <summary>
	/// Also forwards the camera to an AIInput on the same object.
	/// </summary>
	public void SetCameraSet (CameraSet c) {//设置摄像机组件
		camerSet=c;
		if(GetComponent<AIInput>()){
			GetComponent<AIInput>().SetCamera(c);
		}
	}
	/// <summary>
	/// Detaches colliders from this object before Destroy, so they survive as loose physics objects
	/// instead of being destroyed with it.
	/// </summary>
	void Die (){
		if(camerSet){
			camerSet.SetAlive(false);
		}
		equip.ThrowAllWeapon();
		FleshHurt[] fht=transform.GetComponentsInChildren<FleshHurt>();
		foreach(FleshHurt f in fht){
			f.FreeBlood();
		}
		cloth.GetComponent<BodyCloth>().Die();

		for(int i=0;i<attachedColliders.Length;i++){
			// The head cloth lives under the sibling substitute rather than under this object, so
			// only its Hat child is freed and reparented.
			if(attachedColliders[i].name=="HeadCloth"){
				Transform hat=attachedColliders[i].transform.FindChild("Hat");
				hat.GetComponent<MeshCollider>().isTrigger=false;
				hat.rigidbody.isKinematic=false;
				hat.parent=attachedColliders[i].transform.parent;
			}else{
				attachedColliders[i].transform.parent=transform.parent;
			}
			if(attachedColliders[i].name=="BodyHandle"){
				Transform coat=attachedColliders[i].transform.FindChild("ShoulderCoat");
				if(coat!=null){
					coat.GetComponent<MeshCollider>().isTrigger=false;
					coat.rigidbody.isKinematic=false;
					coat.parent=transform.parent;
				}
			}
			// All four colliders become solid, non-kinematic bodies.
			attachedColliders[i].isTrigger=false;
			attachedColliders[i].rigidbody.isKinematic=false;
		}
		headVoice.Fall();
		moveBob.SoundPlay("Fall");
		Destroy(transform.parent.GetComponent<RoleFeature>());
		Destroy(gameObject);
	}
	public void AttackVoice (float volum) {//攻击语音
		headVoice.VoicePlay("Attack",volum);
	}
	public void SetHealthProportion (float h) {//设置生命值敏感度系数
		healthProportion=h;
	}
	/// <summary>
	/// Ties go to the right hand.
	/// </summary>
	public void InitialByArm (float left,float right) {//设置初始惯用手
		leftByArm=left;
		rightByArm=right;
		if(leftByArm>rightByArm){
			handState=HandState.Left;
		}else{
			handState=HandState.Right;
		}
	}
	public bool GetBowView () {//获得弓视野
		return bowView;
	}
	/// <summary>
	/// The left hand is checked first; 0 without a bow.
	/// </summary>
	public float GetBowValue (){
			if(isWearingBow){
				if(leftWeaponSet){
					return leftWeaponSet.GetBowValue();
				}else if(rightWeaponSet){
					return rightWeaponSet.GetBowValue();
				}else{
					return 0;
				}
			}else{
				return 0;
			}
	}
	/// <summary>
	/// Only this character's own camera fades it: toward transparentValue at 2 per second in first
	/// person, back to 1 in third. Other cameras get 1.
	/// </summary>
	public float GetCamAlpha (Camera currentCam) {//获得摄像机透明度
		if(camerSet==null){
			return 1;
		}else{
			if(currentCam==camerSet.GetCam()){
				if(isFirstPersonControl){ //如果第一人称
					sefAlphaValue=Mathf.Clamp(sefAlphaValue-2*Time.deltaTime,transparentValue,1);
				}else{                    //如果第三人称
					sefAlphaValue=Mathf.Clamp(sefAlphaValue+2*Time.deltaTime,transparentValue,1);
				}
				return sefAlphaValue;
			}
			return 1;
		}
	}
}
