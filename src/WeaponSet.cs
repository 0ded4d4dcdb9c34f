/*
 * Drives a held sword, shield or bow as a rigidbody hinged to a character's hand handle. Each
 * physics step a caller passes SetWeapon a 2D input, an attack state and extra factors. Per-type
 * routines move a polar hand position (posDegree, posRadius, posStretch) and ease target angles
 * into rotArm, rotWrist and rotEdge. FixedUpdate then writes these into the handle transform, the
 * hinge spring target and the weapon model through ApplyPos and ApplyRot. GetWore must run before
 * SetWeapon, since it creates the HingeJoint and finds handle, subHandle, equipment and
 * roleController; TakeOff destroys the joint and clears them. The bow path also spawns, draws,
 * fires and returns arrows through ArrowSet and Equipment.
 */
using UnityEngine;

public class WeaponSet : MonoBehaviour {
	
	/// <summary>
	/// Decides whether a second hand is bound to the weapon and which of the two sword branches
	/// SetSword runs.
	/// </summary>
	public WeaponHand weaponHand = WeaponHand.TwoHand;	
	public WeaponType weaponType;
	/// <summary>
	/// State from the previous SetWeapon call. The sword and bow code compares the new state with
	/// it to detect transitions, for example a bow going from Both to Left fires the arrow.
	/// </summary>
	private AttackState attackState;
	/// <summary>
	/// Guard side chosen in the Both state. It is kept while posDegree stays outside the other
	/// side's zone.
	/// </summary>
	private PostureState defendState;
	private bool isWore;
	/// <summary>
	/// Number of ApplyPos steps after GetWore during which the weapon is snapped onto the handle
	/// instead of the handle being moved. GetWore sets it to 15.
	/// </summary>
	private int woreCounter;
	/// <summary>
	/// Hand position in polar form on a unit disc; ApplyPos clamps the radius to 0..1. posStretch
	/// scales the resulting 3D offset.
	/// </summary>
	private float posDegree, posRadius;
	private float posStretch;
	/// <summary>
	/// Goal angles computed per state and then eased into the rot* fields by SetArm, SetWrist and
	/// SetEdge.
	/// </summary>
	private float attackArm, attackWrist, attackEdge, attackTimer;
	/// <summary>
	/// Current angles that ApplyRot applies each fixed step. rotAngle is the handle's yaw; it
	/// drifts toward 0.8 * offsetAngle only during a long wave.
	/// </summary>
	private float rotArm, rotWrist, rotEdge, rotAngle;
	private float offsetAngle;
	private float extraRotArm, extraRotEdge;
	/// <summary>
	/// Base hinge spring. States scale it to 0.33x, 1x or 3x through SetSpringValue.
	/// </summary>
	private float initialSpring = 7.5f, initialDamper = 0.45f;
	/// <summary>
	/// r is the radius of the small circle centred at (0, 1 - r) = (0, 0.6) that the two-hand Right
	/// guard keeps the hand on. littleDegree and littleRadius are the hand's place on that circle.
	/// </summary>
	private float r = 0.4f, littleDegree, littleRadius;
	private Vector3 pos, addPos, rot;
	private Transform handleArea;
	private float areaTilt;	
	private Transform handle, subHandle, weapon, handPos, subHandPos;
	private SwordCollider sc;
	private ArmState armState;
	private float r2, dValue;
	/// <summary>
	/// Counts down while a sword attack state holds. While it is above -0.5 the blade follows its
	/// edge, so this phase lasts 0.5 s from 0. Only the two-hand Right case resets it to 0.
	/// </summary>
	private float recoverTimer;
	private bool isActive;
	private Material[] materials;
	/// <summary>
	/// Drives the fade in Update. Starting below 0 means a weapon that is never activated sets
	/// alpha to 0 and deactivates itself on its first Update.
	/// </summary>
	private float activeTimer = -0.1f;
	private bool isAttacking;
	/// <summary>
	/// Cached rigidbody mass. SetWeapon divides the input by it, so a heavier weapon moves more
	/// slowly for the same input.
	/// </summary>
	private float mass;
	private Transform centerPos;
	
	private Transform currentArrow;
	private RoleController roleController;
	private Equipment equipment;
	/// <summary>
	/// bowstringValue is the draw amount (0..1 times armValue). pullTimer is the time spent
	/// drawing, in seconds.
	/// </summary>
	private float bowstringValue, pullTimer;
	/// <summary>
	/// A count managed only by TakeArrow, AttachArrow and SetArrowNum. Start zeroes it for swords
	/// and shields.
	/// </summary>
	private int arrowNum;
	private BowBend bowBend;
	/// <summary>
	/// Flags reported by GotEdge for the bow and the one-hand sword.
	/// </summary>
	private bool bowGotEdge, oneHandSwordGotEdge;
	private float tStretch, lastSpeed;
	/// <summary>
	/// Minimum number of seconds between bow or shield swish sounds, enforced by CanPlaySound.
	/// </summary>
	private float soundGap = 0.5f, soundTimer;
	/// <summary>
	/// Vertical coordinate of the bow hand, recorded only while the bow is not swinging (any state
	/// other than Right).
	/// </summary>
	private float bowValue;
	
	/// <summary>
	/// For 0.15 s after GetWore or TakeOff, FixedUpdate zeroes the velocity of a non-kinematic
	/// body.
	/// </summary>
	private float protectTime;
	
	// Use this for initialization
	void Start () {
		// Moves the centre of mass to the CenterPos child so the hinge swings about that point.
		// The weapon model is looked up by type.
		mass = rigidbody.mass;
		
		centerPos = transform.FindChild("Pos").FindChild("CenterPos");
		rigidbody.centerOfMass = centerPos.localPosition;
		isWore = false;
		Transform pos = transform.FindChild("Pos");
		
		handPos = pos.FindChild("HandPos");			
		// A sword also needs the SwordCollider, whose GetEdgeRot the attack code reads. A bow
		// needs BowBend for the string.
		if(weaponType == WeaponType.Sword) {
			weapon = transform.FindChild("Sword");
			sc = transform.FindChild("ColliderBySpeed").GetComponent<SwordCollider>();
			arrowNum = 0;
		}
		else if(weaponType == WeaponType.Shield) {
			weapon = transform.FindChild("Shield");
			
			arrowNum = 0;
		}
		else {//bow
			bowBend = GetComponent<BowBend>();
			weapon = transform.FindChild("Bow");
		}
		//if 2 hand
		if(weaponHand == WeaponHand.TwoHand) {
			// Only two-hand weapons use SubHandPos. The bow's second hand is positioned from
			// BowJoint in ApplyPos instead.
			subHandPos = pos.FindChild("SubHandPos");
		}
		
		// Renderer.materials returns per-renderer material instances, so the alpha fade changes
		// only this weapon.
		materials = weapon.renderer.materials;
	}
	
