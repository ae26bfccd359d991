// The rules, branches and error paths that the jobs rest on, grouped by part.
using UnityEngine;
using Xunit;

public class LevelRuleTests : SceneTests {
	[Fact]
	public void HealthFallsByTheLossEachSecondAndThePausedClockStopsTools() {
		Scene s = Scene.Build();
		float health = Ui.CurHalth;
		s.Do("wait 1");
		// At the start health falls by 10 a second, so one second takes between 9.9 and 10.1.
		Assert.InRange(health - Ui.CurHalth, 9.9f, 10.1f);
		s.Do("shop", "tool Drill", "down " + At(s, s.pieces[0]), "wait 1");
		Assert.Equal(20, s.pieces[0].layer);
		// A further second with the shop open leaves levelTime between 1 and 1.1, so the level
		// clock did not run while the shop was open.
		Assert.InRange(Ui.levelTime, 1, 1.1f);
	}
}

public class AidToolRuleTests : SceneTests {
	[Fact]
	public void LiftingOffThePatientUsesNoBloodBag() {
		PlayerPrefs.SetInt("ToolNum_BloodBag", 1);
		Scene s = Scene.Build();
		s.Do("tool BloodBag");
		float health = Ui.CurHalth;
		// Pixel (5, 5) is off the patient: tapping there and waiting the full 5.1 s spends no bag,
		// adds no health and keeps the tool.
		s.Do("down 5 5", "up", "wait 5.1");
		Assert.Equal(health, Ui.CurHalth);
		Assert.Equal(1, Data.GetToolNum(DataManager.ShopToolType.BloodBag));
		Assert.NotNull(SelectTool.Instance.curTool);
	}

	[Fact]
	public void LowPerformanceShowsNoParticlesAndReturnsAfterTwoSeconds() {
		// The --low scene emits no blood-bag particles and returns the camera after 2.1 s, against
		// 5.1 s in JobTests.BloodBag.
		Scene s = Scene.Build("--low");
		Vector3 camPos = s.mainCam.transform.position;
		s.Do("tool BloodBag");
		ParticleSystem burst = ((BloodBag)SelectTool.Instance.curTool).particleObj.particleSystem;
		s.Do("down " + At(s, s.body), "up", "wait 2.1");
		Assert.Equal(0, burst.emitted);
		Assert.Equal(camPos, s.mainCam.transform.position);
	}

	[Fact]
	public void SuperStypticTutorialGivesThreeAndIsMarkedShown() {
		Scene s = Scene.Build("--tutorial");
		s.Do("tool SuperStypic");
		Assert.False(Ui.toolCancelBoxCollider.enabled);
		s.Do("down " + At(s, s.body), "up");
		// The base constructor cleared the prefs, so the count of 3 after one use comes from the
		// tutorial itself.
		Assert.Equal(3, Data.GetToolNum(DataManager.ShopToolType.SuperStyptic));
		Assert.True(Data.HasShowSuperStypicTutorial);
		Assert.False(Data.isShowSuperStypicTutorial);
	}

	[Fact]
	public void ChuChanTutorialGuidesAndLocksCancel() {
		Scene s = Scene.Build("--tutorial");
		// In the tutorial, cancel keeps the ChuChan tool and shows the rule step with its first
		// highlight and back button.
		s.Do("tool ChuChan", "cancel");
		Assert.Equal(UITutorial.TutorialStep.ChuChanRule, UITutorial.Instance.curTutorialStep);
		Assert.Equal("ChuChanRule", UITutorial.Instance.nurseLabel.text);
		Assert.True(UITutorial.Instance.highLightBtns[0].active);
		Assert.True(UITutorial.Instance.backBtn.active);
		Assert.NotNull(SelectTool.Instance.curTool);
	}
}

public class CuttingRuleTests : SceneTests {
	[Fact]
	public void DrillWrongPenaltyComesOncePerObject() {
		Scene s = Scene.Build();
		float lose = Ui.LoseHealthVal;
		s.Do("tool Drill");
		// A 20-pixel drag on the body drills the body itself: one wrong-blood spot marked 15 and
		// the loss up by 15, with nothing more for another half second there.
		DownAndMove(s, s.body, 20);
		s.Do("wait 0.5");
		Assert.Equal(1, s.wrongBloodContainer.transform.childCount);
		Assert.Equal(15, s.wrongBloodContainer.transform.GetChild(0).GetComponent<MarkNum>().num);
		Assert.Equal(lose + 15, Ui.LoseHealthVal);
		// Moving onto the organ adds a second spot and another 15, 30 in all; release stops the
		// drill sound.
		s.Do("move " + At(s, s.organ), "wait 0.5", "up");
		Assert.Equal(2, s.wrongBloodContainer.transform.childCount);
		Assert.Equal(lose + 30, Ui.LoseHealthVal);
		Assert.False(AudioManager.Instance.sources[(int)AudioManager.AudioType.S_Drill].isPlaying);
	}

