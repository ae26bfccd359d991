// One test a job of shared/JOBS.md, each run from the start's scene with frames and touches.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so this constructor runs before every test and resets
/// the saved prefs and the static Platform fields, which would otherwise carry over from the
/// previous test.
/// </summary>
public abstract class SceneTests {
	protected SceneTests() {
		PlayerPrefs.DeleteAll();
		// DisplayVideoAds clears this flag in the Platform stub, so a test that clicks the video
		// button would leave it false for the next one.
		Platform.videoAdsReady = true;
		Platform.awardAdrenalineNum = 0;
	}

	protected static UIPlaying Ui { get { return UIPlaying.Instance; } }
	protected static DataManager Data { get { return DataManager.Instance; } }

	protected static string At(Scene s, GameObject go) { return s.Pixel(go.transform.position); }

	/// <summary>A finger down on the object, then moved dx pixels to the right.</summary>
	protected static void DownAndMove(Scene s, GameObject go, int dx) {
		// Pixel strings are two space-separated integers: if At gives "320 240" and dx is 10, the
		// commands are "down 320 240" then "move 330 240".
		string[] at = At(s, go).Split(' ');
		s.Do("down " + at[0] + " " + at[1], "move " + (int.Parse(at[0]) + dx) + " " + at[1]);
	}

	/// <summary>Cuts the disease's limb off with the saw.</summary>
	protected static void Amputate(Scene s) {
		// The 2.6 s hold matches ElecSaw, where the limb is still on the body after 2 s at the
		// point and has been thrown by 2.6 s.
		s.Do("tool ElecSaw", "down " + s.Pixel(SelectTool.Instance.amputationPos), "wait 2.6", "up");
	}
}

public class JobTests : SceneTests {
	[Fact]
	public void BloodBag() {
		PlayerPrefs.SetInt("ToolNum_BloodBag", 1);
		Scene s = Scene.Build();
		Vector3 camPos = s.mainCam.transform.position;
		s.Do("tool BloodBag");
		Assert.NotEqual(camPos, s.mainCam.transform.position);
		// While the bag is in use the camera has moved and renders layer 27; after the 5.1 s wait
		// both are as before.
		Assert.NotEqual(0, s.mainCam.cullingMask & (1 << 27));
		float health = Ui.CurHalth;
		s.Do("down " + At(s, s.body), "up");
		// A tap on the body adds exactly 2000 health and spends the one saved bag; by the end
		// health is below that again because it keeps falling each second.
		Assert.Equal(health + 2000, Ui.CurHalth);
		Assert.Equal(0, Data.GetToolNum(DataManager.ShopToolType.BloodBag));
		Assert.False(Ui.bloodBagBtn.active);
		s.Do("wait 5.1");
		Assert.Null(SelectTool.Instance.curTool);
		Assert.Equal(camPos, s.mainCam.transform.position);
		Assert.Equal(0, s.mainCam.cullingMask & (1 << 27));
		Assert.True(Ui.CurHalth < health + 2000);
	}