	// Update is called once per frame
	void Update () {
		// Fade in: activeTimer rises at 2.5 per second and alpha = 2 * max(0, t - 0.5). The weapon
		// stays invisible for the first half; for example, t = 0.75 gives alpha 0.5. From 0 it
		// reaches 1 in about 0.4 s.
		if(isActive) {
			if(activeTimer < 1) {
				activeTimer += 2.5f * Time.deltaTime;
				SetAlpha(2 * Mathf.Max(0, activeTimer - .5f));
			}
			else if(activeTimer > 1) {
				activeTimer = 1;
				SetAlpha(activeTimer);
			}
		}
		else if(activeTimer > 0) {
			activeTimer -= 5f * Time.deltaTime;
			SetAlpha(activeTimer);
		}
		else if(activeTimer < 0) {
			activeTimer = 0;
			SetAlpha(activeTimer);
			gameObject.SetActive(false);
		}
	}
	
	void FixedUpdate() {
		// Holds the weapon still for a short time after wearing or taking off.
		if(!rigidbody.isKinematic && protectTime >= 0) {
			protectTime -= Time.fixedDeltaTime;
			rigidbody.velocity = Vector3.zero;
		}
		
		soundTimer += Time.fixedDeltaTime;
		
		// Swish sounds play when speed rises by more than a threshold in one step. The sword has
		// no CanPlaySound rate limit. The fifth argument is speed/12 for a sword, speed/5 for a
		// bow and speed/0.2 for a shield.
		if(weaponType == WeaponType.Sword) {
			if(rigidbody.velocity.magnitude - lastSpeed > 2) {
				if(weaponHand == WeaponHand.TwoHand) {
					AudioManager.SoundPlay("Sword", "Wind", transform, new Vector3(0, 0, 0), rigidbody.velocity.magnitude / 12, .8f);					
				}
				else {
					AudioManager.SoundPlay("Sword", "Wind", transform, new Vector3(0, 0, 0), rigidbody.velocity.magnitude / 12, 1.25f);						
				}
			}
		}
		else if(weaponType == WeaponType.Bow) {
			if(rigidbody.velocity.magnitude - lastSpeed > 1 && CanPlaySound()) {
				AudioManager.SoundPlay("Bow", "Wind", transform, new Vector3(0, 0, 0), rigidbody.velocity.magnitude / 5, .8f);	
			}
		}
		else {//Shield
			if(rigidbody.velocity.magnitude - lastSpeed > 0.05f && CanPlaySound()) {
				AudioManager.SoundPlay("Shield", "Wind", transform, new Vector3(0, 0, 0), rigidbody.velocity.magnitude / 0.2f, .6f);
			}
		}
		// Stored after the checks so the next step measures the change in speed.
		lastSpeed = rigidbody.velocity.magnitude;
		
		// ApplyPos runs before ApplyRot. Both rely on handle and hingeJoint being set by GetWore.
		if(isWore) {			
			ApplyPos();		//Apply position			
			ApplyRot();		//Apply rotation		
		}
	}
	
	/// <summary>
	/// Keeps each material's RGB and replaces only alpha.
	/// </summary>
	void SetAlpha(float value) {
		for(int i = 0;i < materials.Length;i++) {
			materials[i].color = new Color(materials[i].color.r, materials[i].color.g, materials[i].color.b, value);
		}
	}
	
