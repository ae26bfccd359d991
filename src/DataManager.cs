using System;
using UnityEngine;

/// <summary>
/// The game's data: the device, the tutorial and level state, and the shop items, whose counts and
/// equipment are kept in PlayerPrefs.
/// </summary>
public class DataManager {

	/// <summary>
	/// The shop's items. 1 to 5 are the premium tools (1 is the knife); each one's basic tool is its
	/// value + 8. The aid items lie outside both ranges.
	/// </summary>
	public enum ShopToolType {
		NeedleA = 2,
		Spray = 3,
		BloodBag = 20,
		SuperStyptic = 21
	}

	/// <summary>
	/// The day as a number that changes once a day.
	/// </summary>
	public class TimeSec {
		/// <summary>
		/// Seconds from 1970 to today's midnight.
		/// </summary>
		public static long Today {
			get { return (long)(DateTime.Today - new DateTime(1970, 1, 1)).TotalSeconds; }
		}
	}

	static DataManager instance;

	public static DataManager Instance {
		get {
			if (instance == null) {
				instance = new DataManager();
			}
			return instance;
		}
	}

	public bool IsLowPerformance;

	public bool isShowAEDTutorial;

	public bool isShowSuperStypicTutorial;

	public bool isKeyStepFinish;

	/// <summary>
	/// Negative in the tutorial.
	/// </summary>
	public int curLevelIndex;

	/// <summary>
	/// The sale has ended.
	/// </summary>
	public bool SaleTimeOver;

	/// <summary>
	/// The shop's bag button, handed on by the shop.
	/// </summary>
	public GameObject bagBtn;

	public bool HasShowSuperStypicTutorial {
		get { return PlayerPrefs.GetInt("HasShowSuperStypicTutorial") == 1; }
		set { PlayerPrefs.SetInt("HasShowSuperStypicTutorial", value ? 1 : 0); }
	}

	public int GetToolNum (ShopToolType type) {
		return PlayerPrefs.GetInt("ToolNum_" + type);
	}

	/// <summary>
	/// Adds num to the item's count.
	/// </summary>
	public void SetToolNum (ShopToolType type, int num) {
		PlayerPrefs.SetInt("ToolNum_" + type, GetToolNum(type) + num);
	}

	public bool IsToolEquipped (ShopToolType type) {
		return PlayerPrefs.GetInt("ToolEquipped_" + type) == 1;
	}

	/// <summary>
	/// Equips a tool and unequips its premium or basic counterpart.
	/// </summary>
	public void SetToolEquipped (ShopToolType type) {
		int counterpart = (int)type > 8 ? (int)type - 8 : (int)type + 8;
		PlayerPrefs.SetInt("ToolEquipped_" + type, 1);
		PlayerPrefs.SetInt("ToolEquipped_" + (ShopToolType)counterpart, 0);
	}

	public bool IsToolUsed (ShopToolType type) {
		return PlayerPrefs.GetInt("ToolUsed_" + type) == 1;
	}
}
