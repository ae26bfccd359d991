using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's organ bleedings, which the spray slows while it aims at them.
/// </summary>
public class BloodParticleMgr : MonoBehaviour {

	/// <summary>
	/// How near the spray must aim to slow a bleeding.
	/// </summary>
	const float sprayRange = 3;

	public static BloodParticleMgr Instance;

	public List<GameObject> organBloodList;

	List<float> fullRates = new List<float>();

	void Awake () {
		Instance = this;
	}

	void Start () {
		foreach (GameObject blood in organBloodList) {
			fullRates.Add(blood.particleSystem.emissionRate);
		}
	}

	/// <summary>
	/// The bleeding nearest pos, if within range, slows with nearness: stopped at the point, full at the range.
	/// </summary>
	public void SetBloodCeof (Vector3 pos) {
		int nearest = -1;
		float nearestDistance = sprayRange;
		for (int i = 0; i < organBloodList.Count; ++i) {
			float distance = Vector3.Distance(organBloodList[i].transform.position, pos);
			if (distance < nearestDistance) {
				nearest = i;
				nearestDistance = distance;
			}
		}
		if (nearest >= 0) {
			organBloodList[nearest].particleSystem.emissionRate = fullRates[nearest] * nearestDistance / sprayRange;
		}
	}

	public void ResetBloodEmission () {
		for (int i = 0; i < organBloodList.Count; ++i) {
			organBloodList[i].particleSystem.emissionRate = fullRates[i];
		}
	}
}
