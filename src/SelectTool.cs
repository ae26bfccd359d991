using UnityEngine;

/// <summary>
/// The operating room's tool selection and the scene points that the tools work on.
/// </summary>
public class SelectTool : MonoBehaviour {

	public static SelectTool Instance;

	public GameObject patientBody;

	/// <summary>
	/// Where the defibrillator sits on the patient, in the patient's local space; the blood bag and
	/// the super styptic look down on the same place.
	/// </summary>
	public Vector3 chuChanLocalPos;

	public Vector3 chuChanLocalEuler;

	public Camera mainCamera;

	/// <summary>
	/// The camera in whose view the tools hang.
	/// </summary>
	public Camera toolCamera;

	public GameObject wrongOptBloodPrb;

	public GameObject wrongOptBloodContainer;

	/// <summary>
	/// Parent of the loose pieces that a finger can throw.
	/// </summary>
	public GameObject throwContainer;

	public Vector3 amputationPos;

	public Vector3 tutorialPos;

	/// <summary>
	/// One prefab per tool, in the toolbar's order.
	/// </summary>
	public GameObject[] toolPrbs;

	/// <summary>
	/// How far in front of the tool camera a taken tool hangs.
	/// </summary>
	public float toolDistance = 10;

	public int ToolIndex;

	/// <summary>
	/// The tool in hand, null while none is taken.
	/// </summary>
	public ToolInterface curTool;

	public Vector3 anethesiaPos;

	public Vector3 TutorialScreenPos {
		get { return mainCamera.WorldToScreenPoint(tutorialPos); }
	}

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// The toolbar takes tool index: the tool in hand is put away and the new one begins.
	/// </summary>
	public void TakeTool (int index) {
		UIPlaying.Instance.OnToolCancelBtnClick(null);
		ToolIndex = index;
		GameObject toolGo = Instantiate(toolPrbs[index]) as GameObject;
		toolGo.transform.position = toolCamera.transform.position + toolCamera.transform.forward * toolDistance;
		curTool = toolGo.GetComponent<ToolInterface>();
		curTool.ToolBegin();
	}

	/// <summary>
	/// Runs after the tools have followed the finger in Update.
	/// </summary>
	void LateUpdate () {
		if (curTool == null) {
			return;
		}
		if (Input.touchCount > 0 && UIPlaying.Instance.CanToolUsed) {
			curTool.ToolFunction();
		} else {
			curTool.ToolSelfFunction();
		}
	}

	public void SetAnethesiaPos (Vector3 pos) {
		anethesiaPos = pos;
	}
}