	/// <summary>
	/// Turning off does not hide the object at once. Update fades it out and then deactivates it.
	/// </summary>
	public void SetActive(bool a) {
		if(a) {
			gameObject.SetActive(true);
			isActive = true;
			rigidbody.isKinematic = false;
		}
		else {
			isActive = false;
			rigidbody.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Ignored if already worn. It expects the parent to have Role/Body/HandleArea, plus Equipment
	/// and RoleController on Role.
	/// </summary>
	public void GetWore(ArmState a) {
		if(!isWore) {
			woreCounter = 15;
			isWore = true;
			armState = a;
			handleArea = transform.parent.FindChild("Role").FindChild("Body").FindChild("HandleArea");
			if(armState == ArmState.Lefthand) {
				handle = handleArea.FindChild("LeftHandle");
			}
			else {//righthand
				handle = handleArea.FindChild("RightHandle");
			}
			
			// The off hand is bound for two-hand weapons and for bows, even one-hand ones.
			if(weaponHand == WeaponHand.TwoHand || weaponType == WeaponType.Bow) {
				if(armState == ArmState.Lefthand) {
					subHandle = handleArea.FindChild("RightHandle");
				}
				else {//righthand
					subHandle = handleArea.FindChild("LeftHandle");
				}
			}
			
			// Snaps to the handle before the joint is added, so the anchors line up without a
			// jump.
			transform.position = handle.position;
			transform.rotation = handle.rotation;
			
			// Hinge about local up, anchored at HandPos and connected at the handle's origin.
			// ApplyRot sets the spring target every step.
			gameObject.AddComponent<HingeJoint>();
			hingeJoint.connectedBody = handle.rigidbody;
			hingeJoint.anchor = handPos.localPosition;
			hingeJoint.axis = Vector3.up;
			hingeJoint.autoConfigureConnectedAnchor = false;
			hingeJoint.connectedAnchor = Vector3.zero;
			hingeJoint.useSpring = true;
			JointSpring spring = hingeJoint.spring;
			spring.spring = initialSpring;
			spring.damper = initialDamper;
			hingeJoint.spring = spring;
			
			GetComponent<WeaponHurt>().GetWore();
			
			// Starting pose is lower left (210) for the left arm or lower right (330) for the
			// right arm, at full radius.
			if(armState == ArmState.Lefthand) {
				posDegree = 210;
				rotArm = 210;
			}
			else {
				posDegree = 330;
				rotArm = 330;
			}
			posRadius = 1;
			
			posStretch = 1;
			
			rotWrist = 0;
			
			rotEdge = 0;
			
			equipment = transform.parent.FindChild("Role").GetComponent<Equipment>();
			roleController = transform.parent.FindChild("Role").GetComponent<RoleController>();
			
			protectTime = 0.15f;
		}
	}
	
	public void TakeOff() {
		if(isWore) {	
			// Relaxes the string and returns a nocked arrow to Equipment before equipment is
			// cleared below.
			if(weaponType == WeaponType.Bow) {
				bowBend.SetStringValue(0);
				if(currentArrow) {
					BackArrow();
				}
			}
			
			isWore = false;
			Destroy(hingeJoint);
			handle = null;
			equipment = null;
			roleController = null;
			
			protectTime = 0.15f;
		}
	}
	
	void ApplyPos() {
		
		Angle.Normalize(ref posDegree);
		posRadius = Mathf.Clamp01(posRadius);
		posStretch = Mathf.Clamp01(posStretch);
		
		// Maps the disc onto a hemisphere: radius 1 lies on the rim (z = 0) and radius 0 points
		// straight forward (z = 1). Taking Angle.Cos and Sin in degrees, radius 0.5 at 330 gives
		// ex = 0.707, x = 0.612, y = -0.354, z = 0.707.
		float ex = Angle.Cos(90 * (1 - posRadius));
		pos.x = ex * Angle.Cos(posDegree);
		pos.y = ex * Angle.Sin(posDegree);
		pos.z = Angle.Sin(90 * (1 - posRadius));				
		
		// After the snap-in steps, the handle is moved to the computed offset.
		if(woreCounter == 0) {
			if(weaponType == WeaponType.Bow) {
				// The bow handle is raised by addPos. The drawing hand sits behind BowJoint, from
				// -0.2 back to -0.82 at full draw.
				handle.localPosition = addPos + pos * 1 * posStretch;
				subHandle.position = transform.FindChild("BowJoint").TransformPoint(new Vector3(0, 0, -0.2f - 0.62f * bowstringValue));
			}
			else {
				handle.localPosition = pos * 1 * posStretch;
				if(weaponHand == WeaponHand.TwoHand) {
					subHandle.position = subHandPos.position;
				}
			}
		}
		else {			
			// During the first steps the weapon follows the handle instead.
			woreCounter--;
			transform.position = handle.position;	
		}
		
		//areatilt
		areaTilt = Mathf.Clamp(areaTilt, -60.0f, 0.0f);
		// Pitches the whole handle area, limited to 0..-60.
		handleArea.localEulerAngles = new Vector3(areaTilt, 0, 0);	
	}
	
	void ApplyRot() {
		// Re-enabled every step before the spring target is written.
		hingeJoint.useSpring = true;
		
		Angle.Normalize(ref rotArm);
		Angle.Normalize(ref rotWrist);
		Angle.Normalize(ref rotEdge);
		
		// rot.x is never assigned, so the handle has only yaw (rotAngle) and roll (rotArm).
		rot.y = rotAngle;
		rot.z = rotArm;
		handle.localEulerAngles = rot;
		
		JointSpring spring = hingeJoint.spring;
		// The wrist angle is inverted into the hinge target; for example, rotWrist 90 gives 270.
		float target = 360 - rotWrist;
		spring.targetPosition = target;
		hingeJoint.spring = spring;		
		
		//x attack edge
		Vector3 r = new Vector3(rotEdge, 0, 0);
		// Edge roll is applied to the model and, for a bow, to BowJoint, so the string point in
		// ApplyPos follows it.
		weapon.localEulerAngles = r;
		if(weaponType == WeaponType.Bow) {
			transform.FindChild("BowJoint").localEulerAngles = r;
		}
	}
	
	public void SetAreaTilt(float squat) {
		// Called from outside. Because the goal is min(target, areaTilt), this only tilts further
		// down and never back up. For example, squat 0.5 at y = -0.5 gives squatAngle = 0.5 * 60 *
		// -0.5 = -15.
		float position = posRadius * Angle.Sin(posDegree);
		float squatAngle = Mathf.Clamp01(-position) * 60 * (squat - 1);
		if(position < -0.75f) {
			areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Min(Mathf.Max(-60, squatAngle + (position + 0.75f) * 60), areaTilt), 20 * Time.fixedDeltaTime);
		}
		else {
			areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Min(squatAngle, areaTilt), 20 * Time.fixedDeltaTime);
		}
	}
	
	public void SetWeapon(Vector2 value, AttackState state, float tv, float td, float squat) {		
		// Input is scaled by mass; for example, mass 2 turns (10, 0) into (5, 0). This overload
		// ignores bows, which need armValue.
		value /= mass;
		if(weaponType == WeaponType.Sword) {
			SetSword(value, state, tv, td, squat);
		}
		else if(weaponType == WeaponType.Shield) {
			SetShield(value, state, tv, td, squat);
		}
	}
	
	public void SetWeapon(Vector2 value, AttackState state, float tv, float td, float squat, float armValue) {
		value /= mass;
		if(weaponType == WeaponType.Bow) {
			SetBow(value, state, tv, td, squat, armValue);
		}
	}
	
