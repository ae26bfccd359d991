using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the interface's panels from their prefabs.
/// </summary>
public class UIManager : MonoBehaviour {

	public enum UIPanelType {
		Shop,
		Sale
	}

	/// <summary>
	/// How far a newly opened panel lies above those open.
	/// </summary>
	const int depthStep = 10;

	public static UIManager Instance;

	/// <summary>
	/// The prefab of each UIPanelType.
	/// </summary>
	public GameObject[] panelPrbs;

	Dictionary<UIPanelType, GameObject> openPanels = new Dictionary<UIPanelType, GameObject>();

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// The open panel of that type, or null.
	/// </summary>
	public GameObject GetOpenPanel (UIPanelType type) {
		return openPanels.ContainsKey(type) ? openPanels[type] : null;
	}

	/// <summary>
	/// Opens the panel, unless it is open, above the panels already open.
	/// </summary>
	public void EnableUIPanel (UIPanelType type) {
		if (GetOpenPanel(type) != null) {
			return;
		}
		int depth = depthStep;
		foreach (GameObject panel in openPanels.Values) {
			if (panel != null) {
				depth = Mathf.Max(depth, panel.GetComponent<UIPanel>().depth + depthStep);
			}
		}
		GameObject panelGo = Instantiate(panelPrbs[(int)type]) as GameObject;
		openPanels[type] = panelGo;
		UIPanelFunc panelFunc = panelGo.GetComponent<UIPanelFunc>();
		if (panelFunc != null) {
			panelFunc.Depth = depth;
		} else {
			panelGo.GetComponent<UIPanel>().depth = depth;
		}
	}

	/// <summary>
	/// Closes the panel; closing the shop in a level runs the level clock again.
	/// </summary>
	public void DisableUIPanel (UIPanelType type) {
		if (GetOpenPanel(type) == null) {
			return;
		}
		Destroy(openPanels[type]);
		openPanels.Remove(type);
		if (type == UIPanelType.Shop && UIPlaying.Instance != null) {
			UIPlaying.Instance.StartTimer();
		}
	}
}
