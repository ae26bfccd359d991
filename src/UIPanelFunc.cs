using UnityEngine;

/// <summary>
/// Base of the interface's panels: starts the panel, sets its depth and scales it in.
/// </summary>
public abstract class UIPanelFunc : MonoBehaviour {

	/// <summary>
	/// The panel's own UIPanel depth.
	/// </summary>
	public int Depth {
		get { return GetComponent<UIPanel>().depth; }
		set {
			GetComponent<UIPanel>().depth = value;
			OnPanelDepthSet();
		}
	}

	void Start () {
		PanelStart();
	}

	protected virtual void PanelStart () { }

	protected virtual void InitAllButton () { }

	protected virtual void OnPanelDepthSet () { }

	/// <summary>
	/// Scales the panel in from nothing.
	/// </summary>
	protected void StartTweenScale (float duration) {
		TweenScale tween = GetComponent<TweenScale>();
		if (tween == null) {
			tween = gameObject.AddComponent<TweenScale>();
		}
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	/// <summary>
	/// The button on go, which gets one if it has none.
	/// </summary>
	protected ButtonBase InitSingleButton (GameObject go) {
		ButtonBase btn = go.GetComponent<ButtonBase>();
		if (btn == null) {
			btn = go.AddComponent<ButtonBase>();
		}
		return btn;
	}
}
