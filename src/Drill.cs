/*
 * Runs the drill tool. On each frame with one touch, ToolFunction casts a ray through the
 * bone-piece particle's position and chooses bone or blood particles and the drill sound by the
 * layer it hits. An object on layer 20 or 28 held under the drill for more than 0.5 s is detached:
 * it moves to layer 28 and the throw container and gets physics and auto-destroy components.
 * CheckCurrentOperate punishes and marks blood once for each object on layer 12 or 21, tracked in
 * hitOrganList, which ToolBegin resets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 电子钻，附着物体为WorldScene下名称为Dril的子物体
/// </summary>
public class Drill : ToolInterface {
	
	/// <summary>
	/// 判断是否选中新的物体模型（可被钻开）的时间间隔
	/// </summary>
	const float operateTimeInterval = 0.5f;

	/// <summary>
	/// 用电子钻钻开骨头时生成的粒子，附着物体为Drill的子物体
	/// </summary>
	public GameObject bonePiece;
	
	/// <summary>
	/// 用电子钻钻肉时生成的粒子，附着物体为Drill的子物体
	/// </summary>
	public GameObject bloodParticle;
	
	/// <summary>
	/// 电子钻本身的物体，由于将子物体模型缩放比1:1，而工具的缩放比为1:2，为了方便计算，将模型物体去掉缩放
	/// </summary>
	GameObject drillGo;

	/// <summary>
	/// 射线检测容器，检测碰到的物体
	/// </summary>
	Ray ray;

	/// <summary>
	/// 射线检测到的物体
	/// </summary>
	RaycastHit hit;

	/// <summary>
	/// 上一帧射线检测到的物体
	/// </summary>
	GameObject oldHitGo;

	/// <summary>
	/// 当前射线检测到的物体
	/// </summary>
	GameObject curHitGo;

	/// <summary>
	/// 记录当前操作的时间，防止时间过短确认。
	/// </summary>
	float operateTime;
	
	/// <summary>
	/// 有效的操作条件
	/// </summary>
	bool findNewGo;
	
	/// <summary>
	/// 道具相机
	/// </summary>
	Camera toolCam;
	
	/// <summary>
	/// 主相机
	/// </summary>
	Camera mainCam;
	
	/// <summary>
	/// 存储被操作了的物体
	/// </summary>
	List<GameObject> hitOrganList;
	
	/// <summary>
	/// 判断是否有误操作
	/// </summary>
	void CheckCurrentOperate(){
		// Returns early until ToolBegin has created the list. It reads the hit field, so it must
		// follow a successful raycast in ToolFunction.
		if (hitOrganList == null) {
			return ;	
		}
		bool isCurGoNotInList=true;
		for (int i = 0; i < hitOrganList.Count; ++i) {
			if (hit.transform.gameObject == hitOrganList[i]) {
				isCurGoNotInList=false;
				break;
			}
		}
		
		// The object joins the list only after it is punished, so drilling it longer costs its 150
		// health just once.
		if(isCurGoNotInList && IsBadOperate()){
			GenerateWrongBlood(hit,15);
			WrongOptPunish();
			hitOrganList.Add(hit.transform.gameObject);
		}
	}
	
	/// <summary>
	/// 生成错误操作血迹
	/// </summary>
	/// <param name='tempHit'>
	/// Temp hit.
	/// </param>
	/// <param name='num'>
	/// 角度
	/// </param>
	void GenerateWrongBlood(RaycastHit tempHit, float num){
		// No wrong-operation blood is left while isIn is false.
		if (OperationCamMov.Instance.isIn == false) {
			return ;	
		}		
		GameObject bloodGo = Instantiate(SelectTool.Instance.wrongOptBloodPrb) as GameObject;  //生成错误操作血迹
		bloodGo.transform.parent=SelectTool.Instance.wrongOptBloodContainer.transform;
		// On low-performance devices the blood object is still created, but its emission is off.
		bloodGo.transform.particleSystem.enableEmission = !DataManager.Instance.IsLowPerformance;	//低配置机型不生成粒子
		// Placed at the ray's hit point, facing out along the surface normal.
		bloodGo.transform.position=hit.point;
		bloodGo.transform.forward = hit.normal;
		MarkNum mk = bloodGo.transform.GetComponent<MarkNum>();
		if(mk == null){
			mk = bloodGo.AddComponent<MarkNum>();
		}
		mk.num = num;
		mk.isHammer = true;

	}
	
	/// <summary>
	/// 工具使用初始化
	/// </summary>
	public override void ToolBegin()
    {
        // Needs at least one child; the first child is the drill model that the offsets below
        // move.
        drillGo = transform.GetChild(0).gameObject;
        findNewGo = false;
        mainCam = SelectTool.Instance.mainCamera;
        toolCam = SelectTool.Instance.toolCamera;
        //向左偏移并缩放
        drillGo.transform.localPosition = new Vector3(1.7f, -0.048f, 1.88f);
        drillGo.transform.localRotation = Quaternion.Euler(16.777f, 260, 12.5f);
        hitOrganList = new List<GameObject>();
	}
	
	/// <summary>
	/// 判断是否有效操作（电子钻射到的物体不铁板的部分）
	/// </summary>
	protected override bool IsRightOperate ()
	{
		// Tests layer 20 only, 100 units from the main camera through the first touch; needs at
		// least one active touch.
		int organMask = (1 << 20);
		ray = Camera.mainCamera.ScreenPointToRay (Input.touches[0].position);
		return Physics.Raycast(ray,100,organMask);
	}
	
	/// <summary>
	/// 判断是否为错误操作
	/// </summary>
	protected override bool IsBadOperate ()
	{
		// Objects on layers 12 and 21 count as bad. This reads the hit field, so a raycast must
		// have filled it.
		return (hit.transform.gameObject.layer == 21 || hit.transform.gameObject.layer == 12);
	}

	/// <summary>
	/// 修改分数
	/// </summary>
	protected override void RightOptPunish ()
	{
		// Costs 100 health and 10 lost-health points; the wrong-operation version below costs 150
		// and 15.
		UIPlaying.Instance.CurHalth -= 100;
		UIPlaying.Instance.LoseHealthVal += 10;
	}
	
	protected override void WrongOptPunish ()
	{
		UIPlaying.Instance.CurHalth -= 150;
		UIPlaying.Instance.LoseHealthVal += 15;
	}
	
	/// <summary>
	/// 工具使用过程，生成粒子，改变间隔操作的物体
	/// </summary>
	public override void ToolFunction ()
	{
		if (Input.touchCount == 1) {
			// The ray comes from ChangeRayFromCam1ToCam2 with the bone-piece position, so aiming
			// depends on where that particle sits, not on the touch position.
			ray = ChangeRayFromCam1ToCam2(toolCam,mainCam,bonePiece.transform.position);
			
			if (OperationCamMov.Instance.isIn) {
				// Reapplied on every frame while isIn is true.
				transform.localScale = Vector3.one * 2;
			}
			
			// Layers 20 and 28 give bone particles; layers 12 and 21 give blood particles.
			int organMask = (1 << 12) | (1 << 20) | (1 << 21) | (1 << 28);
			if (Physics.Raycast (ray, out hit, 100, organMask)) {
				
				CheckCurrentOperate();
				
				AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Drill);
				
				if (hit.transform.gameObject.layer == 20 || hit.transform.gameObject.layer == 28) {	//钻到可用部分时生成骨粒子与血粒子
					bonePiece.transform.particleSystem.enableEmission = true;
					bloodParticle.transform.particleSystem.enableEmission=false;
					curHitGo = hit.transform.gameObject;	//记录下当前碰到的物体，也就是需要被钻开的物体
					// The timer restarts only when the hit object changes. On frames that miss, or
					// hit layer 12 or 21, curHitGo keeps its last value, so sliding off and back
					// onto the same object does not reset it.
					if (curHitGo != oldHitGo) {
						operateTime = Time.time; //时间间隔检测
						findNewGo = true;	
					} 					
					if (findNewGo) {
						// Example: a first hit on object A at 3.0 s sets operateTime to 3.0; on
						// the frame at 3.6 s, 0.6 > 0.5, so A is detached. findNewGo then goes
						// false, so A is processed once, even though layer 28 keeps it in the
						// mask.
						if (Time.time - operateTime > operateTimeInterval) {
							curHitGo.layer = 28; 
							curHitGo.transform.parent = SelectTool.Instance.throwContainer.transform;
							curHitGo.AddComponent<Rigidbody>();
							curHitGo.AddComponent<DestroyIfFar>();
							curHitGo.AddComponent<DestroyIfInvisible>();
							findNewGo = false;
						}  			
					} 
				} else {	//钻不穿铁盒时生成的粒子
					bloodParticle.transform.particleSystem.enableEmission=true;
					bonePiece.transform.particleSystem.enableEmission=false;
				}		
			} else {
				AudioManager.Instance.StopSound(AudioManager.AudioType.S_Drill);
				bonePiece.transform.particleSystem.enableEmission=false;
				bloodParticle.transform.particleSystem.enableEmission=false;
			}
			
			oldHitGo = curHitGo;
			
			if (Input.touches[0].phase == TouchPhase.Ended) {
				bonePiece.transform.particleSystem.enableEmission=false;
				// Clearing oldHitGo makes the next touch on the same object start a fresh 0.5 s
				// wait.
				oldHitGo = null;
				AudioManager.Instance.StopSound(AudioManager.AudioType.S_Drill);
				findNewGo=false;
				bloodParticle.transform.particleSystem.enableEmission=false;
			}
		}
	}
}