	void SetSword(Vector2 value, AttackState state, float tv, float td, float squat) {
		// On the right arm a two-hand sword swaps Left and Right, so the cases below are written
		// once for the left arm.
		if(weaponHand == WeaponHand.TwoHand) {					
			if(armState == ArmState.Righthand) {
				//Change the state of attack
				if(state == AttackState.Left) {					
					state = AttackState.Right;
				}
				else if(state == AttackState.Right) {					
					state = AttackState.Left;
				}
			}
			
			if(state == AttackState.Prepare) {
				// Prepare eases the spring toward a third of its base so the blade hangs loosely,
				// and leaves the position unchanged.
				SetSpringValue(0.33f * initialSpring);
				isAttacking = false;
			}		
			else {
				SetSpringValue(initialSpring);
				// Converts the polar position to Cartesian, adds input times the step, and
				// converts back.
				Vector2 posRound;
				posRound.x = posRadius * Angle.Cos(posDegree);
				posRound.y = posRadius * Angle.Sin(posDegree);
				posRound = posRound + Time.fixedDeltaTime * value;
				posDegree = Angle.GetV2(posRound);
				posRadius = posRound.magnitude;
				
				// Nonzero only when the hand is below centre and squat differs from 1. For
				// example, y = -0.5 with squat 0 gives -30.
				float squatAngle = Mathf.Clamp01(-posRound.y) * 60 * (squat - 1);
				switch(state) {
				case AttackState.Left:
					isAttacking = true;
					// Below -0.75 the area tilts a further 120 per unit, capped at -60. For
					// example, y = -1 with squat 1 gives -30.
					if(posRound.y < -0.75f) {
						areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Max(-60, squatAngle + (posRound.y + 0.75f) * 120), 20 * Time.fixedDeltaTime);
					}
					else {
						areaTilt = Mathf.LerpAngle(areaTilt, squatAngle, 20 * Time.fixedDeltaTime);
					}
					
					//Picking up sword
					if(recoverTimer > -0.5f) {
						recoverTimer -= Time.fixedDeltaTime;						
						attackArm = posDegree;
						attackWrist = 0;
						attackEdge = sc.GetEdgeRot();
						
						SetEdge(attackEdge, 10 + 10 * tv);
						SetArm(attackArm, 10 + 10 * tv);
						SetWrist(attackWrist, 180, 10 + 10 * tv);
					}
					//Waving
					else if(tv < 0.05f) {
						attackTimer += Time.fixedDeltaTime;
						if(attackTimer > 2) {
							attackArm = posDegree;
							rotAngle = Mathf.Lerp(rotAngle, 0.8f * offsetAngle, 1 * Time.fixedDeltaTime);
							
							dValue = Mathf.Pow(Mathf.Clamp(attackTimer - 3, 0, 3) / 3, 2);
							attackWrist = dValue * 90 + (1 - dValue) * 90 * (1 - posRadius);
							
							attackEdge = 90;
							posStretch = Mathf.Lerp(posStretch, 1 - 0.15f * dValue, Time.fixedDeltaTime);
							
							//lock the arm when fighting
							if(attackTimer > 4) {
								SetEdge(attackEdge, 10 + 10 * tv);
							}
							else {
								SetEdge(attackEdge, 1);
							}
							
							SetArm(attackArm, 10 + 10 * tv);
							SetWrist(attackWrist, 180, 10 + 10 * tv);
						}
					}
					//Attack Tartet
					else {	
						// Aiming at td. For example, td 200 with posDegree 330 gives (20 + 150) /
						// 2 = 85. The arm takes td only near the rim.
						if(tv > 0.25f) {
							if(recoverTimer <= 0) {
								td = (td % 180 + posDegree % 180) / 2;
							}
							if(posRadius > 0.8f) {
								attackArm = td;
							}
							
							// jy is the component across the td direction and jz is the along
							// component divided by sqrt(1 - jy^2). The wrist is 90 * (1 - jz), so
							// with td equal to posDegree and radius 0.8, jz is 0.8 and the wrist
							// is 18. A near-zero denominator gives jz = 0.
							float jy = Angle.Sin(Angle.Minus(td, posDegree)) * posRadius;
							float jz = 0;
							if(Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f) < 0.01f) {
								jz = 0;
							}
							else {
								jz = Angle.Cos(Angle.Minus(td, posDegree)) * posRadius / Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f);
							}
							
							attackWrist = 90 * (1 - jz);
						}
						
							
						attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
						rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
						
						attackEdge = sc.GetEdgeRot() + 180;							
						
						// Stronger input stretches the arm: |value| 8 gives 0.8, and the value
						// reaches 1.0 at 16 or more.
						tStretch = 0.6f + Mathf.Min(0.4f, 0.025f * value.magnitude);
						posStretch = Mathf.Lerp(posStretch, tStretch, Time.fixedDeltaTime);						
						
						SetEdge(attackEdge, 5);
						SetArm(attackArm, 10 + 10 * tv);
						SetWrist(attackWrist, 90, 10 + 10 * tv);
					}
				break;
				
				case AttackState.Right:
					isAttacking = false;
					// Overhead guard. Tilt is driven to at most -45, and the hand is drawn to the
					// small circle centred at (0, 0.6) with radius 0.4.
					areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Min(-45, squatAngle), 20 * Time.fixedDeltaTime);
					
					recoverTimer = 0;
					attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
					rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
					
					if(areaTilt > 1 + Mathf.Min(-45, squatAngle)) {
						// Until the tilt is within 1 degree of its goal, the hand is pulled toward
						// the lower arc, setY = 0.6 - sqrt(0.16 - x^2); for example, x = 0 gives
						// 0.2. Outside |x| = 0.4 it is pulled toward (±0.4, 0.6).
						if(Mathf.Abs(posRound.x) > r) {
							posRound.x = Mathf.Lerp(posRound.x, Mathf.Sign(posRound.x) * r, 20 * Time.fixedDeltaTime);
							posRound.y = Mathf.Lerp(posRound.y, 1 - r, 20 * Time.fixedDeltaTime);
						}
						else {
							float setY = 1 - r - Mathf.Pow(Mathf.Pow(r, 2) - Mathf.Pow(posRound.x, 2), 0.5f);
							posRound.y = Mathf.Lerp(posRound.y, setY, 20 * Time.fixedDeltaTime);
						}
					}
					else {
						// Once tilted, the angle on the small circle is pulled toward 90 when
						// between 30 and 150. The circle's radius is kept within 0.25..0.35.
						littleDegree = Angle.GetV2(posRound - new Vector2(0, 1 - r));
						if(littleDegree > 30 && littleDegree < 150) {
							// l goes from 0 at 90 to 1 at 30 or 150. The square root makes the
							// pull strong even close to 90.
							float l = Mathf.Abs(90 - littleDegree) / 60;
							littleDegree = Mathf.Lerp(littleDegree, 90, 10 * Mathf.Pow(l, 0.5f) * Time.fixedDeltaTime);
						}
						littleRadius = Vector2.Distance(new Vector2(0, 1 - r), posRound);
						if(littleRadius > 0.35f) {
							littleRadius = Mathf.Lerp(littleRadius, 0.35f, 20 * Time.fixedDeltaTime);
						}
						else if(littleRadius < 0.25f) {
							littleRadius = Mathf.Lerp(littleRadius, 0.25f, 20 * Time.fixedDeltaTime);
						}
						
						posRound.x = littleRadius * Angle.Cos(littleDegree);
						posRound.y = littleRadius * Angle.Sin(littleDegree) + 1 - r;
					}
					posDegree = Angle.GetV2(posRound);					
					posRadius = posRound.magnitude;
					
					SetArm(90, 10 + 10 * tv);
					SetWrist(225, 0, 10 + 10 * tv);
					SetEdge(360 - littleDegree, 10 + 10 * tv);
					
					// Stretch stays within 0.85..0.95.
					tStretch = 0.85f + Mathf.Min(0.1f, 0.005f * value.magnitude);
					posStretch = Mathf.Lerp(posStretch, tStretch, 5 * Time.fixedDeltaTime);
				break;
				
