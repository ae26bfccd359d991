using UnityEngine;

/// <summary>
/// Base of every operating tool: SelectTool begins it when it is taken, then each frame calls
/// ToolFunction while a finger is down and ToolSelfFunction otherwise.
/// </summary>
public abstract class ToolInterface : MonoBehaviour {

	/// <summary>
	/// While set, the next right or bad operation is scored; scoring clears it, so a take is scored once.
	/// </summary>
	protected bool canLoseOnece;

	public virtual void ToolBegin () { }

	public virtual void ToolFunction () { }

	public virtual void ToolSelfFunction () { }

	protected virtual bool IsRightOperate () {
		return false;
	}

	protected virtual bool IsBadOperate () {
		return false;
	}

	protected virtual void RightOptPunish () { }

	protected virtual void WrongOptPunish () { }

	/// <summary>
	/// Scores the current operation once per take: a right one before a bad one.
	/// </summary>
	protected void CheckOperate () {
		if (!canLoseOnece) {
			return;
		}
		if (IsRightOperate()) {
			RightOptPunish();
			canLoseOnece = false;
		} else if (IsBadOperate()) {
			WrongOptPunish();
			canLoseOnece = false;
		}
	}

	/// <summary>
	/// The ray of cam2 through the screen point where cam1 sees pos: a tool seen by the tool camera
	/// acts on what the main camera sees under it.
	/// </summary>
	protected Ray ChangeRayFromCam1ToCam2 (Camera cam1, Camera cam2, Vector3 pos) {
		return cam2.ScreenPointToRay(cam1.WorldToScreenPoint(pos));
	}
}
