/*
 * Runs one arrow through its life. It fades in, rides a bow joint while drawn, flies with a spin
 * that follows its velocity, and then sticks in, glances off or slows on what it hits before
 * fading out and being destroyed. The usual call order is SetBow and SetStringValue while held,
 * then SetAlive to release it and Attacking to arm it. The first contact while armed disarms it,
 * whatever the result. Once attached, FixedUpdate copies the target's pose each physics step.
 */
using UnityEngine;

public class ArrowSet : MonoBehaviour {
	/// <summary>
	/// Cleared by DestryArrow; while false, Update fades the arrow out and then destroys it.
	/// </summary>
	private bool	isActive = true;
	private float	mass;
	private Transform centerPos;
	
	//提升柔顺度
	private Material	thisMaterial;
	//让箭头渐渐变亮
	private Transform	arrow;
	/// <summary>
	/// Runs from 0 to 1 and drives alpha. Fade-in takes 0.4 s at 2.5 per second, with alpha held at
	/// 0 for the first half and rising twice as fast after: at 0.75, alpha is 2*(0.75-0.5)=0.5.
	/// Fade-out from 1 takes 0.2 s.
	/// </summary>
	private float		activeTimer;
	
	private bool	hasInserted = false;	//Being inserted
	
	//当箭头还在弓上时
	private bool	isOnBow;
	
	/// <summary>
	/// Reset to 0 when put on the bow and only ever counted up, so it is never negative.
	/// </summary>
	private float	aliveTimer = 0f;	//Flying or not
	private float	minAliveTimer;
	
	private Transform bow;		//The belonging bow
	
	private ArmState armState;
	
	private float	stringValue;
	
	private CapsuleCollider capsuleCollider;
	private Transform		endTrans;	//父容器、父对象、插入的对象
	/// <summary>
	/// Hit point in the target's local space, reapplied each step by InsertedAplly.
	/// </summary>
	private Vector3			relativePos;
	private Vector3			relativeRot;
	private Vector3			lastRot;
	private Vector3			lastPos;
	/// <summary>
	/// Position one physics step before lastPos, passed to GetArrowHurt as the point the hit came
	/// from.
	/// </summary>
	private Vector3			lastPos0;
	/// <summary>
	/// Forward (local z) speed from the last free-flight step; all impact thresholds test this
	/// value.
	/// </summary>
	private float			lastSpeed;
	
	//判断射击状态
	private bool isAttacking = false;
	
	private float rotValue;
	
	//最大出射速度
	private float maxVelocity = 0f;
	private float lastMaxVelocity = 0f;
	
	/// <summary>
	/// Set by Renew so that a fresh arrow prefab is spawned when this one is destroyed.
	/// </summary>
	private bool ifRenew = false;
	
	//尸体
	private bool isDead = false;
	
	//目标角度
	private Vector3 targetEulerAngles;
	
	void Awake () {
		mass = rigidbody.mass;
		
		// Moving the centre of mass to the CenterPos child makes the rigidbody turn about that
		// point.
		centerPos = transform.FindChild("Pos").FindChild("CenterPos");
		rigidbody.centerOfMass = centerPos.localPosition;
		
		arrow = transform.FindChild("Arrow");
		thisMaterial = arrow.renderer.material;
		
		capsuleCollider = arrow.GetComponent<CapsuleCollider>();
		
		//翻飞方向,随机
		rotValue = Random.Range(-360f, 360f);
	}
	
