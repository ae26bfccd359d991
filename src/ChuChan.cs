/*
 * Runs the defibrillator tool. ToolBegin moves the tool to a fixed pose on the patient, starts the
 * UIPlaying defibrillation game and updates the tutorial when one is shown. It also saves the
 * camera state and points the camera down at the tool. OnDisable stops the game and the
 * S_Electric2 sound, and OnDestroy calls ResetPos to restore the saved camera and UI state and
 * restart bleeding. On destruction Unity calls OnDisable before OnDestroy, so the game stops
 * before the camera is restored.
 */
using UnityEngine;

/// <summary>
/// 除颤器，附着物体为WorldScene下名称为Chuchanji物体的子物体
/// </summary>
public class ChuChan: ToolInterface {
	private ForceCamMov forceMov;
	
	/// <summary>
	/// 工具使用初始操作
	/// </summary>
	public override void ToolBegin()
    {
        //相机镜头运动结束时，固定相机位置
        if (OperationCamMov.Instance != null) {
            OperationCamMov.Instance.SetMovBackState(false);
        }

        //设置除颤器位置
        SetChuChanPos();
		//开始做除颤游戏
		UIPlaying.Instance.StartChuChanGame();	
		
		//如果是教学关，隐藏方向
		if (UITutorial.Instance != null) {
			// While the AED tutorial flag is set, the cancel button's collider is turned off, so
			// the tool cannot be cancelled from that button.
			if(DataManager.Instance.isShowAEDTutorial){
				UIPlaying.Instance.toolCancelBoxCollider.enabled=false;
			}
			UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.CTGame, UITutorial.GestureType.Null);			
			UITutorial.Instance.backBtn.active = true;
			UITutorial.Instance.HideGesture();
			UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.ChuChanRule);
			// Moves the tutorial to the ChuChanRule step, matching the nurse label shown just
			// above.
			UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.ChuChanRule;
		}
		
		//设置道具相机位置
		UIPlaying.Instance.oriCamPos = OperationCamMov.Instance.transform.position;
		UIPlaying.Instance.oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
		UIPlaying.Instance.oriToolIndex = SelectTool.Instance.ToolIndex;
		UIPlaying.Instance.oriCamPosState = OperationCamMov.Instance.isIn;
		
		//设置镜头角度和位置
		UIPlaying.Instance.SinglePauseBleeding();			//暂停流血
		OperationCamMov.Instance.LockFinger ();
		// The camera goes 7.4 units above the tool, which SetChuChanPos has just placed, and is
		// then rolled by the unsigned angle between its up and the body's up.
		OperationCamMov.Instance.transform.position = transform.position + Vector3.up * 7.4f;
		OperationCamMov.Instance.transform.localEulerAngles = new Vector3 (90f, 180f, 0);
		float angle = Vector3.Angle (OperationCamMov.Instance.transform.up, SelectTool.Instance.patientBody.transform.up);
		OperationCamMov.Instance.transform.Rotate (Vector3.forward, angle, Space.Self);
		OperationCamMov.Instance.maskGo.active = false;		
		UIPlaying.Instance.arrowBoxCollider.enabled = false;
		
		//设置相机显示
		if (OperationCamMov.Instance.curScence == 0
			|| OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital) {
			Camera.mainCamera.cullingMask |= (1 << 27);
		}
	}
	
	/// <summary>
	/// 设置除颤器位置
	/// </summary>
	private void SetChuChanPos(){
		// Parenting to the body, setting the local pose from SelectTool and then unparenting gives
		// the tool that body-relative pose in world space. After the unparent it no longer follows
		// the body.
		transform.parent=SelectTool.Instance.patientBody.transform;
		transform.localPosition=SelectTool.Instance.chuChanLocalPos;
		transform.localEulerAngles=SelectTool.Instance.chuChanLocalEuler;
		transform.parent = null;					
	}
	
	/// <summary>
	/// 销毁时恢复到相机前的状态
	/// </summary>
	private void ResetPos() {		
		//相机镜头运动结束的回调设置
		if (OperationCamMov.Instance != null) {
			OperationCamMov.Instance.SetMovBackState(true);	
		} else {
			// Without the camera singleton, nothing is restored.
			return;	
		}		
		
		//相机位置恢复
		if(UIPlaying.Instance != null){
			UIPlaying.Instance.OnToolCancelBtnClick(null);
			
			OperationCamMov.Instance.LockFinger();
			OperationCamMov.Instance.isIn = UIPlaying.Instance.oriCamPosState;
		    OperationCamMov.Instance.transform.position = UIPlaying.Instance.oriCamPos;
			OperationCamMov.Instance.transform.eulerAngles = UIPlaying.Instance.oriCamEuler;			
						
			UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
			if (UIPlaying.Instance.oriCamPosState) {
				OperationCamMov.Instance.SetMaskAvalaible();
			} else {
				OperationCamMov.Instance.UnlockFinger();
			}
			UIPlaying.Instance.arrowBoxCollider.enabled = true;
			UIPlaying.Instance.EnableCamMovBtn();			
			
			if (OperationCamMov.Instance.curScence == 0
				|| OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital) {
				// Clears layer 27, which ToolBegin added for the same two scenes.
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
	/// 工具销毁前的操作
	/// </summary>
	private void OnDestroy(){
		ResetPos();
		if (UIPlaying.Instance != null) {
			UIPlaying.Instance.arrowBoxCollider.enabled=true;
			// Restarts the bleeding paused in ToolBegin.
			UIPlaying.Instance.SingleStartBleeding ();
		}
	}
	
	/// <summary>
	/// 销毁之前的操作
	/// </summary>
	private void OnDisable(){
		//停止做除颤器的游戏
		if (UIPlaying.Instance != null) {		
			// OnDisable also runs when the tool is only deactivated, so the game and sound stop
			// then too.
			UIPlaying.Instance.StopChuChanGame();
		}
		AudioManager.Instance.StopSound(AudioManager.AudioType.S_Electric2);
		
	}
}
