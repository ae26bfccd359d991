using UnityEngine;

/// <summary>
/// The shop's pages, one a tab.
/// </summary>
public class ShopLabelManager : MonoBehaviour {

	public enum LabelType {
		Aid,
		Supply,
		Tools,
		Bag
	}

	/// <summary>
	/// The page of each LabelType.
	/// </summary>
	public GameObject[] labelPages;

	public LabelType curLabel;

	/// <summary>
	/// Shows the page of that tab and hides the others.
	/// </summary>
	public void OnLabelChange (LabelType type) {
		curLabel = type;
		for (int i = 0; i < labelPages.Length; ++i) {
			labelPages[i].active = i == (int)type;
		}
	}
}
