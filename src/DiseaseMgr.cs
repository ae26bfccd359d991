using UnityEngine;

/// <summary>
/// The level's disease.
/// </summary>
public class DiseaseMgr : MonoBehaviour {

	public enum DiseaseType {
		/// <summary>
		/// The diseases that are not amputations.
		/// </summary>
		OrganBleeding,
		ArmLeft_Amputation,
		ArmRight_Amputation,
		LegLeft_Amputation,
		LegRight_Amputation
	}

	public static DiseaseMgr Instance;

	public DiseaseType curDiseaseType;

	void Awake () {
		Instance = this;
	}
}
