/*
 * Syringe tool that fills an injection progress value from 0 to 1 and mirrors it on the plunger
 * and medicine models. ToolFunction starts an injection when one finger holds the tip over a
 * target without drifting far from where it touched down. From then on the Medicine setter
 * advances about a third per second. When the value passes 1, the setter finishes the shot: it
 * unlocks input, cancels the tool, marks the anesthesia point and advances tutorial or advice
 * state. Any miss, or a lift before the start, resets progress to 0.
 */
using UnityEngine;

public class Syrine : ToolInterface
{
    public GameObject operatePos;
    public GameObject medicine;
    public GameObject tuijinGo;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 tuijinStartPos;
    private Vector3 tuijinTargetPos;
    private float medicineCeof;
    /// <summary>
    /// Once this is true the Medicine setter ignores every write, so a reset must clear it first,
    /// as ToolFunction does.
    /// </summary>
    private bool injectFinish;
    private bool isLowTool;
    private Vector3 localPos;
    private bool startInjection;
    private bool hasSetGesture;
    private Vector3 touchStartPos;

    private float Medicine
    {
        get
        {
            return medicineCeof;
        }

        set
        {
            if (injectFinish)
            {
                return;
            }
            // Crossing 1 runs the finish steps once, after which injectFinish blocks all further
            // writes. The tutorial step advances only when the hit lies within 1 unit of
            // tutorialPos.
            if (value > 1)
            {
                value = 1;
                startInjection = false;
                if (OperationCamMov.Instance != null && DataManager.Instance.curLevelIndex >= 0)
                {
                    OperationCamMov.Instance.UnlockFinger();
                    OperationCamMov.Instance.UnlockTwoFinger();
                }
                if (UIPlaying.Instance != null)
                {
                    UIPlaying.Instance.OnToolCancelBtnClick(null);
                }
                transform.GetComponent<ToolMove>().enabled = true;
                Vector3 pos = SelectTool.Instance.toolCamera.WorldToScreenPoint(operatePos.transform.position);
                pos.z = 0;
                UIPlaying.Instance.PlayHookAnimation(pos);
                injectFinish = true;
                SelectTool.Instance.SetAnethesiaPos(hit.point);

                if (DataManager.Instance.curLevelIndex < 0 && Vector3.Distance(hit.point, SelectTool.Instance.tutorialPos) < 1)
                {
                    UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.SelectKnife);
                    UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectKnife;
                }
                if (UIPlaying.Instance.needAdvice)
                {
                    UIPlaying.Instance.adviceIndex = 2;
                }
            }
            else if (value < 0)
            {
                value = 0;
            }
            // Label updates skip values near zero, so resets to 0 leave the label untouched.
            if (value > 0.001f)
            {
                UIPlaying.Instance.SetCompletePercentLabel(value);
            }
            medicineCeof = value;
            SetMedicine(medicineCeof);
        }
    }

    public override void ToolBegin()
    {
        // With NeedleA equipped the tool is not low and only the first child of medicine is shown;
        // without it the medicine object itself is shown and its first child hidden. Low
        // performance hides the whole hierarchy either way.
        if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.NeedleA))
        {
            isLowTool = false;
            if (!DataManager.Instance.IsLowPerformance)
            {
                medicine.active = false;
                medicine.transform.GetChild(0).gameObject.active = true;
            }
            else
            {
                medicine.SetActiveRecursively(false);
            }
        }
        else
        {
            isLowTool = true;
            if (!DataManager.Instance.IsLowPerformance)
            {
                medicine.active = true;
                medicine.transform.GetChild(0).gameObject.active = false;
            }
            else
            {
                medicine.SetActiveRecursively(false);
            }
        }
        tuijinStartPos = Vector3.forward * -1;
        tuijinTargetPos = Vector3.forward * -0.2f;
        // The plunger range has to be set before this write, because the setter calls SetMedicine
        // with it.
        Medicine = 0;
        injectFinish = false;
        if (DataManager.Instance.curLevelIndex < 0)
        {
            Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(SelectTool.Instance.TutorialScreenPos);
            localPos = UITutorial.Instance.transform.InverseTransformPoint(worldPos);
            localPos.z = 0;
            if (UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
            {
                UITutorial.Instance.SetClickGesture(localPos, null);
            }
        }
    }

    public override void ToolSelfFunction()
    {
        ToolFunction();
    }

    public override void ToolFunction()
    {
        if (Input.touchCount == 1 && !startInjection)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                touchStartPos = Input.touches[0].position;
            }
            ray = ChangeRayFromCam1ToCam2(SelectTool.Instance.toolCamera, Camera.mainCamera, operatePos.transform.position);
            // Injection starts only if the tip ray hits layer 12 or 21 within 100 units and the
            // finger stays under Screen.width/8 pixels from its touch-down point; that is integer
            // division, giving 135 on a screen 1080 pixels wide.
            if (Physics.Raycast(ray, out hit, 100, (1 << 12) | (1 << 21))
                && Vector3.Distance(Input.touches[0].position, touchStartPos) < Screen.width / 8)
            {
                startInjection = true;
                if (OperationCamMov.Instance != null)
                {
                    OperationCamMov.Instance.LockFinger();
                    OperationCamMov.Instance.LockTwoFinger();
                    transform.GetComponent<ToolMove>().enabled = false;
                }
                hasSetGesture = true;
                if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
                {
                    UITutorial.Instance.HideGesture();
                }
            }
            else
            {
                injectFinish = false;
                Medicine = 0;
                if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
                {
                    UITutorial.Instance.SetClickGesture(localPos, null);
                }
            }
        }
        else if (!startInjection)
        {
            injectFinish = false;
            Medicine = 0;
        }
        else if (!hasSetGesture)
        {
            hasSetGesture = true;
            if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
            {
                UITutorial.Instance.SetClickGesture(localPos, null);
            }
        }
        if (startInjection)
        {
            // Once started, this runs every frame whatever the touches do. About 3 seconds fill
            // the value: after 1.5 seconds it is 0.5.
            Medicine += Time.deltaTime / 3;
        }
    }

    protected override bool IsRightOperate()
    {
        // Right and bad operations are exact complements, decided only by the layer of the hit
        // object.
        return hit.transform.gameObject.layer == 12;
    }

    protected override bool IsBadOperate()
    {
        return hit.transform.gameObject.layer != 12;
    }

    protected override void RightOptPunish()
    {
        // A low tool costs 50 health and 5 LoseHealthVal here and a NeedleA tool 10 and 2;
        // WrongOptPunish costs more, 100 and 10 for a low tool and 25 and 5 for a NeedleA tool.
        UIPlaying.Instance.CurHalth -= isLowTool ? 50 : 10;
        UIPlaying.Instance.LoseHealthVal += isLowTool ? 5 : 2;
    }

    protected override void WrongOptPunish()
    {
        UIPlaying.Instance.CurHalth -= isLowTool ? 100 : 25;
        UIPlaying.Instance.LoseHealthVal += isLowTool ? 10 : 5;
    }

    private void SetMedicine(float ceof)
    {
        Vector3 pos = medicine.transform.localScale;
        // Plunger z runs from -1 to -0.2, and the medicine height shrinks by half the plunger's
        // travel, anchored at 0.65. At ceof 0.5 the plunger is at -0.6, scale y is 0.2 and
        // position z is 0.45; at 1, scale y reaches 0.
        tuijinGo.transform.localPosition = Vector3.Lerp(tuijinStartPos, tuijinTargetPos, ceof);
        pos.y = 0.4f - (tuijinGo.transform.localPosition.z - tuijinStartPos.z) / 2;
        medicine.transform.localScale = pos;
        pos = Vector3.forward * (0.65f - pos.y);
        medicine.transform.localPosition = pos;
    }
}
