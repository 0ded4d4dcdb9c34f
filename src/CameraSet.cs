/*
 * The view of one fighter. Initialise gives it its screen rect and the fighter, and hands it to
 * the fighter's RoleController. Each frame the fighter's scroll moves the canvas value (the
 * distance behind the head, 0 to 8; 0 is first person) and the bow's draw narrows the view.
 * RedFlash tints the view red for a moment; after SetAlive(false) the view stays where it is.
 */
using UnityEngine;

public class CameraSet : MonoBehaviour {//摄像机组件
	private RoleController role;                      //角色控制器
	private Transform head;                           //镜头定位
	private bool isAlive=false;                       //角色还活着?
	private bool isAI=false;                          //AI的视角?
	private float canvasValue=4f;                     //视距
	private float fieldOfView;                        //初始视野
	private float flashAlpha=0f;                      //红闪透明度

	public void Initialise (Transform fighter,Rect rect) {//初始化
		camera.rect=rect;
		fieldOfView=camera.fieldOfView;
		role=fighter.FindChild("Role").GetComponent<RoleController>();
		head=role.transform.FindChild("Head").FindChild("HeadFlesh");
		isAlive=true;
		role.SetCameraSet(this);
		Follow(1f);
	}
	void LateUpdate () {
		flashAlpha=Mathf.MoveTowards(flashAlpha,0f,Time.deltaTime);
		if(!isAlive){
			return;
		}
		// A scroll held for 0.8 s crosses the whole range.
		canvasValue=Mathf.Clamp(canvasValue+10f*role.GetSchollValue()*Time.deltaTime,0f,8f);
		role.SetFirstPersonController(canvasValue==0f);
		// A full draw of the bow narrows the view by 30 degrees to aim.
		camera.fieldOfView=fieldOfView-30f*role.GetExtraFieldOfView();
		// Nobody steers a computer's view, so it eases after the head instead of snapping to it.
		Follow(isAI?10f*Time.deltaTime:1f);
	}
	void Follow (float t) {//跟随头部
		Vector3 pos=head.position-canvasValue*(head.forward-0.25f*Vector3.up);
		transform.position=Vector3.Lerp(transform.position,pos,t);
		transform.rotation=Quaternion.Slerp(transform.rotation,head.rotation,t);
	}
	void OnGUI () {
		if(flashAlpha>0f){
			// camera.rect counts y from the bottom, GUI from the top.
			Rect r=camera.rect;
			GUI.color=new Color(1f,0f,0f,flashAlpha);
			GUI.DrawTexture(new Rect(r.x*Screen.width,(1f-r.yMax)*Screen.height,r.width*Screen.width,r.height*Screen.height),Texture2D.whiteTexture);
			GUI.color=Color.white;
		}
	}
	public void RedFlash () {//受伤红闪
		flashAlpha=0.5f;
	}
	public void SetAlive (bool a) {//角色死亡后镜头停留原地
		isAlive=a;
	}
	public void SetAI () {//设为AI视角
		isAI=true;
	}
	public Camera GetCam () {//获得摄像机
		return camera;
	}
	public float GetCanvasValue () {//获得视距
		return canvasValue;
	}
}