				case AttackState.Both:		
					isAttacking = false;
					if(posRound.y < -0.75f) {
						areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Max(-60, squatAngle + (posRound.y + 0.75f) * 60), 20 * Time.fixedDeltaTime);
					}
					else {
						areaTilt = Mathf.LerpAngle(areaTilt, squatAngle, 20 * Time.fixedDeltaTime);
					}
					
					attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
					rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
					
					//Choose Left or Right
					//keep old state
					if(attackState == AttackState.Both) {
						if(Angle.Between(posDegree, 120, 240)) {//left
							defendState = PostureState.Left;
						}
						else if(Angle.Between(posDegree, 300, 60)) {//right
							defendState = PostureState.Right;
						}
					}
					//change state
					else {
						//left
						if(posDegree >= 90 && posDegree < 270) {
							defendState	= PostureState.Left;
						}
						//right
						else {	
							defendState	= PostureState.Right;						
						}
					}	
					
					// Blends a position-based angle with 90 by r^2. For example, the left side at
					// 180 gives 60 with radius 1 and 90 with radius 0.
					r2 = Mathf.Pow(posRadius, 2);
					if(defendState == PostureState.Left) {
						dValue = r2 * ((posDegree - 120) % 360) + (1 - r2) * 90;
					}
					else {
						dValue = r2 * ((posDegree + 120) % 360) + (1 - r2) * 90;
					}
					// The arm moves faster (30 + 30 * tv) when the hand is in the lower half.
					if(posDegree > 0 && posDegree < 180) {
						SetArm(dValue, 90, 10 + 10 * tv);
						SetWrist(0, 10 + 10 * tv);
					}
					else {
						SetArm(dValue, 90, 30 + 30 * tv);
						SetWrist(0, 30 + 30 * tv);
					}
						
					SetEdge(270, 10 + 10 * tv);
					
					// Radius drifts slowly toward 0.8.
					posRadius = Mathf.Lerp(posRadius, 0.8f, 0.5f * Time.fixedDeltaTime);
					tStretch = 0.6f + Mathf.Min(0.25f, 0.025f * value.magnitude);
					posStretch = Mathf.Lerp(posStretch, tStretch, 5 * Time.fixedDeltaTime);
				break;
				
				default:
					isAttacking = false;
				break;
				}
			}
			
			// Saved after mirroring, so for the right arm it holds the mirrored state.
			attackState = state;
		}
		else {
			// A one-hand sword ignores Prepare and the other arm's state: the spring loosens and
			// the state is recorded.
			if(state == AttackState.Prepare || (armState == ArmState.Lefthand && state == AttackState.Right) || (armState == ArmState.Righthand && state == AttackState.Left)) {
				isAttacking = false;
				SetSpringValue(0.33f * initialSpring);
				attackState = state;
			}
			else {
				SetSpringValue(initialSpring);
				Vector2 posRound;
				posRound.x = posRadius * Angle.Cos(posDegree);
				posRound.y = posRadius * Angle.Sin(posDegree);
				posRound = posRound + Time.fixedDeltaTime * value;
				// Keeps the hand from crossing far past the midline (x at most 0.75 for the left
				// hand, at least -0.75 for the right). The edge flag is set beyond ±0.725, with
				// the limit on the hand's own side widened by 0.25.
				if(armState == ArmState.Lefthand) {
					posRound.x = Mathf.Min(posRound.x, 0.75f);
					oneHandSwordGotEdge = (posRound.x < (-0.725f - 0.25f) || posRound.x > 0.725f);
				}
				else {
					posRound.x = Mathf.Max(posRound.x, -0.75f);
					oneHandSwordGotEdge = (posRound.x < (-0.725f) || posRound.x > 0.725f + 0.25f);
				}
				posDegree = Angle.GetV2(posRound);
				posRadius = posRound.magnitude;
				
				
				float squatAngle = Mathf.Clamp01(-posRound.y) * 60 * (squat - 1);
				if((armState == ArmState.Lefthand && state == AttackState.Left) || (armState == ArmState.Righthand && state == AttackState.Right)) {
					
					isAttacking = true;
					if(posRound.y < -0.75f) {
						areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Max(-60, squatAngle + (posRound.y + 0.75f) * 120), 20 * Time.fixedDeltaTime);
					}
					else {
						areaTilt = Mathf.LerpAngle(areaTilt, squatAngle, 20 * Time.fixedDeltaTime);
					}
					
					//Picking up sword
					if(recoverTimer > -0.5f) {
						recoverTimer -= Time.fixedDeltaTime;						
						attackArm = posDegree;
						attackWrist = 0;
						attackEdge = sc.GetEdgeRot();
						
						SetEdge(attackEdge, 10 + 10 * tv);
						SetArm(attackArm, 10 + 10 * tv);
						SetWrist(attackWrist, 180, 10 + 10 * tv);
					}
					//Waving
					else if(tv < 0.05f) {
						attackTimer += Time.fixedDeltaTime;
						if(attackTimer > 2) {
							attackArm = posDegree;
							rotAngle = Mathf.Lerp(rotAngle, 0.8f * offsetAngle, 1 * Time.fixedDeltaTime);
							
							dValue = Mathf.Pow(Mathf.Clamp(attackTimer - 3, 0, 3) / 3, 2);	
							
							attackWrist = dValue * 90 + (1 - dValue) * 90 * (1 - posRadius);
							
							attackEdge = 90;
							posStretch = Mathf.Lerp(posStretch, 1 - 0.15f * dValue, Time.fixedDeltaTime);
							
							if(attackTimer > 4) {
								SetEdge(attackEdge, 10 + 10 * tv);
							}
							else {
								SetEdge(attackEdge, 1);
							}
							
							SetArm(attackArm, 10 + 10 * tv);
							SetWrist(attackWrist, 180, 10 + 10 * tv);
						}
					}
					//Attack Tartet
					else {	
						// The aiming threshold is 0.125 here, half the two-hand value.
						if(tv > 0.125f) {
							if(recoverTimer <= 0) {
								td = (td % 180 + posDegree % 180) / 2;
							}							
							if(posRadius > 0.8f) {
								attackArm = td;
							}
							
							float jy = Angle.Sin(Angle.Minus(td, posDegree)) * posRadius;		
							float jz = 0;
							if(Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f) < 0.01f) {
								jz = 0;
							}
							else {
								jz = Angle.Cos(Angle.Minus(td, posDegree)) * posRadius / Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f);
							}
							
							attackWrist = 90 * (1 - jz);
						}						
						
						attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
						rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
						
						attackEdge = sc.GetEdgeRot() + 180;						
						
						tStretch = 0.6f + Mathf.Min(0.4f, 0.02f * value.magnitude);
						posStretch = Mathf.Lerp(posStretch, tStretch, Time.fixedDeltaTime);						
						
						SetEdge(attackEdge, 5);
						SetArm(attackArm, 10 + 10 * tv);
						SetWrist(attackWrist, 90, 10 + 10 * tv);
					}
					attackState = state;
				}
				else if(state == AttackState.Both) {
					isAttacking = false;
					
					//Keep previous state
					if((attackState == AttackState.Prepare) || (armState == ArmState.Lefthand && attackState == AttackState.Left) || (armState == ArmState.Righthand && attackState == AttackState.Right)) {
						if(posRound.y < -0.75f) {
							areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Max(-60, squatAngle + (posRound.y + 0.75f) * 60), 20 * Time.fixedDeltaTime);
						}
						else {
							areaTilt = Mathf.LerpAngle(areaTilt, squatAngle, 20 * Time.fixedDeltaTime);
						}
						
						attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
						rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
						
						//Choose Left or Right
						//keep old state
						if(attackState == AttackState.Both) {
							if(Angle.Between(posDegree, 120, 240)) {//left
								defendState = PostureState.Left;
							}
							else if(Angle.Between(posDegree, 300, 60)) {//right
								defendState = PostureState.Right;
							}
						}
						//change state
						else {
							//left
							if(posDegree >= 90 && posDegree < 270) {
								defendState	= PostureState.Left;
							}
							//right
							else {	
								defendState	= PostureState.Right;						
							}
						}	
						
						r2 = Mathf.Pow(posRadius, 2);
						if(defendState == PostureState.Left) {
							dValue = r2 * ((posDegree - 120) % 360) + (1 - r2) * 90;
						}
						else {
							dValue = r2 * ((posDegree + 120) % 360) + (1 - r2) * 90;
						}
						
						if(posDegree > 0 && posDegree < 180) {
							SetArm(dValue, 90, 10 + 10 * tv);
							SetWrist(0, 10 + 10 * tv);
						}
						else {
							SetArm(dValue, 90, 30 + 30 * tv);
							SetWrist(0, 30 + 30 * tv);
						}
						
						SetEdge(270, 10 + 10 * tv);
						
						posRadius = Mathf.Lerp(posRadius, 0.8f, 0.5f * Time.fixedDeltaTime);
						tStretch = 0.6f + Mathf.Min(0.25f, 0.01f * value.magnitude);
						posStretch = Mathf.Lerp(posStretch, tStretch, 5 * Time.fixedDeltaTime);
					}
				}
			}
		}
			
		// The voice triggers only while attacking with mass-scaled input above 10.
		if(isAttacking) {
			if(value.magnitude > 10) {
				roleController.AttackVoice(tv);
			}
		}
	}
	
	void SetShield(Vector2 value, AttackState state, float tv, float td, float squat) {			
		// Prepare or off-side: base spring, not attacking, position unchanged.
		if(state == AttackState.Prepare || (armState == ArmState.Lefthand && state == AttackState.Right) || (armState == ArmState.Righthand && state == AttackState.Left)) {
			SetSpringValue(initialSpring);
			isAttacking = false;
		}
		else if((armState == ArmState.Lefthand && state == AttackState.Left) || (armState == ArmState.Righthand && state == AttackState.Right) || state == AttackState.Both) {
			// Guard raised: the spring eases up toward three times its base.
			SetSpringValue(3 * initialSpring);
			Vector2 posRound;
			posRound.x = posRadius * Angle.Cos(posDegree);
			posRound.y = posRadius * Angle.Sin(posDegree);
			posRound = posRound + Time.fixedDeltaTime * value;
			float s = 1 - squat;
			// Height is capped at min(1 - 0.5s, 0.6) and floored at -0.75. For example, squat 0
			// gives s = 1 and a cap of 0.5, while squat 1 gives 0.6.
			posRound.y = Mathf.Min(new float[]{posRound.y, 1 - 0.5f * s, 0.6f});
			posRound.y = Mathf.Max(posRound.y, -0.75f);
			
			posDegree = Angle.GetV2(posRound);
			posRadius = posRound.magnitude;
		
			posStretch = Mathf.Lerp(posStretch, 0.45f + 0.1f * s, Time.fixedDeltaTime);
			
			areaTilt = Mathf.LerpAngle(areaTilt, -45 * s, 20 * Time.fixedDeltaTime);
			
			// The edge rolls with height, mirrored per arm; for example, the left arm at y = 0.6
			// gives 108.
			if(armState == ArmState.Lefthand) {
				attackEdge = 90 + 30 * posRound.y;
			}
			else {
				attackEdge = 270 - 30 * posRound.y;
			}
			
			// The arm tilts with x only while the shield is above height s.
			if(posRound.y > s) {
				attackArm = 45 * posRound.x;
			}
			else {
				attackArm = 0;
			}
			attackWrist = 90 - 90 * posRound.x;
			
			SetArm(attackArm, 10 + 10 * tv);
			SetWrist(attackWrist, 40 + 40 * tv);
			SetEdge(attackEdge, 40 + 40 * tv);
			
			// A raised shield counts as attacking.
			isAttacking = true;
		}
	}
	
	void ClampBowValue(ref Vector2 value) {
		// Quarter of the input, with magnitude capped at 10. For example, (60, 80) becomes (15,
		// 20), magnitude 25, then (6, 8).
		value = value * 0.25f;
		if(value.magnitude > 10) {
			value = 10 * value / value.magnitude;
		}
	}
	
	void SetBow(Vector2 value, AttackState state, float tv, float td, float squat, float armValue) {	
		// Same left/right mirroring as the two-hand sword.
		if(armState == ArmState.Righthand) {
			if(state == AttackState.Left) {					
				state = AttackState.Right;
			}
			else if(state == AttackState.Right) {					
				state = AttackState.Left;
			}
		}
		
		Vector2 posRound;
		posRound.x = posRadius * Angle.Cos(posDegree);
		posRound.y = posRadius * Angle.Sin(posDegree);
		// Prepare lowers the hand toward y = -0.75. Right moves freely like a sword swing. Left
		// and Both aim with reduced, clamped input.
		if(state == AttackState.Prepare) {
			SetSpringValue(initialSpring);
			posRound.y = Mathf.Lerp(posRound.y, -0.75f, 5 * Time.fixedDeltaTime);
		}
		else if(state == AttackState.Right) {
			SetSpringValue(3 * initialSpring);
			posRound = posRound + Time.fixedDeltaTime * value;
		}
		else {
			ClampBowValue(ref value);
			SetSpringValue(3 * initialSpring);
			posRound.x += 0.125f * Time.fixedDeltaTime * value.x;
			posRound.y += 0.25f * Time.fixedDeltaTime * value.y;
		}
		if(state == AttackState.Right) {
			// Swinging the bow: the raise offset returns to zero faster with a larger tv.
			addPos = Vector3.Lerp(addPos, Vector3.zero, 5 * Time.fixedDeltaTime * tv);
			
			posDegree = Angle.GetV2(posRound);
			posRadius = posRound.magnitude;
		
			float squatAngle = Mathf.Clamp01(-posRound.y) * 60 * (squat - 1);
		
			isAttacking = true;
			if(posRound.y < -0.75f) {
				areaTilt = Mathf.LerpAngle(areaTilt, Mathf.Max(-60, squatAngle + (posRound.y + 0.75f) * 120), 20 * Time.fixedDeltaTime);
			}
			else {
				areaTilt = Mathf.LerpAngle(areaTilt, squatAngle, 20 * Time.fixedDeltaTime);
			}
		
			//Attack Tartet
			if(tv > 0.25f) {
				if(recoverTimer <= 0) {
					td = (td % 180 + posDegree % 180) / 2;
				}
				if(posRadius > 0.8f) {
					attackArm = td;
				}
				
				float jy = Angle.Sin(Angle.Minus(td, posDegree)) * posRadius;
				float jz = 0;
				if(Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f) < 0.01f) {
					jz = 0;
				}
				else {
					jz = Angle.Cos(Angle.Minus(td, posDegree)) * posRadius / Mathf.Pow(1 - Mathf.Clamp01(jy * jy), 0.5f);
				}
				
				attackWrist = 90 * (1 - jz);
			}
		
			attackTimer = Mathf.Lerp(attackTimer, 0, 10 * Time.fixedDeltaTime);
			rotAngle = Mathf.Lerp(rotAngle, 0, 5 * Time.fixedDeltaTime);
		
			posStretch = Mathf.Lerp(posStretch, 0.95f, Time.fixedDeltaTime);						
		
			SetEdge(attackEdge, 5);
			SetArm(attackArm, 5 + 5 * tv);
			SetWrist(attackWrist, 90, 5 + 5 * tv);
			
			// Edge only at full radius.
			bowGotEdge = posRadius > 0.999f;
		}
		else {
			// Aiming: the bow hand is raised by 0.3.
			addPos = Vector3.Lerp(addPos, new Vector3(0, 0.3f, 0), 5 * Time.fixedDeltaTime);
			
			isAttacking = false;
			// pt is the disc's half-width at height y. x is held between 0.85pt and 0.99pt on the
			// arm's side; for example, y = 0.6 gives pt 0.8 and a band of 0.68..0.792. The edge
			// flag is set outside that band.
			float pt = Mathf.Sqrt(Mathf.Clamp01(1 - posRound.y * posRound.y));
			bowGotEdge = (Mathf.Abs(posRound.x) > Mathf.Abs(0.99f * pt) || Mathf.Abs(posRound.x) < Mathf.Abs(0.85f * pt));
			if(armState == ArmState.Lefthand) {
				if(posRound.x < -0.99f * pt) {
					posRound.x = Mathf.Lerp(posRound.x, -0.99f * pt, 40 * Time.fixedDeltaTime);
				}
				else if(posRound.x > -0.85f * pt) {
					posRound.x = Mathf.Lerp(posRound.x, -0.85f * pt, 20 * Time.fixedDeltaTime);
				}
				
				// Edge roll follows x relative to the band centre 0.95pt. Arm angle follows
				// height: the left arm at y = 0.4 gives 60.
				attackEdge = -90 + (1 - Mathf.Abs(posRound.y)) * 100 * (posRound.x + 0.95f * pt);
				attackArm = 90 - 75 * posRound.y;
			}
			else {
				if(posRound.x > 0.99f * pt) {
					posRound.x = Mathf.Lerp(posRound.x, 0.99f * pt, 40 * Time.fixedDeltaTime);
				}
				else if(posRound.x < 0.85f * pt) {
					posRound.x = Mathf.Lerp(posRound.x, 0.85f * pt, 20 * Time.fixedDeltaTime);
				}
				
				attackEdge = 90 + (1 - Mathf.Abs(posRound.y)) * 100 * (posRound.x - 0.95f * pt);
				attackArm = 90 + 75 * posRound.y;
			}
			attackWrist = 0;
			
			posDegree = Angle.GetV2(posRound);
			posRadius = posRound.magnitude;
		
			tStretch = 0.6f + Mathf.Min(0.2f, 0.02f * value.magnitude);
			posStretch = Mathf.Lerp(posStretch, tStretch, Time.fixedDeltaTime);	
		
			// Recoil from ReleaseBowstring decays back to zero.
			extraRotArm = Mathf.Lerp(extraRotArm, 0, 5 * Time.deltaTime);
			extraRotEdge = Mathf.Lerp(extraRotEdge, 0, 5 * Time.deltaTime);
			SetArm(attackArm + extraRotArm, 40 + 40 * tv);
			SetWrist(attackWrist, 40 + 40 * tv);
			SetEdge(attackEdge + extraRotEdge, 40 + 40 * tv);
			
			areaTilt = 0;
			
			bowValue = posRound.y;
		}
			
		//Arrow
		if(state == AttackState.Right || state == AttackState.Prepare) {
			pullTimer = 0;
			bowstringValue = 0;
			if(currentArrow) {
				BackArrow();
			}
		}
		else if(state == AttackState.Left || state == AttackState.Both) {
			if(currentArrow) {
				if(state == AttackState.Both) {
					currentArrow.GetComponent<ArrowSet>().SetStringValue(bowstringValue);
					PullBowstring(armValue);
				}
				else if(state == AttackState.Left && attackState == AttackState.Both) {//shoot
					ReleaseBowstring();
				}
			}
			else {
				if(attackState == AttackState.Prepare) {
					GetArrow();
				}
			}
		}
		
		// String bend and camera field of view follow the draw every call.
		bowBend.SetStringValue(bowstringValue);
		roleController.SetExtraFieldOfView(bowstringValue);
		
		attackState = state;
	}
	
	void ReleaseBowstring() {					
		// The sounds are played before bowstringValue is zeroed, since both use it.
		AudioManager.SoundPlay("Bow", "Shoot", transform, new Vector3(0, 0.5f, 0), bowstringValue, 0.6f);	
		AudioManager.SoundPlay("Arrow", "Wind", currentArrow, new Vector3(0, 0, 0), bowstringValue, 1);	
		// Launch velocity is the character's velocity plus 75 * draw along the arrow's forward
		// axis, so a full draw adds 75.
		Vector3 checkVelocity = roleController.gameObject.GetComponent<CharacterController>().velocity + currentArrow.TransformDirection(new Vector3(0, 0, 75 * bowstringValue));
		
		pullTimer = 0;
		bowstringValue = 0;
		
		currentArrow.GetComponent<ArrowSet>().SetAlive(checkVelocity);
		currentArrow.GetComponent<ArrowSet>().Attacking();
		currentArrow = null;
		
		// Recoil kick, mirrored per arm, which SetBow then decays.
		if(armState == ArmState.Lefthand) {
			extraRotArm = 5;
			extraRotEdge = -15;
		}
		else {
			extraRotArm = -5;
			extraRotEdge = 15;
		}
	}
	
	void PullBowstring(float armValue) {
		// Draw curve: quadratic to 0.5 at 1 s, square root to 1 at 2 s, held until 5 s, then
		// falling 0.03 per second to 0.85 at 10 s. For example, 0.5 s gives 0.125 and 1.25 s gives
		// 0.75. The result is scaled by armValue.
		pullTimer += Time.fixedDeltaTime;
		if(pullTimer < 0) {
			bowstringValue = 0;
		}
		else if(pullTimer < 1) {
			bowstringValue = 0.5f * pullTimer * pullTimer;
		}
		else if(pullTimer < 2) {
			bowstringValue = 0.5f + 0.5f * Mathf.Sqrt(pullTimer - 1);
		}
		//hold
		else if(pullTimer < 5) {
			bowstringValue = 1;
		}
		//shaking(tired)
		else if(pullTimer < 10) {
			bowstringValue = 1 - (pullTimer - 5) * 0.03f;
		}
		else {
			bowstringValue = 0.85f;
		}		
		bowstringValue *= armValue;
		
		bowBend.SetStringValue(bowstringValue);		
	}
	
	void GetArrow() {
		// Only if Equipment grants an arrow. It is spawned at the bow, parented under System, and
		// bound to this bow and arm.
		if(equipment.UseArrow()) {
			AudioManager.SoundPlay("Arrow", "Take", transform, new Vector3(0, 0, 0), 0.05f, 1f);		
			GameObject arrowObject = Instantiate(Resources.Load("Weapon/Arrow"), weapon.position, weapon.rotation) as GameObject;
			arrowObject.name = "Arrow";
			currentArrow = arrowObject.transform;
			
			currentArrow.GetComponent<ArrowSet>().SetAlive(false);			
			currentArrow.parent = GameObject.Find("System").transform;
			currentArrow.GetComponent<ArrowSet>().SetBow(transform, armState);
		}
	}
	
	void BackArrow() {						
		// Hands the nocked arrow back to Equipment and clears it.
		AudioManager.SoundPlay("Arrow", "Back", transform, new Vector3(0, 0, 0), 0.05f, 1f);
		currentArrow.GetComponent<ArrowSet>().SetAlive(true);
		currentArrow.GetComponent<ArrowSet>().SetDead();
		equipment.GetArrow(currentArrow);
		currentArrow = null;
	}
	
	/// <summary>
	/// Eases by v * step of the remaining gap; for example, v = 20 at a 0.02 s step closes 40% per
	/// step. Two-argument overloads use Mathf.LerpAngle; three-argument ones call Angle.LerpUp with
	/// upValue.
	/// </summary>
	void SetArm(float arm, float v) {
		rotArm = Mathf.LerpAngle(rotArm, arm, v * Time.fixedDeltaTime);
	}
	
	void SetArm(float arm, float upValue, float v) {
		rotArm = Angle.LerpUp(rotArm, arm, (v) * Time.fixedDeltaTime, upValue);
	}
	
	void SetWrist(float wrist, float v) {
		rotWrist = Mathf.LerpAngle(rotWrist, wrist, v * Time.fixedDeltaTime);
	}
	
	void SetWrist(float wrist, float upValue, float v) {
		rotWrist = Angle.LerpUp(rotWrist, wrist, (v) * Time.fixedDeltaTime, upValue);
	}
	
	void SetEdge(float edge, float v) {
		rotEdge = Mathf.LerpAngle(rotEdge, edge, v * Time.fixedDeltaTime);
	}
	
	void SetEdge(float edge, float upValue, float v) {
		rotEdge = Angle.LerpUp(rotEdge, edge, (v) * Time.fixedDeltaTime, upValue);
	}
		
	public bool GotEdge() {
		// Order of checks: bow flag, then two-hand sword in Right (always true), then one-hand
		// sword flag, otherwise full radius.
		if(weaponType == WeaponType.Bow) {
			return bowGotEdge;
		}
		else {
			if(weaponHand == WeaponHand.TwoHand && weaponType == WeaponType.Sword && attackState == AttackState.Right) {//only TwoHand has get edge
				return true;
			}
			else {
				if(weaponHand == WeaponHand.OneHand && weaponType == WeaponType.Sword) {
					return oneHandSwordGotEdge;
				}
				else {
					return posRadius > 0.999f;
				}
			}
		}
	}
	
	public float GetRadiusValue() {
		// Uses pos from the last ApplyPos. The planar length 0..1 maps to 0.8..1.0; for example,
		// 0.25 gives 0.9.
		float rhov = new Vector2(pos.x, pos.y).magnitude;
		return 0.8f + 0.2f * Mathf.Pow(rhov, 0.5f);
	}
	
	public void SetOffsetAngle(float t) {
		offsetAngle = t;
	}
	
	public bool IsAttacking() {
		return isAttacking;
	}
	
	void SetSpringValue(float s) {
		JointSpring spring = hingeJoint.spring;
		// Increases are eased at 2 per second while decreases apply at once. For example, from 7.5
		// toward 22.5 at a 0.02 s step gives 8.1.
		s = Mathf.Min(s, Mathf.Lerp(spring.spring, s, 2 * Time.fixedDeltaTime));
		spring.spring = s;
		hingeJoint.spring = spring;
	}
	
	void OnCollisionEnter(Collision collision) {
		if(isWore) {
			// A hit drops the spring to 0.1 immediately. Later SetSpringValue calls ease it back
			// up.
			SetSpringValue(0.1f);
		}
	}
	
	public bool IsWore() {
		return isWore;
	}
	
	public WeaponHand GetWeaponHand() {
		return weaponHand;
	}
	
	public WeaponType GetWeaponType() {
		return weaponType;
	}
	
	public Vector2 GetPos() {
		// Cartesian form of the current polar position; SetPos is its inverse.
		Vector2 posRound;
		posRound.x = posRadius * Angle.Cos(posDegree);
		posRound.y = posRadius * Angle.Sin(posDegree);
		return posRound;
	}
	
	public void SetPos(Vector2 posRound) {
		posDegree = Angle.GetV2(posRound);
		posRadius = posRound.magnitude;
	}
	
	public int TakeArrow() {
		// Returns the count and resets it to zero.
		int n = arrowNum;
		arrowNum = 0;
		return n;
	}
	
	public void AttachArrow(int a) {
		arrowNum += a;
	}
	
	public void SetArrowNum(int n) {
		arrowNum = n;
	}
	
	bool CanPlaySound() {
		// Returns true at most once per soundGap and restarts the timer when it does.
		if(soundTimer > soundGap) {
			soundTimer = 0;
			return true;
		}
		return false;
	}
	
	public bool IsArrowOn() {
		return !(currentArrow == null);
	}
	
	public float GetBowValue() {
		return bowValue;
	}
}
