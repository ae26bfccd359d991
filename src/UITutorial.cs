using UnityEngine;

/// <summary>
/// The tutorial level's guide: highlighted buttons, the pointing hand and the nurse's words.
/// </summary>
public class UITutorial : MonoBehaviour {

	public enum DisplayBtnType {
		CTGame
	}

	public enum GestureType {
		Null
	}

	public enum LabelTextType {
		ChuChanRule,
		SelectKnife
	}

	public enum TutorialStep {
		Null,
		ChuChanRule,
		SelectKnife,
		SelectSyrine
	}

	public static UITutorial Instance;

	public GameObject backBtn;

	public TutorialStep curTutorialStep;

	/// <summary>
	/// The highlight of each DisplayBtnType's button.
	/// </summary>
	public GameObject[] highLightBtns;

	/// <summary>
	/// The pointing hand.
	/// </summary>
	public GameObject gesture;

	public UILabel nurseLabel;

	/// <summary>
	/// The nurse's text for each LabelTextType, from the scene.
	/// </summary>
	public string[] nurseTexts;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Highlights the button of that type alone; GestureType.Null shows no gesture.
	/// </summary>
	public void ShowHighLightBtn (DisplayBtnType btnType, GestureType gestureType) {
		for (int i = 0; i < highLightBtns.Length; ++i) {
			highLightBtns[i].active = i == (int)btnType;
		}
		if (gestureType == GestureType.Null) {
			HideGesture();
		}
	}

	public void ShowNurseLabel (LabelTextType type) {
		nurseLabel.text = nurseTexts[(int)type];
	}

	/// <summary>
	/// Shows the pointing hand at localPos under parent, or under the tutorial when parent is null.
	/// </summary>
	public void SetClickGesture (Vector3 localPos, Transform parent) {
		gesture.transform.parent = parent != null ? parent : transform;
		gesture.transform.localPosition = localPos;
		gesture.active = true;
	}

	public void HideGesture () {
		gesture.active = false;
	}
}
