using UnityEngine;

/// <summary>
/// Destroys its object once it is far from the main camera.
/// </summary>
public class DestroyIfFar : MonoBehaviour {

	public float farDistance = 50;

	void Update () {
		if (Vector3.Distance(transform.position, Camera.mainCamera.transform.position) > farDistance) {
			Destroy(gameObject);
		}
	}
}
