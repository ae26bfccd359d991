using UnityEngine;

/// <summary>
/// On the patient's body: the limb that an amputation cuts off, the part that shows the cut, the
/// cut's material and the stump's bleeding.
/// </summary>
public class SetPatientPos : MonoBehaviour {

	public GameObject sickBody;

	public GameObject sickBodyPart;

	public Material cutMat;

	public GameObject amputationBlood;
}
