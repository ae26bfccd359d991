/*
 * While one finger is held, casts a ray from the nozzle child through the main camera. A hit plays
 * the spray animation and drains bleeding; a miss stops the animation and restores the bleeding.
 * In amputation cases the coefficient ceof throttles the patient's amputation blood emitter.
 * Otherwise BloodParticleMgr handles the hit point, and WrongBloodMgr is told about every hit and
 * miss. ToolBegin must run before ToolFunction, since it fills operatePos, sprayAni,
 * wrongBloodMgrScript and, for amputations, patientScript.
 */
using UnityEngine;

public class Spray : ToolInterface
{
    public GameObject operatePos;
    private Animation sprayAni;
    private Ray ray;
    private RaycastHit hit;
    public bool canPlayAudio;
    private SetPatientPos patientScript;
    private WrongBloodMgr wrongBloodMgrScript;
    private bool isLowTool;
    public Material lowToolMat;
    /// <summary>
    /// Remaining share of amputation bleeding, from 1 down to 0. It lives on the tool instance and
    /// ResetAmputationBlood does not reset it, so progress carries over between sprays.
    /// </summary>
    private float ceof = 1;

    public override void ToolBegin()
    {
        if (!DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Spray))
        {
            isLowTool = true;
            // Without the Spray shop item the tool runs as a low tool: it gets lowToolMat, and
            // finishing lowers LoseHealthVal by 12 instead of 15.
            transform.GetChild(0).GetComponent<MeshRenderer>().material = lowToolMat;
        }
        operatePos = transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        Transform spraySelfObj = transform.GetChild(0);
        spraySelfObj.localPosition = Vector3.up;
        spraySelfObj.localEulerAngles = new Vector3(340, 320, 102);
        transform.localScale = Vector3.one * 2;

        if (IsAmputationOperate())
        {
            patientScript = SelectTool.Instance.patientBody.GetComponent<SetPatientPos>();
        }
        sprayAni = transform.GetChild(0).GetChild(0).animation;

        if (DataManager.Instance.curLevelIndex < 0 && BloodParticleMgr.Instance != null)
        {
            // When curLevelIndex is negative, the second organ blood position is projected to
            // screen space, then into the UI camera's world space with z flattened, and finally
            // into UITutorial local space for the click gesture.
            Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(BloodParticleMgr.Instance.organBloodList[1].transform.position);
            Vector3 worldBlood = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
            worldBlood.z = 0;
            UITutorial.Instance.SetClickGesture(UITutorial.Instance.transform.InverseTransformPoint(worldBlood), null);
        }
        wrongBloodMgrScript = SelectTool.Instance.wrongOptBloodContainer.GetComponent<WrongBloodMgr>();
        wrongBloodMgrScript.GetAllScripts();
    }

    private bool IsAmputationOperate()
    {
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmLeft_Amputation)
        {
            return true;
        }
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmRight_Amputation)
        {
            return true;
        }
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegLeft_Amputation)
        {
            return true;
        }
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegRight_Amputation)
        {
            return true;
        }
        return false;
    }

    private void SetAmputationBlood(Vector3 pos)
    {
        if (!patientScript.amputationBlood.transform.particleSystem.enableEmission)
        {
            return;
        }
        // Only hits within 3 units of amputationPos count. Each frame takes deltaTime/5 off ceof,
        // so about 5 seconds of steady spraying empty it; at ceof 0.5 the emitter runs at rate 5
        // and the label shows 0.5.
        if (Vector3.Distance(pos, SelectTool.Instance.amputationPos) < 3)
        {
            ceof -= Time.deltaTime / 5;
            if (ceof < 0)
            {
                ceof = 0;
                // Past zero the emitter is switched off, and the guard at the top then makes every
                // later call return early.
                patientScript.amputationBlood.transform.particleSystem.enableEmission = false;
                UIPlaying.Instance.LoseHealthVal -= isLowTool ? 12 : 15;
            }
            else
            {
                patientScript.amputationBlood.transform.particleSystem.emissionRate = 10 * ceof;
            }
            UIPlaying.Instance.SetCompletePercentLabel(1 - ceof);
        }
    }

    private void ResetAmputationBlood()
    {
        if (!patientScript.amputationBlood.transform.particleSystem.enableEmission)
        {
            return;
        }
        // Restores the full rate of 10 while the nozzle points away, but ceof keeps its value, so
        // the next in-range hit drops the rate back to 10*ceof.
        patientScript.amputationBlood.transform.particleSystem.emissionRate = 10;
    }

    public override void ToolFunction()
    {
        if (Input.touchCount == 1)
        {
            ray = ChangeRayFromCam1ToCam2(SelectTool.Instance.toolCamera, Camera.mainCamera, operatePos.transform.position);
            if (Physics.Raycast(ray, out hit))
            {
                if (!sprayAni.isPlaying)
                {
                    sprayAni.Play();
                }
                if (IsAmputationOperate())
                {
                    SetAmputationBlood(hit.point);
                }
                else if (BloodParticleMgr.Instance != null)
                {
                    BloodParticleMgr.Instance.SetBloodCeof(hit.point);
                }
                wrongBloodMgrScript.SetSprayPos(hit.point);
            }
            else
            {
                if (sprayAni.isPlaying)
                {
                    sprayAni.Stop();
                }
                if (IsAmputationOperate())
                {
                    ResetAmputationBlood();
                }
                else if (BloodParticleMgr.Instance != null)
                {
                    BloodParticleMgr.Instance.ResetBloodEmission();
                }
                wrongBloodMgrScript.ResetBloodParticle();
            }
            // Lifting the finger stops the spray and resets the wrong-blood particles even on a
            // hit frame, right after that frame's SetSprayPos.
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                sprayAni.Stop();
                wrongBloodMgrScript.ResetBloodParticle();
            }
        }
        else
        {
            sprayAni.Stop();
        }
    }
}
