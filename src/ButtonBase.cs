using UnityEngine;

/// <summary>
/// A button of the interface: NGUI's press message clicks it.
/// </summary>
public class ButtonBase : MonoBehaviour {

	public delegate void ClickHandler (ButtonBase btn);

	public ClickHandler OnClick;

	/// <summary>
	/// The button works once only.
	/// </summary>
	bool isClickOnce;

	/// <summary>
	/// The button shrinks while it is pressed.
	/// </summary>
	bool isScaleOnPress = true;

	/// <summary>
	/// The button clicks when the press is released, else when it begins.
	/// </summary>
	bool isClickOnRelease = true;

	bool hasClicked;

	Vector3 oriScale;

	public void Init (bool clickOnce, bool scaleOnPress, bool clickOnRelease) {
		isClickOnce = clickOnce;
		isScaleOnPress = scaleOnPress;
		isClickOnRelease = clickOnRelease;
	}

	/// <summary>
	/// NGUI's press message.
	/// </summary>
	void OnPress (bool isPressed) {
		if (isScaleOnPress) {
			if (isPressed) {
				oriScale = transform.localScale;
				transform.localScale = oriScale * 0.9f;
			} else {
				transform.localScale = oriScale;
			}
		}
		if (isPressed == isClickOnRelease || (isClickOnce && hasClicked) || OnClick == null) {
			return;
		}
		hasClicked = true;
		OnClick(this);
	}
}
