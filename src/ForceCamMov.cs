using UnityEngine;

/// <summary>
/// A camera move forced on the player. ChuChan only declares one.
/// </summary>
public class ForceCamMov : MonoBehaviour {
}
