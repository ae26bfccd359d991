using UnityEngine;

/// <summary>
/// The main camera over the operation: one finger pans it and two fingers zoom it, unless a tool
/// holds it still.
/// </summary>
public class OperationCamMov : MonoBehaviour {

	public enum ScenceName {
		PigFive = 0,
		BattlefiledHospital
	}

	public static OperationCamMov Instance;

	/// <summary>
	/// The camera is in, close over the operation, where one finger does not pan it.
	/// </summary>
	public bool isIn;

	/// <summary>
	/// The mask shown over the scene while the camera is in.
	/// </summary>
	public GameObject maskGo;

	public ScenceName curScence;

	public float panSpeed = 0.02f;

	public float zoomSpeed = 0.02f;

	bool isFingerLocked;

	bool isTwoFingerLocked;

	/// <summary>
	/// False while a tool fixes the camera.
	/// </summary>
	bool canMovBack = true;

	void Awake () {
		Instance = this;
	}

	void Start () {
		if (isIn) {
			LockFinger();
		}
	}

	void Update () {
		if (!canMovBack) {
			return;
		}
		if (Input.touchCount == 1 && !isFingerLocked) {
			Vector3 delta = Input.GetTouch(0).deltaPosition;
			transform.position = transform.position - (transform.right * delta.x + transform.up * delta.y) * panSpeed;
		} else if (Input.touchCount == 2 && !isTwoFingerLocked) {
			Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
			float oldDistance = Vector3.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
			float zoom = Vector3.Distance(a.position, b.position) - oldDistance;
			transform.position = transform.position + transform.forward * zoom * zoomSpeed;
		}
	}

	public void LockFinger () {
		isFingerLocked = true;
	}

	public void UnlockFinger () {
		isFingerLocked = false;
	}

	public void LockTwoFinger () {
		isTwoFingerLocked = true;
	}

	public void UnlockTwoFinger () {
		isTwoFingerLocked = false;
	}

	public void SetMovBackState (bool state) {
		canMovBack = state;
	}

	public void SetMaskAvalaible () {
		maskGo.active = true;
	}
}
