using UnityEngine;

/// <summary>
/// The level's interface: the patient's health, the level clock and the buttons that the tools use.
/// </summary>
public class UIPlaying : MonoBehaviour {

	public static UIPlaying Instance;

	/// <summary>
	/// The patient's health, and the health lost each second while the patient bleeds.
	/// </summary>
	public float CurHalth;

	public float LoseHealthVal;

	/// <summary>
	/// The camera's pose, the tool and the camera state saved by a tool that moves the camera.
	/// </summary>
	public Vector3 oriCamPos;

	public Vector3 oriCamEuler;

	public int oriToolIndex;

	public bool oriCamPosState;

	public BoxCollider arrowBoxCollider;

	public BoxCollider toolCancelBoxCollider;

	public BoxCollider camMovBtn;

	public GameObject shopBtn;

	public GameObject bloodBagBtn;

	public GameObject superStypticBtn;

	/// <summary>
	/// The tool list.
	/// </summary>
	public UIScrollView scrollView;

	/// <summary>
	/// The defibrillator game.
	/// </summary>
	public GameObject chuChanGame;

	public UILabel completePercentLabel;

	/// <summary>
	/// The tick shown where a step is done.
	/// </summary>
	public GameObject hookGo;

	public bool needAdvice;

	public int adviceIndex;

	/// <summary>
	/// Seconds spent in the level while the clock ran.
	/// </summary>
	public float levelTime;

	bool isTimerRunning;

	bool isBleedingPaused;

	/// <summary>
	/// Tools act only while the level clock runs.
	/// </summary>
	public bool CanToolUsed {
		get { return isTimerRunning; }
	}

	void Awake () {
		Instance = this;
	}

	void Start () {
		StartTimer();
		UpdateAidBtnState();
	}

	void Update () {
		if (!isBleedingPaused) {
			CurHalth -= LoseHealthVal * Time.deltaTime;
		}
		if (isTimerRunning) {
			levelTime += Time.deltaTime;
		}
	}

	public void StartTimer () {
		isTimerRunning = true;
	}

	public void PauseTimer () {
		isTimerRunning = false;
	}

	public void SinglePauseBleeding () {
		isBleedingPaused = true;
	}

	public void SingleStartBleeding () {
		isBleedingPaused = false;
	}

	/// <summary>
	/// The tool cancel button: puts the tool in hand away; with none it does nothing.
	/// </summary>
	public void OnToolCancelBtnClick (ButtonBase btn) {
		if (SelectTool.Instance.curTool == null) {
			return;
		}
		Destroy(SelectTool.Instance.curTool.gameObject);
		SelectTool.Instance.curTool = null;
	}

	/// <summary>
	/// The aid buttons show only while there is one or more of their item.
	/// </summary>
	public void UpdateAidBtnState () {
		bloodBagBtn.active = DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag) > 0;
		superStypticBtn.active = DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic) > 0;
	}

	public void EnableCamMovBtn () {
		camMovBtn.enabled = true;
	}

	public void StartChuChanGame () {
		chuChanGame.active = true;
		AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Electric2);
	}

	public void StopChuChanGame () {
		chuChanGame.active = false;
	}

	public void SetCompletePercentLabel (float percent) {
		completePercentLabel.text = Mathf.RoundToInt(percent * 100) + "%";
	}

	/// <summary>
	/// Shows the tick at a screen point and plays its animation.
	/// </summary>
	public void PlayHookAnimation (Vector3 screenPos) {
		hookGo.active = true;
		hookGo.transform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		hookGo.animation.Play();
	}
}
