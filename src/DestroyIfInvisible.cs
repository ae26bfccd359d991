using UnityEngine;

/// <summary>
/// Destroys its object when no camera sees it any more.
/// </summary>
public class DestroyIfInvisible : MonoBehaviour {

	void OnBecameInvisible () {
		Destroy(gameObject);
	}
}
