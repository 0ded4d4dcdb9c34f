/*
 * Deals damage and plays sounds when a worn weapon's trigger touches enemy flesh. Damage scales
 * with mass and speed: swords use the SwordCollider tip speed, while bows and shields use their
 * own velocity capped at 5, each with its own armed and idle factor. Solid collisions set
 * hurtTimer, which blocks trigger damage until FixedUpdate counts it down. GetWore must run once
 * the weapon sits beside a Role, before worn hits, because IsEnemy and the damage calls use role
 * and roleFeature.
 */
using UnityEngine;

public class WeaponHurt : MonoBehaviour {
	private SwordCollider CBS;
	private WeaponSet weaponSet;
	
	//得到速度
	private float speed;
	//质量
	private float mass;
	
	//武器类型
	private WeaponType weaponType;
	//判断敌友
	private RoleFeature roleFeature;
	private Transform role;
	//一段时间武器伤害停顿
	private float hurtTimer;
	//武器穿戴效果
	private int kValue;
	
	//声音播放
	private float soundGap = 0.5f;
	private float soundTimer;
	
	void Start () {
		weaponSet = GetComponent<WeaponSet>();
		
		mass = rigidbody.mass;
		
		//得到武器类型
		weaponType = weaponSet.GetWeaponType();
		
		if (weaponType == WeaponType.Sword) {
			// Only swords have the speed-driven collider child; other types leave CBS null.
			CBS = transform.FindChild("ColliderBySpeed").GetComponent<SwordCollider>();
		}
	}
	
	//穿戴
	public void GetWore () {
		//得到role的Transform
		role = transform.parent.FindChild("Role");
		roleFeature = role.parent.GetComponent<RoleFeature>();
	}
	
	void FixedUpdate () {
		if (weaponSet.IsWore()) {
			//伤害间隔
			if (kValue > 0) {
				kValue --;
			}
			if (hurtTimer > 0f) {
				hurtTimer -= Time.fixedDeltaTime;
			}
		}
		
		soundTimer += Time.fixedDeltaTime;
	}
	
	void OnTriggerEnter (Collider other) {
		//当穿戴后，如果造成伤害处理
		if (weaponSet.IsWore() && other.gameObject.layer == LayerMask.NameToLayer("Flesh") && IsEnemy(other.transform) && hurtTimer <= 0f) {
			if (weaponType == WeaponType.Sword) {
				//得到速度
				speed = CBS.GetSpeed();
				//当在攻击状态时
				if (weaponSet.IsAttacking()) {
					// Armed sword hits deal mass × tip speed, and tear volume reaches 1 at a speed
					// of 45; unarmed hits deal a quarter.
					other.GetComponent<FleshHurt>().GetHurt(mass * speed, transform.position, role.position);
					AudioManager.SoundPlay("Cloth", "Tear", transform, new Vector3(0f, 0f, 0f), speed / 45f, 1f);
				} else {
					//平时造成一定轻伤
					other.GetComponent<FleshHurt>().GetHurt(0.25f * mass * speed, transform.position, role.position);
				}
				if (GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.TwoHand) {
					AudioManager.SoundPlay("Sword", "Rub", transform, new Vector3(0f, 0f, 0f), speed / 60f, 1f);
				} else {
					AudioManager.SoundPlay("Sword", "Rub", transform, new Vector3(0f, 0f, 0f), speed / 60f, 1.5f);
				}
			} else if (weaponType == WeaponType.Bow) {
				//得到速度
				speed = rigidbody.velocity.magnitude;
				// Example: a bow moving at 8 counts as 5, so an armed hit deals 0.5 × mass × 5.
				speed = Mathf.Min(speed, 5f);
				//当在攻击状态时
				if (weaponSet.IsAttacking()) {
					other.GetComponent<FleshHurt>().GetHurt(0.5f * mass * speed, transform.position, role.position);
				}
				if (CanPlaySound()) {
					AudioManager.SoundPlay("Bow", "Rub", transform, new Vector3(0f, 0f, 0f), 0.1f, 0.8f);
				}
			} else if (weaponType == WeaponType.Shield) {
				//得到速度
				speed = rigidbody.velocity.magnitude;
				speed = Mathf.Min(speed, 5f);
				//当在攻击状态时
				if (weaponSet.IsAttacking()) {
					other.GetComponent<FleshHurt>().GetHurt(0.75f * mass * speed, transform.position, role.position);
				} else {
					other.GetComponent<FleshHurt>().GetHurt(0.5f * mass * speed, transform.position, role.position);
				}
				if (CanPlaySound()) {
					AudioManager.SoundPlay("Shield", "Rub", transform, new Vector3(0f, 0f, 0f), 0.1f, 0.8f);
				}
			}
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		//角色自身
		if (collision.transform.parent != transform.parent) {
			//不穿戴效果
			if (!weaponSet.IsWore() || collision.transform.gameObject.layer != LayerMask.NameToLayer("Default")) {	//地面不造成伤害，除非穿戴
				//当是攻击状态时，伤害停顿加大
				if (weaponSet.IsAttacking()) {
					hurtTimer = 0.5f;
				} else {
					hurtTimer = 0.25f;
				}
				
				if (rigidbody.velocity.magnitude > 1f) {
					string rubImpact;
					// Picks the rub sound about 20% of the time and the impact sound otherwise.
					if (Random.value < 0.2f) {
						rubImpact = "Rub";
					} else {
						rubImpact = "Impact";
					}
					if (weaponType == WeaponType.Sword) {
						if (GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.TwoHand) {
							AudioManager.SoundPlay("Sword", "Impact", transform, new Vector3(0f, 0f, 0f), CBS.GetSpeed() / 4f, 0.8f);
						} else {
							AudioManager.SoundPlay("Sword", "Impact", transform, new Vector3(0f, 0f, 0f), CBS.GetSpeed() / 4f, 1.25f);
						}
					} else if (weaponType == WeaponType.Bow) {
						if (CanPlaySound()) {
							AudioManager.SoundPlay("Bow", rubImpact, transform, new Vector3(0f, 0f, 0f), rigidbody.velocity.magnitude / 2.5f, 0.8f);
						}
					} else {
						if (CanPlaySound()) {
							AudioManager.SoundPlay("Shield", rubImpact, transform, new Vector3(0f, 0f, 0f), rigidbody.velocity.magnitude / 0.1f, 0.6f);
						}
					}
				}
			}
		}
	}
	
	private bool IsEnemy (Transform v) {
		// The flesh collider is three levels below the RoleFeature owner; a relationship of -1
		// counts as hostile.
		return GameSystem.GetCampRelationship(roleFeature.GetCamp(), v.parent.parent.parent.GetComponent<RoleFeature>().GetCamp()) == -1;
	}
	
	//播放声音
	private bool CanPlaySound () {
		// Resets the timer only when it allows a sound, so blocked calls do not delay the next
		// one.
		if (soundTimer > soundGap) {
			soundTimer = 0f;
			return true;
		}
		return false;
	}
}
