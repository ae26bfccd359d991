using UnityEngine;

/// <summary>
/// Spins its object about its own axis, such as the saw blade.
/// </summary>
public class TurnAround : MonoBehaviour {

	/// <summary>
	/// Degrees a second.
	/// </summary>
	public float speed = 720;

	public Vector3 axis = Vector3.forward;

	void Update () {
		transform.Rotate(axis, speed * Time.deltaTime, Space.Self);
	}
}
