using UnityEngine;

/// <summary>
/// 可通过手指移动的物体脚本，附在杂物物体上
/// </summary>
public class CanBeMovedByFinger : MonoBehaviour {
	
	/// <summary>
	/// 射线检测容器
	/// </summary>
	Ray ray;
	
	/// <summary>
	/// 射到的物体
	/// </summary>
	RaycastHit hit;
	
	/// <summary>
	/// 上一帧右键位置
	/// </summary>
	Vector3 oldPos;
	
	/// <summary>
	/// 初始化设置，如果没有刚体组件，则加上
	/// </summary>
	void Start () {
		// AddForce below needs a Rigidbody to act on.
		if (gameObject.GetComponent<Rigidbody>() == null) {
			gameObject.AddComponent<Rigidbody>();
		}		
	}
	
	/// <summary>
	/// 检测手势操作，如果手指碰到了该物体，则对物体施加一个力
	/// </summary>
	void Update () {	
		if (UIPlaying.Instance.CanToolUsed && Input.touchCount == 1) {
			ray = Camera.mainCamera.ScreenPointToRay (Input.GetTouch (0).position);
			if (Physics.Raycast (ray, out hit, 100, (1 << 14))) {
				if (hit.transform == transform) {
					Vector3 deltaPos = Input.GetTouch (0).deltaPosition;
					// A screen drag maps to the opposite world X and Z, scaled by 10. For example,
					// a drag of (3, 2) pixels pushes with (-30, 0, -20).
					transform.rigidbody.AddForce ((-deltaPos.x * Vector3.right + -deltaPos.y * Vector3.forward) * 10);	
				}
			}	
		}	
	}
}
