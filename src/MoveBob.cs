/*
 * Each physics step turns the character's position change into a velocity. The change in that
 * velocity drives a damped spring for landing jolts, and horizontal speed advances a bob cycle.
 * Both are then used to offset the head, body and hand transforms from their starting local
 * positions and to time step, landing, jump, breathing and wind sounds. Start must run first to
 * cache those child transforms, their original positions, the motor, the tone from the parent's
 * RoleFeature and the Head voice controller. All the other state carries over from one step to the
 * next.
 */
using UnityEngine;

public class MoveBob : MonoBehaviour {

	private Transform head; //镜头定位
	private Transform body; //身体定位
	private Transform handle; //手的定位

	private float bobFrequency = 1.5f; //身体震动的频率
	private CharacterMotor motor; //角色运动脚本

	Vector3 prevVelocity = Vector3.zero; //上一帧的速度

	Vector3 originalHeadPos; //头的初始位置
	Vector3 originalBodyPos; //身体的初始位置
	Vector3 originalHandlePos; //手的初始位置

	private float bobHeight = 0.3f; //身体震动的高度
	private float bobSwayAngle = 0.5f; //镜头摇晃的高度
	private float bobSideMovement = 0.05f; //镜头横移的幅度

	private float bobHeightSpeedMultiplier = 0.3f; //和速度相关的高度改变比例
	private float bobStrideSpeedLengthen = 0.3f; //和速度相关的步幅长度改变比例

	private float jumpLandMove = 3f; //人物落地时震动位移的幅度
	private float jumpLandTilt = 60f; //人物落地时震动摇晃角度的幅度
	bool prevGrounded = true; //上一帧是否触地
	
	float nextStepTime = 0.5f; //下一步的发生时间
	float bobCycle; //身体震动周期
	float bobFade = 0f; //身体震动和角色速度的相关性 淡入淡出
	
	private float springElastic = 1.1f; //动态弹性
	private float springDampen = 0.8f; //动态阻尼
	private float springVelocityThreshold = 0.05f; //动态速度临界点
	private float springPositionThreshold = 0.05f; //动态位置临界点
	float springPos; //弹簧位置
	float springVelocity; //弹簧速度
	float runningTimer = 0f; //运动时间计时器
	
	Vector3 prevPosition; //上一帧的角色位置
	
	int stepNum = 0; //步数
	
	private float tone = 1f; //声线
	private Head headVoice; //头部声音控制器
	
	void Start () {
		head = transform.FindChild("Head").FindChild("HeadFlesh");
		body = transform.FindChild("Body").FindChild("BodyFlesh");
		handle = transform.FindChild("Body").FindChild("HandleArea");
		originalHeadPos = head.localPosition;
		originalBodyPos = body.localPosition;
		originalHandlePos = handle.localPosition;
		motor = GetComponent<CharacterMotor>();
		prevPosition = transform.position;
		tone = transform.parent.GetComponent<RoleFeature>().GetTone();
        headVoice = transform.parent.GetComponentInChildren<Head>();
	}

