using UnityEngine;

/// <summary>
/// On a wrong-operation blood spot: the health lost per second that the spot added.
/// </summary>
public class MarkNum : MonoBehaviour {

	public float num;

	public bool isHammer;
}
