using UnityEngine;

/// <summary>
/// Keeps a tool under the finger in the tool camera's view, at the tool's depth.
/// </summary>
public class ToolMove : MonoBehaviour {

	void Update () {
		if (Input.touchCount != 1) {
			return;
		}
		Camera toolCam = SelectTool.Instance.toolCamera;
		Vector3 screenPos = Input.GetTouch(0).position;
		screenPos.z = toolCam.WorldToScreenPoint(transform.position).z;
		transform.position = toolCam.ScreenToWorldPoint(screenPos);
	}
}