	[Fact]
	public void SawingAwayFromThePointDeductsTheWrongPenaltyOncePerTake() {
		Scene s = Scene.Build();
		s.Do("tool ElecSaw");
		float health = Ui.CurHalth, lose = Ui.LoseHealthVal;
		s.Do("down " + At(s, s.body));
		// Sawing the body away from amputationPos costs 200 at once, with 201 allowing one frame
		// of ordinary fall; 3 s there adds 10 to the loss only once and the limb stays attached.
		Assert.InRange(health - Ui.CurHalth, 200, 201);
		s.Do("wait 3", "up");
		Assert.Equal(lose + 10, Ui.LoseHealthVal);
		Assert.Equal(s.body.transform, s.patient.sickBody.transform.parent);
		s.Do("tool ElecSaw", "down " + At(s, s.body), "wait 0.2");
		Assert.Equal(lose + 20, Ui.LoseHealthVal);
	}
}

public class SprayRuleTests : SceneTests {
	[Fact]
	public void AimingAwayKeepsTheStumpsProgress() {
		// A saved ToolEquipped_Spray of 1 gives the premium spray: the stump takes 15 off the loss
		// and the tool's material is Spray, not SprayLow.
		PlayerPrefs.SetInt("ToolEquipped_Spray", 1);
		Scene s = Scene.Build();
		Amputate(s);
		float lose = Ui.LoseHealthVal;
		string stump = s.Pixel(SelectTool.Instance.amputationPos);
		// A second away at pixel (5, 5) restores the stump's rate to 10 but keeps progress at 51%;
		// 2.5 s plus 2.6 s is the same 5.1 s on target as JobTests.Spray.
		s.Do("tool Spray", "down " + stump, "wait 2.5", "move 5 5", "wait 1");
		Assert.Equal(10, s.patient.amputationBlood.particleSystem.emissionRate);
		Assert.Equal("51%", Ui.completePercentLabel.text);
		s.Do("move " + stump, "wait 2.6");
		Assert.False(s.patient.amputationBlood.particleSystem.enableEmission);
		Assert.Equal(lose - 15, Ui.LoseHealthVal);
		Assert.Equal("Spray", SelectTool.Instance.curTool.transform.GetChild(0).GetComponent<MeshRenderer>().material.name);
	}

	[Fact]
	public void SprayStopsWrongBloodSpotsAndTakesTheirLossOff() {
		Scene s = Scene.Build();
		// A drill tap on the body leaves one wrong-blood spot; 5.1 s of spray on it stops it and
		// takes off the 15 that such a spot adds.
		s.Do("tool Drill", "down " + At(s, s.body), "up");
		float lose = Ui.LoseHealthVal;
		ParticleSystem spot = s.wrongBloodContainer.transform.GetChild(0).particleSystem;
		s.Do("tool Spray", "down " + At(s, s.body), "wait 2.5", "move 5 5");
		Assert.Equal(10, spot.emissionRate);
		s.Do("move " + At(s, s.body), "wait 2.6");
		Assert.False(spot.enableEmission);
		Assert.Equal(lose - 15, Ui.LoseHealthVal);
	}

	[Fact]
	public void OrganBleedingSlowsNearTheHitAndIsRestored() {
		// Spraying the first organ bleed cuts its rate to at most 1 within 0.2 s while the second
		// stays at 10; moving away restores the first.
		Scene s = Scene.Build("--disease", "OrganBleeding");
		ParticleSystem blood = s.organBloods[0].particleSystem;
		s.Do("tool Spray", "down " + At(s, s.organBloods[0]), "wait 0.2");
		Assert.InRange(blood.emissionRate, 0, 1);
		Assert.Equal(10, s.organBloods[1].particleSystem.emissionRate);
		s.Do("move 5 5");
		Assert.Equal(10, blood.emissionRate);
	}
}

public class SyrineRuleTests : SceneTests {
	[Fact]
	public void ADragStartsNoInjection() {
		Scene s = Scene.Build();
		// Touching down off the patient and dragging onto the body starts nothing in 3.5 s: the
		// label stays empty, the tool stays and anethesiaPos stays zero.
		s.Do("tool Syrine", "down 5 5", "move " + At(s, s.body), "wait 3.5");
		Assert.Equal("", Ui.completePercentLabel.text);
		Assert.NotNull(SelectTool.Instance.curTool);
		Assert.Equal(Vector3.zero, SelectTool.Instance.anethesiaPos);
	}

