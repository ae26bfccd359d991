using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the container of the wrong-operation blood spots: the spray slows and stops them.
/// </summary>
public class WrongBloodMgr : MonoBehaviour {

	/// <summary>
	/// Seconds of spraying that stop a spot.
	/// </summary>
	const float stopTime = 5;

	class Spot {
		public MarkNum mark;
		public float fullRate;
		public float ceof = 1;
	}

	List<Spot> spots = new List<Spot>();

	/// <summary>
	/// Gathers the spots under the container; those already known keep their progress.
	/// </summary>
	public void GetAllScripts () {
		for (int i = 0; i < transform.childCount; ++i) {
			MarkNum mark = transform.GetChild(i).GetComponent<MarkNum>();
			if (mark != null && !spots.Exists(s => s.mark == mark)) {
				spots.Add(new Spot { mark = mark, fullRate = mark.particleSystem.emissionRate });
			}
		}
	}

	/// <summary>
	/// Each spot still bleeding near the spray slows; a stopped spot's loss comes off.
	/// </summary>
	public void SetSprayPos (Vector3 pos) {
		foreach (Spot spot in spots) {
			if (spot.mark == null || spot.ceof <= 0 || Vector3.Distance(spot.mark.transform.position, pos) >= 3) {
				continue;
			}
			ParticleSystem blood = spot.mark.particleSystem;
			spot.ceof -= Time.deltaTime / stopTime;
			if (spot.ceof <= 0) {
				spot.ceof = 0;
				blood.enableEmission = false;
				UIPlaying.Instance.LoseHealthVal -= spot.mark.num;
			} else {
				blood.emissionRate = spot.fullRate * spot.ceof;
			}
		}
	}

	/// <summary>
	/// The spots not yet stopped bleed at their full rate again and keep their progress.
	/// </summary>
	public void ResetBloodParticle () {
		foreach (Spot spot in spots) {
			if (spot.mark != null && spot.ceof > 0) {
				spot.mark.particleSystem.emissionRate = spot.fullRate;
			}
		}
	}
}
