/*
 * This project's version of Unity's character motor. Each physics step it moves the
 * CharacterController by the input direction at the set speed, gravity, a jump from the ground
 * and a knock-back push that dies away.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {//移动模块
	[System.Serializable]
	public class CharacterMotorJumping {
		public float baseHeight;                      //基础跳跃高度
		public float extraHeight;                     //额外跳跃高度
	}
	public CharacterMotorJumping jumping=new CharacterMotorJumping();
	public Vector3 inputMoveDirection=Vector3.zero;   //移动输入
	public bool inputJump=false;                      //跳跃输入
	public bool grounded=true;                        //着地?

	private float walkSpeed=2.5f;                     //速度为1时的行走速度
	private float gravity=10f;                        //重力
	private float movementSpeed=1f;                   //速度系数
	private float ySpeed=0f;                          //垂直速度
	private Vector3 impact=Vector3.zero;              //撞击
	private CharacterController controller;

	void Awake () {
		controller=GetComponent<CharacterController>();
	}
	void FixedUpdate () {
		if(grounded){
			ySpeed=0f;
			if(inputJump){
				ySpeed=Mathf.Sqrt(2f*(jumping.baseHeight+jumping.extraHeight)*gravity);
			}
		}
		ySpeed-=gravity*Time.fixedDeltaTime;
		Vector3 velocity=inputMoveDirection*walkSpeed*movementSpeed+impact+ySpeed*Vector3.up;
		controller.Move(velocity*Time.fixedDeltaTime);
		grounded=controller.isGrounded;
		// The push loses about a tenth of itself each 0.02 s step.
		impact=Vector3.Lerp(impact,Vector3.zero,5f*Time.fixedDeltaTime);
	}
	public void SetMovementSpeed (float s) {//设置速度系数
		movementSpeed=s;
	}
	public float GetSpeed () {//获得水平速度
		Vector3 v=controller.velocity;
		return new Vector3(v.x,0f,v.z).magnitude;
	}
	public void SetImpact (Vector3 v) {//撞击
		impact=v;
	}
}