	[Fact]
	public void TutorialInjectionAtThePointMovesToSelectKnife() {
		Scene s = Scene.Build("--tutorial");
		s.Do("tool Syrine");
		Assert.True(UITutorial.Instance.gesture.active);
		s.Do("down " + s.Pixel(SelectTool.Instance.tutorialPos), "wait 3.2");
		Assert.False(UITutorial.Instance.gesture.active);
		Assert.Equal(UITutorial.TutorialStep.SelectKnife, UITutorial.Instance.curTutorialStep);
		Assert.Equal("SelectKnife", UITutorial.Instance.nurseLabel.text);
	}
}

public class LooseItemRuleTests : SceneTests {
	[Fact]
	public void DraggingLocksThePanUntilReleaseWhenTheCameraIsOut() {
		Scene s = Scene.Build();
		// The camera is put out and the finger unlocked so drags can pan; dragging the loose item
		// then leaves the camera still, while a drag on empty screen moves it.
		OperationCamMov.Instance.isIn = false;
		OperationCamMov.Instance.UnlockFinger();
		Vector3 camPos = s.mainCam.transform.position;
		DownAndMove(s, s.looseItem, 10);
		s.Do("up");
		Assert.Equal(camPos, s.mainCam.transform.position);
		s.Do("down 5 5", "move 15 5", "up");
		Assert.NotEqual(camPos, s.mainCam.transform.position);
	}

	[Fact]
	public void ATakenToolStopsThrowing() {
		Scene s = Scene.Build();
		Vector3 start = s.looseItem.transform.position;
		s.Do("tool Drill");
		DownAndMove(s, s.looseItem, 10);
		// With a tool held the loose item does not move at all, checked before the finger is
		// lifted.
		Assert.Equal(start, s.looseItem.transform.position);
	}
}

public class ShopRuleTests : SceneTests {
	[Fact]
	public void SalePanelOpensOncePerDayValue() {
		Scene s = Scene.Build("--menu");
		s.Do("shop");
		Assert.NotNull(UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Sale));
		Assert.True(UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Sale).GetComponent<UIPanel>().depth > s.Shop.scrollViewPanel.depth);
		UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Sale);
		s.Do("click cross", "shop");
		Assert.Null(UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Sale));
		// A stored day one day (86400 seconds) before Today makes the next opening show the sale
		// panel again.
		PlayerPrefs.SetString("ShowSaleShopDay", (DataManager.TimeSec.Today - 86400).ToString());
		s.Do("click cross", "shop");
		Assert.NotNull(UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Sale));
	}

	[Fact]
	public void VideoButtonHidesAfterThreeAwards() {
		Platform.awardAdrenalineNum = 3;
		Scene s = Scene.Build("--menu");
		s.Do("shop");
		Assert.False(s.Shop.videoBtnSprite.transform.parent.gameObject.active);
	}

	[Fact]
	public void VideoClickGreysTheButtonAndAsksForTheAd() {
		Scene s = Scene.Build("--menu");
		s.Do("shop");
		Assert.Equal("shenShangXianShiPin", s.Shop.videoBtnSprite.spriteName);
		Assert.True(s.Shop.videoBtnSprite.GetComponent<TweenScale>().enabled);
		s.Do("click video");
		Assert.Equal("shenShangXianShiPin_Hui", s.Shop.videoBtnSprite.spriteName);
		Assert.False(s.Shop.videoBtnSprite.transform.parent.gameObject.active);
		Assert.False(s.Shop.videoBtnSprite.GetComponent<TweenScale>().enabled);
		// Within the Platform stub only DisplayVideoAds clears the ready flag, so this shows the
		// click asked for an ad.
		Assert.False(Platform.IsVideoAdsReady());
	}

	[Fact]
	public void EquippedPremiumToolWithNoCountIsSwappedForItsBasicOne() {
		PlayerPrefs.SetInt("ToolEquipped_Spray", 1);
		PlayerPrefs.SetInt("ToolEquipped_NeedleA", 1);
		PlayerPrefs.SetInt("ToolNum_NeedleA", 1);
		Scene s = Scene.Build("--menu");
		s.Do("shop");
		Assert.False(Data.IsToolEquipped(DataManager.ShopToolType.Spray));
		// Spray is equipped without a saved count, so opening the shop swaps it for the type eight
		// places later in ShopToolType; NeedleA, which has a count of 1, stays equipped.
		Assert.True(Data.IsToolEquipped((DataManager.ShopToolType)(DataManager.ShopToolType.Spray + 8)));
		Assert.True(Data.IsToolEquipped(DataManager.ShopToolType.NeedleA));
	}
}
