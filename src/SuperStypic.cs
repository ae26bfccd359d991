/*
 * Single-use tool that, after one tap on a valid target, sets LoseHealthVal to 0 and then hands
 * control back to the normal camera. ToolBegin pauses bleeding, stores the camera pose, tool index
 * and isIn in UIPlaying, and moves the camera above the chuChan point. ToolFunction waits for one
 * finger to lift over a hit within layerMask, plays the burst, adjusts the SuperStyptic count and
 * starts DelayToMovBack, which calls ResetPos to restore what ToolBegin saved. OnDestroy restarts
 * bleeding and also runs ResetPos, so those steps repeat when the tool is removed after use.
 */
using System.Collections;
using UnityEngine;

public class SuperStypic : ToolInterface
{
    public GameObject particleObj;
    /// <summary>
    /// Set on the first successful tap so that ToolFunction ignores every later touch.
    /// </summary>
    private bool isUsed;
    private RaycastHit hit;
    private Ray ray;

    public GameObject operatePos;
    private int layerMask = (1 << 12) | (1 << 17) | (1 << 20) | (1 << 21) | (1 << 29);

    public override void ToolBegin()
    {
        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.SetMovBackState(false);
        }
        if (UITutorial.Instance != null)
        {
            if (DataManager.Instance.isShowSuperStypicTutorial)
            {
                UIPlaying.Instance.toolCancelBoxCollider.enabled = false;
            }
            UITutorial.Instance.HideGesture();
            UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.Null;
            UITutorial.Instance.backBtn.active = false;
            UITutorial.Instance.SetClickGesture(Vector3.zero, null);
        }

        // Bleeding paused here resumes through SingleStartBleeding in OnDestroy.
        UIPlaying.Instance.SinglePauseBleeding();

        UIPlaying.Instance.oriCamPos = OperationCamMov.Instance.transform.position;
        UIPlaying.Instance.oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        UIPlaying.Instance.oriToolIndex = SelectTool.Instance.ToolIndex;
        UIPlaying.Instance.oriCamPosState = OperationCamMov.Instance.isIn;
        OperationCamMov.Instance.LockFinger();
        Vector3 chuChanPos = SelectTool.Instance.patientBody.transform.TransformPoint(SelectTool.Instance.chuChanLocalPos);
        // The camera goes 7.4 units above the chuChan point with a straight-down view; the values
        // saved just above let ResetPos put it back.
        OperationCamMov.Instance.transform.position = chuChanPos + Vector3.up * 7.4f;
        OperationCamMov.Instance.transform.eulerAngles = new Vector3(90, 180, 0);

        // 调整相机与小猪模型对齐
        float angle = Vector3.Angle(OperationCamMov.Instance.transform.up, SelectTool.Instance.patientBody.transform.up);
        // Vector3.Angle is unsigned, from 0 to 180, so this rotation always turns in the positive
        // direction about the camera's forward axis.
        OperationCamMov.Instance.transform.Rotate(Vector3.forward, angle, Space.Self);

        // 调整超级止血钳的大小
        transform.localScale = Vector3.one * 1.5f;