	void Update () {
		if (isActive) {
			if (activeTimer < 1f) {
				activeTimer += 2.5f * Time.deltaTime;
				SetAlpha(2f * Mathf.Max(0f, activeTimer - 0.5f));
			} else if (activeTimer > 1f) {
			 	// Clamps the overshoot of the last fade-in step so alpha ends at exactly 1.
			 	activeTimer = 1f;
				SetAlpha(activeTimer);
			}
		} else {
			if (activeTimer > 0f) {
				activeTimer -= 5f * Time.deltaTime;
				SetAlpha(activeTimer);
			} else if (activeTimer <= 0f){
				//重出射箭
				if (ifRenew) {
					// Spawns a fresh Arrow prefab at this pose under the System object before this
					// one goes.
					GameObject arrow = Instantiate(Resources.Load("Weapon/Arrow"), transform.position, transform.rotation) as GameObject;
					arrow.name = "Arrow";
					arrow.transform.parent = GameObject.Find("System").transform;
				}
				Destroy(gameObject);
			}
		}
		
		//若在弓上
		if (!hasInserted && isOnBow) {
			//弓设置处理
			OnBowSet();
		}
		
		//删除脱离场景的箭
		if (transform.position.y < -1f) {
			// Anything that falls below y = -1 starts fading out.
			DestryArrow();
		}
	}
	
	void FixedUpdate () {
		if (hasInserted) {
			// The target object is gone, so this arrow fades out and is replaced (see Renew).
			if (!endTrans) {
				Renew();
			} else {
				InsertedAplly();
			}
		} else {
			//Judge the alive time
			minAliveTimer = -1f;
			//Judge whether it is on bow
			if (!isOnBow) {
				//Judge the alive state
				if (aliveTimer > minAliveTimer) {
					capsuleCollider.enabled = true;
				} else {
					aliveTimer += Time.fixedDeltaTime;
				}
				lastPos0 = lastPos;
				lastPos = transform.position;
				
				//翻飞角度
				FlyingRot();
				
				lastRot = transform.eulerAngles;
				// Read after FlyingRot has turned the arrow, so it measures speed along the new
				// heading.
				lastSpeed = GetSpeed();
			} else {
				//弓设置处理
				OnBowSet();
			}
		}
		
		// While armed, the peak speed is recorded; after disarming, any speed above 5 is cut to
		// that peak. With a peak of 40 and a speed of 50, the factor is 0.8, giving 40; with a
		// peak of 0, the arrow stops.
		if (!rigidbody.isKinematic) {
			//加速减速
			if (isAttacking) {
				maxVelocity = Mathf.Max(maxVelocity, rigidbody.velocity.magnitude);
			} else {
				if (rigidbody.velocity.magnitude > 5f) {
					rigidbody.velocity *= Mathf.Min(1f, lastMaxVelocity / rigidbody.velocity.magnitude);
				}
			}
			lastMaxVelocity = maxVelocity;
		}
	}
	
	//弓设置处理
	private void OnBowSet () {
		// The draw pulls the arrow back along z and lowers its pitch. At stringValue 0 the offset
		// is 0.24 and the pitch is 4°; at 1 they are -0.405 and 0.85°. A right hand mirrors the x
		// offset and rolls the arrow 180°.
		float overValue = 0.24f - 0.645f * stringValue;
		float vValue = stringValue;
		if (armState == ArmState.Righthand) {
			transform.position = bow.position + transform.TransformDirection(new Vector3(-0.04f, -0.015f, overValue));
		} else {
			transform.position = bow.position + transform.TransformDirection(new Vector3(0.04f, -0.015f, overValue));
		}
		transform.eulerAngles = bow.eulerAngles;
		if (armState == ArmState.Righthand) {
			transform.Rotate(new Vector3(0f, 0f, 180f));
		}
		transform.Rotate(new Vector3(4 + -3.15f * vValue, 0f, 0f));
	}
	
	//插入处理
	private void InsertedAplly () {
		// The arrow is not parented; it follows the target by re-deriving its world pose from the
		// stored local point and Euler offset.
		transform.position = endTrans.TransformPoint(relativePos);
		transform.eulerAngles = endTrans.eulerAngles + relativeRot;
	}
	
	//弓指定
	public void SetBow (Transform b, ArmState a) {
		bow = b.FindChild("BowJoint");
		armState = a;
	}
	
	//弓力指定
	public void SetStringValue (float b) {
		stringValue = b;
	}
	
	//设置透明度
	private void SetAlpha (float value) {
		thisMaterial.color = new Color(thisMaterial.color.r, thisMaterial.color.g, thisMaterial.color.b, value);
	}
	
