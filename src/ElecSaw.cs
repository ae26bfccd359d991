/*
 * Runs the electric-saw amputation tool. Each frame, ToolFunction casts a ray through the
 * operatePos point and sets the spark and blood particles and the saw sound by the layer hit.
 * While layer 12 is hit within 1.5 units of the amputation point for the current disease, it
 * slides the blade for 2.5 s and then calls CutOff. CutOff swaps in the cut material, drops the
 * severed part as a physics object and sets isCutOff, which IsRightOperate reports. ToolBegin must
 * run first to set the cameras, mask, cached amputation point and blade child.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 附着物体为WorldScene下名称为Saw的子物体.
/// </summary>
public class ElecSaw : ToolInterface {
	
	/// <summary>
	/// 锯开的间隔时间
	/// </summary>
	const float cutDownTimeInterval = 2.5f;
	
	/// <summary>
	/// 手术处理位置，附着物体为Saw的子物体
	/// </summary>
	public GameObject operatePos;
	
	/// <summary>
	/// 锯齿物体
	/// </summary>
	public GameObject saw;
	
	/// <summary>
	/// 用于判断是否可以进行截肢操作的粒子
	/// </summary>
	public GameObject particle;
	
	/// <summary>
	/// 开始切割时生成的粘稠粒子，附着物体为Saw的子物体
	/// </summary>
	public GameObject bloodParticle;
	
	/// <summary>
	/// 截肢转向脚本
	/// </summary>
	public TurnAround turnScript;
	
	/// <summary>
	/// 工具相机
	/// </summary>
	Camera toolCam;
	
	/// <summary>
	/// 主相机
	/// </summary>
	Camera mainCam;
	
	/// <summary>
	/// 手指扔出的物体，存放获得手指模型的容器
	/// </summary>
	GameObject throwFinger;

	/// <summary>
	/// 射线容器
	/// </summary>
	Ray ray;
	
	/// <summary>
	/// 射线碰撞结果检测容器
	/// </summary>
	RaycastHit hit;
	
	/// <summary>
	/// 当前碰撞到的身体部分
	/// </summary>
	GameObject curHitBody;

	/// <summary>
	/// 开始碰到截肢部位的时间
	/// </summary>
	float startHitTime;
	
	/// <summary>
	/// 锯开的位置
	/// </summary>
	Vector3 tarPos;
	
	/// <summary>
	/// 碰撞检测层
	/// </summary>
	int layerMask;
	
	/// <summary>
	/// 电子锯子物体，初始化确认，
	/// </summary>
	GameObject sawGo;
	
	/// <summary>
	/// 伤员左手、左腿、右手、右腿
	/// </summary>
	List<GameObject> armAndLeg;
	
	/// <summary>
	/// 截肢位置
	/// </summary>
	Vector3 amputationPos;
	
	/// <summary>
	/// 是否被砍到了断掉了
	/// </summary>
	bool isCutOff;

	/// <summary>
	/// 初始化工具使用
	/// </summary>
	public override void ToolBegin ()
	{
		toolCam = SelectTool.Instance.toolCamera;
		mainCam = SelectTool.Instance.mainCamera;
		throwFinger = SelectTool.Instance.throwContainer;
		// Slide target for the blade, (0,0,-1) in its local space, reached after the full 2.5 s.
		tarPos = Vector3.forward * -1;
		canLoseOnece = true;	//该操作能扣过分	
		transform.localScale = Vector3.one * 2;	
		turnScript.enabled = true;
		// Reset so each use can cut once; CutOff returns early while this flag is true.
		isCutOff = false;
		transform.localEulerAngles = new Vector3(358, 12.37f, 123.15f);	//由于初始状态有问题，限制一下角度
		curHitBody = null;
		// The mask covers layers 12, 14, 20, 21 and 28. CutOff gives the severed part layer 14, so
		// the part stays hittable and lands in the last particle branch.
		layerMask = (1 << 12) | (1 << 14) | (1 << 20) | (1 << 21) | (1 << 28);
		GetArmAndLegInfo();
		// -1 means no timing is in progress; ToolFunction records the real start on the first
		// qualifying frame.
		startHitTime = -1;
		sawGo = transform.GetChild(0).gameObject;
	}

	/// <summary>
	/// 工具使用的过程
	/// </summary>
	public override void ToolFunction ()
	{
		ray = ChangeRayFromCam1ToCam2(toolCam,mainCam,operatePos.transform.position);	//工具相机发出射线，但是射线与主相机也有联系，因为限制主相机不能动，
																					//需要将射线向主相机坐标变换
		if (Physics.Raycast (ray, out hit, 100, layerMask)) {
			
			int hittedLayer=hit.transform.gameObject.layer;
			// Layer 12 turns blood on and leaves sparks as they were; layers 20 and 28 turn sparks
			// on and blood off; any other layer (14 or 21) turns sparks off and blood on.
			if(hittedLayer==12){   //伤员身体
				bloodParticle.transform.particleSystem.enableEmission=true;
			}
			else if(hittedLayer==20){   //铁
				particle.transform.particleSystem.enableEmission = true;
				bloodParticle.transform.particleSystem.enableEmission = false;
				if (curHitBody != hit.transform.gameObject) {
					curHitBody=hit.transform.gameObject;
				}
			}
			else if(hittedLayer==28){  //骨头
				particle.transform.particleSystem.enableEmission = true;
				bloodParticle.transform.particleSystem.enableEmission = false;
			}
			else{
				particle.transform.particleSystem.enableEmission = false;
				bloodParticle.transform.particleSystem.enableEmission = true;
			}
			
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_ElecSaw);
			
			// A frame that misses layer 12, or lands more than 1.5 units from the amputation
			// point, resets startHitTime to -1, so the 2.5 s of contact must be unbroken.
			if (hittedLayer==12) {
				if (IsNearOperatePos ()) {       //如果电锯点击的是身体部分，那么就转动电锯
					if (startHitTime < 0) {  //记录开始截肢的时间
						startHitTime = Time.time;
					}		
					float timeSinceStartHit = Time.time - startHitTime;	
					if (timeSinceStartHit < cutDownTimeInterval) {	//等一段时间后锯下身体部分，是为了避免误操作
						// Example: 1.25 s in, the Lerp factor of 0.5 puts the blade at (0,0,-0.5).
						// From 2.5 s on, CutOff is called on every qualifying frame, but it acts
						// only once.
						sawGo.transform.localPosition = Vector3.Lerp(Vector3.zero, tarPos,timeSinceStartHit/cutDownTimeInterval);						
					} else {
						CutOff ();
					}
				} else {
					startHitTime = -1f;
				}
			} else {
				startHitTime = -1f;
			}
			// Called on every frame the ray hits something, after any cut made in the same frame.
			CheckOperate ();
		} else {
			AudioManager.Instance.StopSound(AudioManager.AudioType.S_ElecSaw);
			particle.transform.particleSystem.enableEmission = false;
			bloodParticle.transform.particleSystem.enableEmission = false;
			startHitTime = -1f;
		}
	}
	
	/// <summary>
	/// 获得人物身体的左手、左腿、右手、右腿
	/// </summary>
	void GetArmAndLegInfo(){
		// Collects up to four limbs by child name and skips any name that is not found, so the
		// list holds zero to four entries.
		armAndLeg = new List<GameObject>();
		
        Transform arm = SelectTool.Instance.patientBody.transform.FindChild("ArmLeft");
		if (arm != null) {
			armAndLeg.Add(arm.gameObject);
		}
		
        arm = SelectTool.Instance.patientBody.transform.FindChild("ArmRight");
		if (arm != null) {
			armAndLeg.Add(arm.gameObject);
		}
		
        Transform leg = SelectTool.Instance.patientBody.transform.FindChild("LegLeft");
		if (leg != null) {
			armAndLeg.Add(leg.gameObject);
		}		
		
        leg = SelectTool.Instance.patientBody.transform.FindChild("LegRight");
		if (leg != null) {
			armAndLeg.Add(leg.gameObject);
		}
		
		// Cached once per ToolBegin. IsNearOperatePos uses this copy, while IsBadOperate reads
		// SelectTool's value directly.
		amputationPos = SelectTool.Instance.amputationPos;
	}
	
	/// <summary>
	/// 检查选中的是否为合适的截肢部位
	/// </summary>
	/// <returns>
	/// The operate position.
	/// </returns>
	bool IsNearOperatePos(){
		// All four amputation types use the same 1.5-unit test against hit.point; e.g. a distance
		// of 1.2 passes and 1.6 fails. Any other disease type returns false, so the blade never
		// advances and CutOff is never reached.
		if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmLeft_Amputation) {		
			if (Vector3.Distance(hit.point, amputationPos) < 1.5f) {    //截肢位置用的点的距离测试的		
				return true;
			}
		}
			
		if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmRight_Amputation) {		
			if (Vector3.Distance(hit.point, amputationPos) < 1.5f) {      //注意：这种动画模型如果正对着相机，距离误差会很差		
				return true;
			}
		}
			
		if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegRight_Amputation) {		
			if (Vector3.Distance(hit.point, amputationPos) < 1.5f) {
				// For the two leg types, a passing check also re-rotates the blade, on every such
				// frame.
				sawGo.transform.localRotation = Quaternion.Euler(47,293,215);	//由于这种模型建出来，可以发现与其他手指部位不垂直，因此个别性处理
				return true;
			}
		}

		if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegLeft_Amputation) {		
			if (Vector3.Distance(hit.point, amputationPos) < 1.5f) {
				sawGo.transform.localRotation = Quaternion.Euler(47,293,215);	//由于这种模型建出来，可以发现与其他手指部位不垂直，因此个别性处理
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 判断是否为合适的手术操作
	/// </summary>
	protected override bool IsRightOperate ()
	{
		// True only once CutOff has completed.
		return isCutOff;	//是否被砍到了
	}
	
	
	/// <summary>
	/// 判断是否为错误操作
	/// </summary>
	protected override bool IsBadOperate ()
	{
		// Casts its own ray from the main camera through the first touch against layer 12 only,
		// overwriting the shared hit field; needs at least one touch. A body hit farther than 1.5
		// units from the amputation point counts as bad.
		ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);
		return Physics.Raycast(ray, out hit, 100, (1 << 12))
			&& Vector3.Distance(hit.point, SelectTool.Instance.amputationPos) > 1.5f;
	}

	/// <summary>
	/// 右边操作得分处理
	/// </summary>
	protected override void RightOptPunish ()
	{
		// Both outcomes cost 200 health; they differ only in lost-health points, 5 here and 10 for
		// the wrong one.
		UIPlaying.Instance.CurHalth -= 200;
		UIPlaying.Instance.LoseHealthVal += 5;
	}
	
	protected override void WrongOptPunish ()
	{
		UIPlaying.Instance.CurHalth -= 200;
		UIPlaying.Instance.LoseHealthVal += 10;
		
	}
	
	/// <summary>
	/// 截肢
	/// </summary>
	private void CutOff(){
		// Keeps the cut to one per ToolBegin.
		if (isCutOff) {
			return ;
		}
		SetPatientPos setPatientPos = SelectTool.Instance.patientBody.GetComponent<SetPatientPos>();
		// If SetPatientPos is absent, this returns before setting isCutOff, so it is tried again
		// on each later frame that reaches CutOff.
		if (setPatientPos == null) {
			return ;	//不是人物身体不截
		}

		//截肢点设置为骨头材质
		MeshRenderer bodyRender= setPatientPos.sickBody.GetComponent<MeshRenderer>();
		// Only parts that have a MeshRenderer get the cut material.
		if(bodyRender!=null)
			bodyRender.material=setPatientPos.cutMat;
		
		bodyRender= setPatientPos.sickBodyPart.GetComponent<MeshRenderer>();
		if(bodyRender!=null)
			bodyRender.material=setPatientPos.cutMat;
		
		setPatientPos.amputationBlood.transform.particleSystem.enableEmission = true;
		//填加刚体，使模型落下
		setPatientPos.sickBody.AddComponent<Rigidbody>();
		setPatientPos.sickBody.rigidbody.useGravity = true;
		setPatientPos.sickBody.rigidbody.isKinematic = false;
		setPatientPos.sickBody.rigidbody.drag = 100;	//减少碰撞引起的抖动
		setPatientPos.sickBody.layer = 14;	//被截下的身体部分改变层级，修改颜色材质等功能防止被其他位置响应
		// Moving it under the throw container detaches it from the patient body, so it falls on
		// its own.
		setPatientPos.sickBody.transform.parent = SelectTool.Instance.throwContainer.transform;
		setPatientPos.sickBody.AddComponent<DestroyIfFar>();	//模型与回收相关物体WorldScene下名称为ThrowContainer，WorldScene下名称为ItemContainer
		setPatientPos.sickBody.AddComponent<DestroyIfInvisible>();
		isCutOff = true;
		// Also sets DataManager's isKeyStepFinish flag.
		DataManager.Instance.isKeyStepFinish = true;
	}
}
