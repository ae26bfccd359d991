/*
 * Runs the blood-bag tool. ToolBegin saves the camera state into UIPlaying, pauses bleeding, moves
 * the camera above a point on the patient and readies a detached spray particle. ToolFunction
 * waits for a single finger lift whose ray hits the masked layers, then adds 2000 health, takes
 * one bag from stock and starts a timed coroutine. That coroutine calls ResetPos, which restores
 * the saved camera and UI state; OnDestroy calls ResetPos too, restarts bleeding and destroys the
 * particle. The isUsed flag limits each ToolBegin to one use.
 */
using UnityEngine;
using System.Collections;

public class BloodBag : ToolInterface {
	
	/// <summary>
	/// 血袋喷血的粒子
	/// </summary>
	public GameObject particleObj;
	
	/// <summary>
	/// 判断血袋是否已使用
	/// </summary>
	private bool isUsed;

	/// <summary>
	/// 鼠标射线检测到的物体
	/// </summary>
	private RaycastHit hit;

	/// <summary>
	/// 鼠标射线
	/// </summary>
	private Ray ray;

	/// <summary>
	/// 手术点
	/// </summary>
	public GameObject operatePos;

	/// <summary>
	/// 射线检测用到的layer
	/// </summary>
	private int layerMask = (1 << 12) | (1 << 17) | (1 << 20) | (1 << 21) | (1 << 29);
	
	/// <summary>
	/// 工具初始操作
	/// </summary>
	public override void ToolBegin () {
		//相机镜头运动结束时，固定相机位置
		if (OperationCamMov.Instance != null) {
			// Paired with SetMovBackState(true) in ResetPos.
			OperationCamMov.Instance.SetMovBackState(false);	
		}	
		
		//设置血袋为未使用状态
		isUsed = false;
		
		//播放血袋按摩血管的动画
		GameObject xbGo = transform.Find("XueBao").gameObject;
		// Needs a child named XueBao with a BloodBag clip; PingPong loops the clip forward and
		// back.
		xbGo.animation["BloodBag"].wrapMode = WrapMode.PingPong;
		xbGo.animation.Play();
		
		//设置道具相机位置
		UIPlaying.Instance.SinglePauseBleeding();                  //暂停流血
		// ResetPos later reads the position, angles and isIn state saved here to put the camera
		// back.
		UIPlaying.Instance.oriCamPos = OperationCamMov.Instance.transform.position;
		UIPlaying.Instance.oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
		
		UIPlaying.Instance.oriToolIndex = SelectTool.Instance.ToolIndex;
		UIPlaying.Instance.oriCamPosState = OperationCamMov.Instance.isIn;

		//设置镜头角度和位置
		OperationCamMov.Instance.LockFinger ();		
		// This is the same body-local point that ChuChan uses for its placement, converted to
		// world space with the body's current pose.
		Vector3 toolPos = SelectTool.Instance.patientBody.transform.TransformPoint (SelectTool.Instance.chuChanLocalPos);
		// Sets the camera 7.4 units straight above that point; the (90,180,0) angles then aim it
		// downward.
		OperationCamMov.Instance.transform.position = toolPos + Vector3.up * 7.4f;
		OperationCamMov.Instance.transform.eulerAngles = new Vector3 (90f, 180f, 0);
		// Vector3.Angle is unsigned (0 to 180), so the roll always goes the positive way about
		// local forward; e.g. 30 degrees between the two up vectors rolls the camera 30 degrees.
		float angle = Vector3.Angle (OperationCamMov.Instance.transform.up, SelectTool.Instance.patientBody.transform.up);
		OperationCamMov.Instance.transform.Rotate (Vector3.forward, angle, Space.Self);
		OperationCamMov.Instance.maskGo.active = false;
		
		//设置血袋相机显示
		if (OperationCamMov.Instance.curScence == 0
			|| OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital) {
			// Layer 27 is shown only in scene 0 and BattlefiledHospital; ResetPos clears the same
			// bit.
			Camera.mainCamera.cullingMask |= (1 << 27);	
		}
		UIPlaying.Instance.arrowBoxCollider.enabled = false;
		
		//如果是低配置机型，则不喷血
		if(DataManager.Instance.IsLowPerformance){
			// On low-performance devices the particle is switched off, and ToolFunction also skips
			// emitting.
			particleObj.SetActiveRecursively(false);
		} else {
			//设置喷血
			Camera toolCam = SelectTool.Instance.toolCamera;
			// Places the spray 5 units in front of the tool camera and points it back toward that
			// camera; emission stays off until a valid tap.
			particleObj.transform.position = toolCam.transform.position + toolCam.transform.forward * 5f;
			particleObj.transform.forward = -toolCam.transform.forward;
			particleObj.transform.particleSystem.enableEmission=false;
			// Once detached, the particle is no longer destroyed along with the tool, so OnDestroy
			// destroys it explicitly.
			particleObj.transform.parent=null;			//喷血与血袋脱离关系
		}
		
		ray = new Ray();
	}