	//外部箭头激活状态
	public bool IsActive () {
		return isActive;
	}
	
	//销毁对象
	public void DestryArrow () {
		// Only starts the fade; Update calls Destroy once activeTimer reaches 0.
		isActive = false;
	}
	
	void OnTriggerEnter (Collider other) {
		if (!hasInserted && isAttacking) {
			//Deactive it
			isAttacking = false;
			//Find whether it is flying
			if (aliveTimer > minAliveTimer && lastSpeed > 2f && other.gameObject.layer == LayerMask.NameToLayer("Flesh")) {	//Be sure the arrow has been inside the flesh for a while
				//找到箭头插入的位置
				relativePos = other.transform.InverseTransformPoint(lastPos);
				relativePos.x = Mathf.Clamp(relativePos.x, -0.45f, 0.45f);
				relativePos.y = Mathf.Clamp(relativePos.y, -0.45f, 0.45f);
				relativePos.z = Mathf.Clamp(relativePos.z, -0.45f, 0.45f);
				
				// Damage is a random factor times mass times lastSpeed: mass 0.1, speed 80 and
				// factor 3 give 24. On the head: below 60 there is a 15% chance to bounce back at
				// a tenth of its speed; above 75 it sticks; otherwise it passes on at half speed.
				if (other.name == "HeadFlesh") {
					//当头部受伤不深
					if (lastSpeed < 60f && Random.value > 0.85f) {
						//减速
						rigidbody.velocity *= -0.1f;
						//系数造成伤害
						other.GetComponent<FleshHurt>().GetArrowHurt(Random.Range(0.5f, 1.0f) * mass * lastSpeed, other.transform.TransformPoint(relativePos), lastPos0);
					}
					//当头部伤口较大
					else if (lastSpeed > 75f) {
						AttachTo(other.transform);
						// Shifts the Arrow mesh along local z between -0.45 and 0.25 to vary how
						// deep it looks.
						SetEntityPos(Random.Range(-0.45f, 0.25f));
						
						other.GetComponent<FleshHurt>().GetArrowHurt(Random.Range(3f, 4.5f) * mass * lastSpeed, other.transform.TransformPoint(relativePos), lastPos0);
					} else {
						//减速
						rigidbody.velocity *= 0.5f;
						//系数造成伤害
						other.GetComponent<FleshHurt>().GetArrowHurt(Random.Range(1.5f, 3f) * mass * lastSpeed, other.transform.TransformPoint(relativePos), lastPos0);
					}
				} else {
					//当频率为50%
					if (lastSpeed > 75f && Random.value > 0.5f) {
						//减速
						rigidbody.velocity *= 0.5f;
						//系数造成伤害
						other.GetComponent<FleshHurt>().GetArrowHurt(Random.Range(1.5f, 3f) * mass * lastSpeed, other.transform.TransformPoint(relativePos), lastPos0);
					} else {
						AttachTo(other.transform);
						SetEntityPos(Random.Range(-0.45f, 0.25f));
						
						other.GetComponent<FleshHurt>().GetArrowHurt(Random.Range(1f, 2f) * mass * lastSpeed, other.transform.TransformPoint(relativePos), lastPos0);
					}
				}
			}
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		if (isActive) {
			AudioManager.SoundPlay("Arrow", "Impact", transform, new Vector3(0f, 0f, 0f), 1f, 1f);
		}
		if (!hasInserted && isAttacking) {
			//Deactive it
			isAttacking = false;
			// Shields take the arrow with its x offset zeroed. Default-layer hits need more than
			// 15 to stick, and everything else cuts the speed to a quarter.
			if (aliveTimer > minAliveTimer && lastSpeed > 5f) {
				//Judge which category it hits
				if (collision.gameObject.layer == LayerMask.NameToLayer("Weapon") && collision.gameObject.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Shield) {
					//找到箭头插入的位置
					relativePos = collision.transform.InverseTransformPoint(lastPos);
					relativePos.x = 0f;
					//insertion
					AttachTo(collision.transform);
					//击穿特效处理
					SetEntityPos(Random.Range(-0.45f, -0.45f));
				} else if (collision.gameObject.layer == LayerMask.NameToLayer("Default") && lastSpeed > 15f) {
					//找到箭头插入的位置
					relativePos = collision.transform.InverseTransformPoint(lastPos);
					//insertion
					AttachTo(collision.transform);
				} else {
					//reduce speed
					rigidbody.velocity *= 0.25f;
				}
			} else {
				//reduce speed
				rigidbody.velocity *= 0.25f;
			}
		}
	}
	
	//插入对应体处理
	private void AttachTo (Transform parent) {
		hasInserted = true;
		endTrans = parent;
		// The rotation from the last flight step, relative to the target, so InsertedAplly can add
		// it back.
		relativeRot = lastRot - parent.eulerAngles;
		//最终完成碰撞体开启
		capsuleCollider.enabled = true;
		//关闭物理引擎
		rigidbody.isKinematic = true;
		InsertedAplly();
	}
	
	//翻飞角度
	private void FlyingRot () {
		//当速度在一定水平之上
		if (rigidbody.velocity.magnitude > 10f) {
			// vValue ramps from 0 at speed 10 to 1 at speed 20: at 15 it is 0.5, which halves both
			// the spin rate and the turning rate.
			float vValue = Mathf.Min(0.1f * rigidbody.velocity.magnitude - 1f, 1f);
			targetEulerAngles.y = Angle.GetV2(rigidbody.velocity.z, rigidbody.velocity.x);
			targetEulerAngles.x = Angle.GetV2(new Vector2(rigidbody.velocity.x, rigidbody.velocity.z).magnitude, -rigidbody.velocity.y);
			// Roll builds up by rotValue degrees per second, scaled by vValue, and is wrapped to
			// ±360.
			targetEulerAngles.z += vValue * rotValue * Time.fixedDeltaTime;
			targetEulerAngles.z %= 360f;
			transform.eulerAngles = new Vector3(Mathf.LerpAngle(transform.eulerAngles.x, targetEulerAngles.x, 5f * vValue * Time.fixedDeltaTime),
												Mathf.LerpAngle(transform.eulerAngles.y, targetEulerAngles.y, 5f * vValue * Time.fixedDeltaTime),
												Mathf.LerpAngle(transform.eulerAngles.z, targetEulerAngles.z, 5f * vValue * Time.fixedDeltaTime));
		}
	}
	
	//得到运动速度
	private float GetSpeed () {
		// Local z velocity; this is negative when the arrow moves tail first.
		return transform.InverseTransformDirection(rigidbody.velocity).z;
	}
	
	//设置实体位置
	private void SetEntityPos (float entityPos) {
		//箭头设置
		Transform arrow = transform.FindChild("Arrow");
		arrow.localPosition = new Vector3(0f, 0f, entityPos);
	}
	
	//被射出时的设置
	public void SetAlive (Vector3 v) {
		SetAlive(true);
		rigidbody.velocity = v;
	}
	
	/// <summary>
	/// iob true means released. Held: physics off, collider off and timer reset. Released: mesh
	/// offset cleared, bow forgotten and physics on, but the collider stays off until FixedUpdate
	/// enables it.
	/// </summary>
	public void SetAlive (bool iob) {
		//指明是否从弓上出射
		isOnBow = !iob;
		if (isOnBow) {
			aliveTimer = 0f;
			//关闭碰撞
			rigidbody.isKinematic = true;
			capsuleCollider.enabled = false;
		} else {
			//箭头位置设置
			SetEntityPos(0f);
			//弓力清空
			stringValue = 0f;
			//lost its bow
			bow = null;
			//开启碰撞
			rigidbody.isKinematic = false;
			capsuleCollider.enabled = false;
		}
	}
	
	public void Attacking () {
		// Arms the arrow so that its next trigger or collision is judged as a hit.
		isAttacking = true;
	}
	
	//更新
	private void Renew () {
		ifRenew = true;
		DestryArrow();
	}
	
	//尸体相关
	public void SetDead () {
		isDead = true;
	}
	
	public bool IsDead () {
		return isDead;
	}
}