        OperationCamMov.Instance.maskGo.active = false;
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.PigFive
            || OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
        {
            // Layer 27 is shown only in these two scenes, and ResetPos removes it again.
            Camera.mainCamera.cullingMask |= 1 << 27;
        }
        UIPlaying.Instance.arrowBoxCollider.enabled = false;
        if (DataManager.Instance.IsLowPerformance)
        {
            particleObj.SetActiveRecursively(false);
        }
        else
        {
            Camera toolCam = SelectTool.Instance.toolCamera;
            particleObj.transform.position = toolCam.transform.position + toolCam.transform.forward * 5;
            particleObj.transform.forward = -toolCam.transform.forward;
            particleObj.transform.particleSystem.enableEmission = false;
            // The particles sit 5 units in front of the tool camera, face it and are unparented,
            // so they stay put when the tool moves; for the same reason OnDestroy destroys them
            // explicitly.
            particleObj.transform.parent = null;
        }
        ray = new Ray();
    }

    public override void ToolFunction()
    {
        if (!isUsed && Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                ray = Camera.mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
                // Only the lift of a single finger counts, and the ray from the main camera
                // reaches at most 100 units against layerMask.
                if (Physics.Raycast(ray, out hit, 100, layerMask))
                {
                    #region 播放各种break特效
                    if (!DataManager.Instance.IsLowPerformance)
                    {
                        particleObj.transform.particleSystem.enableEmission = true;
                        particleObj.transform.particleSystem.Emit(20);
                    }

                    #endregion
                    UIPlaying.Instance.LoseHealthVal = 0;
                    #region 执行break功能
                    if (!DataManager.Instance.isShowSuperStypicTutorial)
                    {
                        DataManager.Instance.SetToolNum(DataManager.ShopToolType.SuperStyptic, -1);
                    }
                    else
                    {
                        // Normal use spends one charge; while the tutorial flag is set, SetToolNum
                        // gets 3 instead.
                        DataManager.Instance.SetToolNum(DataManager.ShopToolType.SuperStyptic, 3);
                    }
                    isUsed = true;
                    var move = transform.GetComponent<ToolMove>();
                    if (move != null)
                    {
                        move.enabled = false;
                    }
                    DataManager.Instance.isShowSuperStypicTutorial = false;
                    DataManager.Instance.HasShowSuperStypicTutorial = true;
                    // Restoration waits 2 seconds on low performance devices, where no particles
                    // play, and 5 seconds otherwise.
                    float delay = DataManager.Instance.IsLowPerformance ? 2 : 5;
                    StartCoroutine(DelayToMovBack(delay));
                    if (UITutorial.Instance != null && DataManager.Instance.isShowSuperStypicTutorial)
                    {
                        UITutorial.Instance.HideGesture();
                    }
                    #endregion
                }
            }
        }
    }

    private IEnumerator DelayToMovBack(float delay)
    {
        yield return new WaitForSeconds(delay);
        ResetPos();
    }

    private void ResetPos()
    {
        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.SetMovBackState(true);
        }
        if (UIPlaying.Instance != null)
        {
            #region 重置UI面板
            UIPlaying.Instance.OnToolCancelBtnClick(null);
            OperationCamMov.Instance.LockFinger();
            OperationCamMov.Instance.isIn = UIPlaying.Instance.oriCamPosState;
            // Puts back the camera pose and isIn stored by ToolBegin.
            OperationCamMov.Instance.transform.position = UIPlaying.Instance.oriCamPos;
            OperationCamMov.Instance.transform.eulerAngles = UIPlaying.Instance.oriCamEuler;
            UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
            // With the saved isIn true the mask is enabled and the finger lock from just above
            // stays on; otherwise the fingers are unlocked.
            if (UIPlaying.Instance.oriCamPosState)
            {
                OperationCamMov.Instance.SetMaskAvalaible();
            }
            else
            {
                OperationCamMov.Instance.UnlockFinger();
            }
            UIPlaying.Instance.arrowBoxCollider.enabled = true;
            UIPlaying.Instance.EnableCamMovBtn();
            #endregion

            #region 重置整体渲染问题
            // 超级止血带特效遮罩层
            if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.PigFive
            || OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
            {
                Camera.mainCamera.cullingMask &= ~(1 << 27);
            }
            #endregion

            UIPlaying.Instance.StartTimer();
            UIPlaying.Instance.scrollView.enabled = true;
            UIPlaying.Instance.OnToolCancelBtnClick(null);
            UIPlaying.Instance.UpdateAidBtnState();
        }
    }

    private void OnDestroy()
    {
        if (UITutorial.Instance != null)
        {
            UITutorial.Instance.HideGesture();
        }
        if (UIPlaying.Instance != null)
        {
            UIPlaying.Instance.SingleStartBleeding();
            UIPlaying.Instance.arrowBoxCollider.enabled = true;
        }
        ResetPos();
        // ToolBegin unparented particleObj unless performance was low, so it has to be destroyed
        // on its own.
        Destroy(particleObj);
    }
}