	[Fact]
	public void ChuChan() {
		Scene s = Scene.Build();
		Vector3 camPos = s.mainCam.transform.position;
		float health = Ui.CurHalth;
		s.Do("tool ChuChan", "wait 1");
		Assert.True(Ui.chuChanGame.active);
		Assert.True(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Electric2].isPlaying);
		// Health does not fall during the second with the minigame open; after cancelling, one
		// more second lowers it.
		Assert.Equal(health, Ui.CurHalth);
		s.Do("cancel");
		Assert.False(Ui.chuChanGame.active);
		Assert.False(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Electric2].isPlaying);
		Assert.Equal(camPos, s.mainCam.transform.position);
		s.Do("wait 1");
		Assert.True(Ui.CurHalth < health);
	}

	[Fact]
	public void Drill() {
		Scene s = Scene.Build();
		GameObject piece = s.pieces[0];
		// A piece drilled for 0.3 s is on layer 20; after 0.6 s and release it is on layer 28,
		// under the throw container, with a Rigidbody that the stub moves by gravity.
		s.Do("tool Drill", "down " + At(s, piece), "wait 0.3");
		Assert.Equal(20, piece.layer);
		Assert.True(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Drill].isPlaying);
		s.Do("wait 0.3", "up");
		Assert.Equal(28, piece.layer);
		Assert.Equal(s.throwContainer.transform, piece.transform.parent);
		Assert.NotNull(piece.GetComponent<Rigidbody>());
		Assert.NotNull(piece.GetComponent<DestroyIfFar>());
		Assert.False(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Drill].isPlaying);
		Assert.Equal(0, s.wrongBloodContainer.transform.childCount);
	}

	[Fact]
	public void ElecSaw() {
		Scene s = Scene.Build();
		GameObject limb = s.patient.sickBody;
		s.Do("tool ElecSaw");
		// The blade is the tool's first grandchild; it turns within 0.1 s of selecting the saw,
		// before any touch.
		Transform blade = SelectTool.Instance.curTool.transform.GetChild(0).GetChild(0);
		Quaternion bladeRotation = blade.localRotation;
		s.Do("wait 0.1");
		Assert.NotEqual(bladeRotation, blade.localRotation);
		s.Do("down " + s.Pixel(SelectTool.Instance.amputationPos), "wait 2");
		Assert.Equal(s.body.transform, limb.transform.parent);
		float health = Ui.CurHalth, lose = Ui.LoseHealthVal;
		s.Do("wait 0.6");
		Assert.Equal(s.throwContainer.transform, limb.transform.parent);
		Assert.Equal(14, limb.layer);
		Assert.Same(s.patient.cutMat, s.patient.sickBodyPart.GetComponent<MeshRenderer>().material);
		Assert.True(s.patient.amputationBlood.particleSystem.enableEmission);
		Assert.True(Data.isKeyStepFinish);
		Assert.Equal(lose + 5, Ui.LoseHealthVal);
		// The cut raises the loss per second by 5 and takes at least 200 health; the top of 210
		// leaves room for the ordinary fall over the 0.6 s.
		Assert.InRange(health - Ui.CurHalth, 200, 210);
		// Sawing the fallen limb, off the body, is no wrong operation.
		s.Do("up", "tool ElecSaw", "down " + At(s, limb), "wait 0.2");
		Assert.Equal(lose + 5, Ui.LoseHealthVal);
	}

	[Fact]
	public void Spray() {
		Scene s = Scene.Build();
		// The loss is read after the amputation, so the 12 removed below is measured against a
		// value that already includes the cut's extra 5.
		Amputate(s);
		float lose = Ui.LoseHealthVal;
		s.Do("tool Spray", "down " + s.Pixel(SelectTool.Instance.amputationPos), "wait 2.5");
		// The stub's emissionRate starts at 10; 2.5 s on the stump brings it to about half, and
		// 5.1 s in all stops the bleeding.
		Assert.InRange(s.patient.amputationBlood.particleSystem.emissionRate, 4, 6);
		s.Do("wait 2.6");
		Assert.False(s.patient.amputationBlood.particleSystem.enableEmission);
		Assert.Equal("100%", Ui.completePercentLabel.text);
		Assert.Equal(lose - 12, Ui.LoseHealthVal);
		// With no saved ToolEquipped_Spray the spray uses the SprayLow material and removes 12 of
		// loss; AimingAwayKeepsTheStumpsProgress equips Spray and gets 15.
		Assert.Equal("SprayLow", SelectTool.Instance.curTool.transform.GetChild(0).GetComponent<MeshRenderer>().material.name);
	}

	[Fact]
	public void SprayEmission() {
		Scene s = Scene.Build();
		s.Do("tool Spray", "down " + At(s, s.body), "wait 0.2");
		// The spray's own emitter, three children down, is on while pressed and off again by 1 s
		// although the finger stays down.
		ParticleSystem emitter = SelectTool.Instance.curTool.transform.GetChild(0).GetChild(0).GetChild(0).particleSystem;
		Assert.True(emitter.enableEmission);
		Assert.True(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Spray].isPlaying);
		s.Do("wait 0.8");
		Assert.False(emitter.enableEmission);
	}

	[Fact]
	public void SuperStypic() {
		// Of two saved styptics, one use leaves 1, sets the loss per second to 0 and disables
		// ToolMove until the tool is cleared at 5.1 s.
		PlayerPrefs.SetInt("ToolNum_SuperStyptic", 2);
		Scene s = Scene.Build();
		Vector3 camPos = s.mainCam.transform.position;
		s.Do("tool SuperStypic", "down " + At(s, s.body), "up");
		Assert.Equal(0, Ui.LoseHealthVal);
		Assert.Equal(1, Data.GetToolNum(DataManager.ShopToolType.SuperStyptic));
		Assert.False(SelectTool.Instance.curTool.GetComponent<ToolMove>().enabled);
		s.Do("wait 5.1");
		Assert.Equal(camPos, s.mainCam.transform.position);
		Assert.Null(SelectTool.Instance.curTool);
	}

	[Fact]
	public void Syrine() {
		Scene s = Scene.Build();
		s.Do("tool Syrine", "down " + At(s, s.body), "wait 1");
		// One second held shows 34%; the injection goes on after release and reaches 100% 2.1 s
		// later, showing the hook and clearing the tool.
		Assert.Equal("34%", Ui.completePercentLabel.text);
		s.Do("up", "wait 2.1");
		Assert.Equal("100%", Ui.completePercentLabel.text);
		Assert.InRange(Vector3.Distance(SelectTool.Instance.anethesiaPos, new Vector3(0, 0.5f, 0)), 0, 0.05f);
		Assert.True(Ui.hookGo.active);
		Assert.Null(SelectTool.Instance.curTool);
	}

	[Fact]
	public void Throw() {
		Scene s = Scene.Build();
		Vector3 start = s.looseItem.transform.position;
		DownAndMove(s, s.looseItem, 10);
		s.Do("up", "wait 0.1");
		Assert.True(s.looseItem.transform.position.x > start.x + 0.5f);
	}

	[Fact]
	public void CanBeMovedByFinger() {
		Scene s = Scene.Build();
		Vector3 start = s.clutterItem.transform.position;
		DownAndMove(s, s.clutterItem, 3);
		s.Do("up", "wait 0.1");
		Assert.True(s.clutterItem.transform.position.x < start.x - 0.1f);
		Assert.Equal(start.z, s.clutterItem.transform.position.z);
	}

	[Fact]
	public void UIShop() {
		Scene s = Scene.Build();
		s.Do("shop");
		Assert.False(Ui.CanToolUsed);
		// Opening the shop blocks tools; clicking tools switches the label and raises its button
		// to depth 4; the cross closes the shop and tools work again.
		Assert.Equal("xuanzhong", s.Shop.aidBtn.spriteName);
		Assert.Equal(s.Shop.Depth + 1, s.Shop.scrollViewPanel.depth);
		Assert.Same(s.Shop.bagBtn.gameObject, Data.bagBtn);
		s.Do("click tools");
		Assert.Equal(ShopLabelManager.LabelType.Tools, s.Shop.shopManagerScript.curLabel);
		Assert.Equal(4, s.Shop.toolsBtn.depth);
		Assert.Equal("weixuanzhong", s.Shop.aidBtn.spriteName);
		s.Do("click cross");
		Assert.Null(s.Shop);
		Assert.True(Ui.CanToolUsed);
	}
}
