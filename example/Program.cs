// The start's command line: builds the scene from the options, prints each target's screen point,
// then runs the lines of standard input, printing one status line after each.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// Build runs one frame before it returns. The level exists only without --menu.
		Scene scene = Scene.Build(args);
		// Targets yields nothing for a --menu run, so such a run prints only status lines. Each
		// target is printed as its name and the rounded X Y pixel, ready to paste into down and
		// move lines.
		foreach (string target in scene.Targets()) Console.WriteLine("target " + target);
		Console.WriteLine(Status(scene));
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Blank lines and comment lines run no frame and print nothing. The # test looks at
			// the untrimmed line, so a comment must start in the first column.
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// Do runs one frame for most lines. A wait runs its own number of frames, which can be
			// zero.
			scene.Do(line);
			Console.WriteLine(Status(scene));
		}
		// Writes the PlayerPrefs changes to storage, such as tool counts and equipment. This is
		// reached only once standard input ends.
		PlayerPrefs.Save();
	}

	static string Status(Scene scene) {
		DataManager data = DataManager.Instance;
		var s = new List<string> { string.Format("t={0:F2}", Time.time) };
		// The level fields (patient, mainCam, the containers, the loose items) are set only when
		// Build made a level, so this part is skipped for --menu.
		if (scene.inLevel) {
			UIPlaying ui = UIPlaying.Instance;
			ToolInterface tool = SelectTool.Instance.curTool;
			ParticleSystem ampBlood = scene.patient.amputationBlood.particleSystem;
			s.Add("tool=" + (tool != null ? tool.name : "none"));
			s.Add(string.Format("health={0:F0} lose={1:F1} percent={2}", ui.CurHalth, ui.LoseHealthVal, ui.completePercentLabel.text));
			s.Add("cam=" + scene.mainCam.transform.position + " in=" + OperationCamMov.Instance.isIn);
			s.Add("anaesthesia=" + SelectTool.Instance.anethesiaPos + " keyStep=" + data.isKeyStepFinish);
			s.Add("thrown=[" + Names(scene.throwContainer.transform, t => t.name) + "]");
			// For each blood spot under the wrong-blood container: its MarkNum value, whether it
			// is emitting, and its emission rate to one decimal.
			s.Add("spots=[" + Names(scene.wrongBloodContainer.transform, t => string.Format("{0}:{1}:{2:F1}",
				t.GetComponent<MarkNum>().num, t.particleSystem.enableEmission ? "on" : "off", t.particleSystem.emissionRate)) + "]");
			s.Add(string.Format("ampBlood={0}:{1:F1} aed={2}", ampBlood.enableEmission ? "on" : "off", ampBlood.emissionRate, ui.chuChanGame.active));
			// Lists the sources playing now, by clip name. Build names each clip after the
			// AudioType of its index.
			s.Add("sounds=[" + string.Join(",", Array.ConvertAll(Array.FindAll(AudioManager.Instance.sources, a => a.isPlaying), a => a.clip.name)) + "]");
			s.Add("loose=" + scene.looseItem.transform.position + " clutter=" + scene.clutterItem.transform.position);
		}
		// Both counts are read from PlayerPrefs on each call, so purchases show up on the next
		// status line.
		s.Add(string.Format("BloodBag={0} SuperStyptic={1}", data.GetToolNum(DataManager.ShopToolType.BloodBag), data.GetToolNum(DataManager.ShopToolType.SuperStyptic)));
		UIShop shop = scene.Shop;
		// Shop is null until the shop panel is open, so these fields appear only after a shop
		// line.
		if (shop != null) {
			s.Add(string.Format("shop={0} video={1} sale={2}", shop.shopManagerScript.curLabel, shop.videoBtnSprite.spriteName,
				UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Sale) != null));
		}
		return string.Join(" ", s);
	}

	/// <summary>
	/// Describes the direct children of parent in child index order and joins them with commas. A
	/// parent with no children gives an empty string.
	/// </summary>
	static string Names(Transform parent, Func<Transform, string> describe) {
		var names = new List<string>();
		for (int i = 0; i < parent.childCount; i++) names.Add(describe(parent.GetChild(i)));
		return string.Join(",", names);
	}
}