	/// <summary>
	/// 工具使用过程
	/// </summary>
	public override void ToolFunction () {
		//判断血袋是否已使用，以及是否触摸屏幕
		if (!isUsed && Input.touchCount == 1) {
			
			//当手指抬起时
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				
				//射线检测，检查是否点中身体
				ray = Camera.mainCamera.ScreenPointToRay (Input.GetTouch (0).position);
				// Only a finger lift counts; the ray runs 100 units from the main camera against
				// layers 12, 17, 20, 21 and 29. A lift that hits none of them leaves isUsed false,
				// so the player can tap again.
				if (Physics.Raycast (ray, out hit, 100, layerMask)) {	
					if(!DataManager.Instance.IsLowPerformance){					
						//喷血
						particleObj.transform.particleSystem.enableEmission=true;
						// Besides enabling emission, Emit(20) fires an immediate burst of 20
						// particles.
						particleObj.transform.particleSystem.Emit(20);
					}
					//已使用，禁止用指头移动血袋
					isUsed = true;
					// With ToolMove disabled the bag can no longer be dragged; a missing component
					// is tolerated.
					ToolMove tm = transform.GetComponent<ToolMove>();
					if (tm != null) 	tm.enabled = false;					
					
					//增加血量
					UIPlaying.Instance.CurHalth += 2000;
					// Uses up one bag. Because isUsed is now true, this and the +2000 health
					// happen at most once per ToolBegin.
					DataManager.Instance.SetToolNum(DataManager.ShopToolType.BloodBag,-1);
					UIPlaying.Instance.UpdateAidBtnState();											
					//喷血时间结束后，延时恢复相机位置
					float delay = DataManager.Instance.IsLowPerformance ? 2 : 5;
					// Waits 5 s for the spray, or 2 s on low-performance devices where there is
					// none, before restoring the camera.
					StartCoroutine(DelayToMovBack(delay));
				}
			}
		}		
	}
	
	/// <summary>
	/// Undoes ToolBegin's camera and UI changes; it runs from DelayToMovBack and again from
	/// OnDestroy.
	/// </summary>
	private void ResetPos() {
		//相机镜头运动结束的回调设置
		if (OperationCamMov.Instance != null) {
			OperationCamMov.Instance.SetMovBackState(true);	
		}
		
		//相机位置恢复
		if(UIPlaying.Instance != null){
			UIPlaying.Instance.OnToolCancelBtnClick(null);
			
			OperationCamMov.Instance.LockFinger();
			OperationCamMov.Instance.isIn = UIPlaying.Instance.oriCamPosState;
			OperationCamMov.Instance.transform.position = UIPlaying.Instance.oriCamPos;
			OperationCamMov.Instance.transform.eulerAngles = UIPlaying.Instance.oriCamEuler;			
			//相机运动结束响应
			UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
			// Exactly one branch runs: SetMaskAvalaible when the saved isIn was true, otherwise
			// UnlockFinger.
			if (UIPlaying.Instance.oriCamPosState) {
				OperationCamMov.Instance.SetMaskAvalaible();
			} else {
				OperationCamMov.Instance.UnlockFinger();
			}
				
			UIPlaying.Instance.arrowBoxCollider.enabled = true;
			UIPlaying.Instance.EnableCamMovBtn();
		
			//设置障碍物识别
			if (OperationCamMov.Instance.curScence == 0
				|| OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital) {
				Camera.mainCamera.cullingMask &= ~(1 << 27);
			}
			
			//开启计时器
			UIPlaying.Instance.StartTimer();
			UIPlaying.Instance.scrollView.enabled = true;
			
			//由于是通过点击返回按钮的消息调用ResetCam，所以必须变换标志。
			UIPlaying.Instance.OnToolCancelBtnClick(null);
			UIPlaying.Instance.UpdateAidBtnState();
		}		
	}
	
	/// <summary>
	/// 延时执行相机位置恢复
	/// </summary>
	private IEnumerator DelayToMovBack(float delay){
		yield return new WaitForSeconds(delay);
		// The coroutine belongs to this component, so if the tool is destroyed before the delay
		// ends, only OnDestroy's ResetPos runs.
		ResetPos();
	}
	
	/// <summary>
	/// 工具销毁时的处理
	/// </summary>
	private void OnDestroy () {
		ResetPos();	
		if (UIPlaying.Instance != null) {
			// Restarts the bleeding that ToolBegin paused.
			UIPlaying.Instance.SingleStartBleeding();
			UIPlaying.Instance.arrowBoxCollider.enabled=true;
		}
		//销毁喷血
		Object.Destroy(particleObj);
	}
}