    float windTimer = 0f;
    float windVelocity = 0f;
	void FixedUpdate() {
		Vector3 speed = (transform.position - prevPosition) / Time.fixedDeltaTime;
        // The per-step change in velocity acts as an impulse on the spring, so only a sudden
        // change such as a landing, where vertical velocity jumps toward zero, kicks it hard.
        Vector3 springAcceleration = speed - prevVelocity;
        prevPosition = transform.position;
		prevVelocity = speed;
		
		// 弹簧动力学
		springVelocity -= springAcceleration.y;
		// The spring is pulled back toward zero and scaled by 0.8 each step. Its position is
		// clamped to ±0.3 and snapped to rest once both position and velocity fall below 0.05. At
		// the -0.3 limit the landing offset is -0.9 and the tilt is 18 degrees.
		springVelocity -= springPos * springElastic;
		springVelocity *= springDampen;
		springPos += springVelocity * Time.fixedDeltaTime;
		springPos =  Mathf.Clamp( springPos, -.3f, .3f );
		if ( Mathf.Abs( springVelocity ) < springVelocityThreshold && Mathf.Abs( springPos ) < springPositionThreshold ) {
			springVelocity = 0f;
			springPos = 0f;
		}
		
		float speedOffset = new Vector3(speed.x, 0, speed.z).magnitude; //水平速度
		float bobLengthen = 1 + speedOffset * bobStrideSpeedLengthen; //步数长度调整
		
		//身体震动周期计算
		if (speedOffset == 0f || !motor.grounded){
			// When stopped or airborne, the cycle eases toward .25 or .75 of its current unit,
			// whichever half it is in. There bob is at its 0.25 peak and the sway term is zero, so
			// the pose settles level.
			if (bobCycle % 1f < 0.5){
				bobCycle = Mathf.Lerp(bobCycle, Mathf.Floor(bobCycle) + 0.25f, 5f * Time.fixedDeltaTime);
			}
			else{
				bobCycle = Mathf.Lerp(bobCycle, Mathf.Floor(bobCycle) + 0.75f, 5f * Time.fixedDeltaTime);
			}
		}
		else {
			// At speed 5 the advance is 5/2.5 × 0.02/1.5 ≈ 0.027 per 0.02 s step, about 0.75 s per
			// cycle. The lengthen term keeps the rate from growing linearly with speed.
			bobCycle += (speedOffset / bobLengthen) * ( Time.fixedDeltaTime / bobFrequency );
		}
		
		//身体震动计算
		float bob = Mathf.Sin(bobCycle * (Mathf.PI * 2));
		float bobSwaying = Mathf.Sin(bobCycle * (Mathf.PI * 2) + Mathf.PI / 2);
		// This maps the sine into a range of 0 to 0.25 with two peaks per cycle, one per step.
		bob = 1 - (bob * 0.5f + 1);
		bob *= bob;
		
		//身体震动淡入淡出计算
		if (new Vector3(speed.x, 0, speed.z).magnitude < 0.1f){
			// Below 0.1 m/s horizontal speed the bob amplitude fades out gradually rather than
			// stopping at once.
			bobFade = Mathf.Lerp( bobFade, 0f, Time.fixedDeltaTime );
		}
		else {
			bobFade = Mathf.Lerp( bobFade, 1f, Time.fixedDeltaTime );
		}
		
		//修正震动高度
		float speedHeight = 1 + speedOffset * bobHeightSpeedMultiplier;
		
		//准备运动学数据
		float sway = -bobSideMovement * bobSwaying;
		float jumpLandPos = springPos * jumpLandMove;
		float jumpLandRot = -springPos * jumpLandTilt;
		
		
		//计算震动变化
		float headUpMovement = jumpLandPos + bob * bobHeight * bobFade * speedHeight;
		float headTilt = bobSwayAngle * bobSwaying * bobFade;
		
		//运动震动实现
		head.localPosition = originalHeadPos + 0.5f * new Vector3(sway, 0f, 0f);
		head.position += 0.8f * new Vector3(0f , 0.8f * headUpMovement, 0f);
		head.localRotation = Quaternion.Euler( jumpLandRot, 0f, headTilt);
		
		body.localPosition = originalBodyPos + 0.8f * new Vector3(sway, 0f, 0f);
		body.position += 0.9f * new Vector3(0f , 0.9f * headUpMovement, 0f);
		
		handle.localPosition = originalHandlePos + 0.6f * new Vector3(sway, 0f, 0f);
		handle.position += 0.85f * new Vector3(0f , headUpMovement, 0f);
		
		//落地时
		if (motor.grounded){
			
			//着陆
			if (!prevGrounded){
				// Steps fall every half cycle, one per bob peak.
				nextStepTime = (bobCycle + 0.5f);
				SoundPlay("Land");
				headVoice.VoicePlay("BreathIn",1f);
			}
			
			//持续行走
			else {
				if (bobCycle > nextStepTime){
					nextStepTime = (bobCycle + 0.5f);
					stepNum ++;
					int breathRa = 8; //呼吸率
					// No breathing sounds play until three seconds of running. After that the
					// breath interval shortens: at a timer of 7, breathRa is 4, so steps 2, 6 and
					// 10 inhale and steps 4 and 8 exhale.
					if (runningTimer < 3f){
						breathRa = 8;
					}
					else{
						if (runningTimer < 6f){
							breathRa = 6;
						}
						else if (runningTimer < 12f){
							breathRa = 4;
						}
						else{
							breathRa = 2;
						}
						if (stepNum % breathRa == breathRa/2){
							headVoice.VoicePlay("BreathIn",Mathf.Max(0.25f,runningTimer/12f));
						}
						else if (stepNum % breathRa == 0){
							headVoice.VoicePlay("BreathOut",Mathf.Max(0.25f,runningTimer/12f));
						}
					}
					if (runningTimer < 5f){
						SoundPlay("Step");
					}
					else{
						SoundPlay("Run");
					}
				}
				// The running timer grows above 7.5 m/s up to 36 and decays five times faster at
				// lower nonzero speeds.
				if (speed.magnitude > 7.5f){
					runningTimer = Mathf.Min( runningTimer + Time.fixedDeltaTime,36f );
				}
				else if (speed.magnitude > 0f){
					runningTimer = Mathf.Max( runningTimer - Time.fixedDeltaTime * 5f,0f );
				}
			}
			
			//落地回合
			prevGrounded = true;
		}
		
		//跳起时
		else{
			//跳起
			if (prevGrounded){
				SoundPlay("Jump");
				headVoice.VoicePlay("BreathOut",1f);
			}
			prevGrounded = false;
		}
		
		windVelocity = Mathf.Lerp( windVelocity, speed.magnitude, Time.fixedDeltaTime);
		float windRound = 200f * Time.fixedTime / windVelocity;
		windTimer += Time.fixedTime;
		if (windTimer > windRound){
			// Wind volume is speed/40, capped at 0.75.
			AudioManager.SoundPlay("Cloth","Wind", transform,new Vector3(0f, 0f, 0f),Mathf.Min(windVelocity / 40f,0.75f),1f );
			windTimer = 0f;
		}
	}
	
	public void SoundPlay(string soundAct){
		// Sounds play one unit below the character, using the surface type and the character's
		// tone.
		AudioManager.SoundPlay(GetLandType(),soundAct, transform, new Vector3(0f, -1f, 0f),0.9f,tone);
	}
	
	string GetLandType(){
		return "Grass";
	}
}
