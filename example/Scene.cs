// The start: plays Unity's part for the game's classes. It builds the operating room in code (the
// scene Unity would load), runs frames at 30 a second and feeds one finger's touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Build creates the scene; Do then drives it line by line. finger and fingerDown carry the one
/// touch from one line to the next, and the public fields give Program and Targets the objects they
/// report on.
/// </summary>
public class Scene {
	/// <summary>
	/// The order matters: TakeTool receives the index of a name in this list, and that index
	/// selects the prefab that ToolPrefabs builds at the same index. Names must match exactly,
	/// including case.
	/// </summary>
	public static readonly string[] ToolNames = { "BloodBag", "ChuChan", "Drill", "ElecSaw", "Spray", "SuperStypic", "Syrine" };
	/// <summary>
	/// At 30 frames a second, wait 1 runs 30 frames.
	/// </summary>
	const float FrameTime = 1f / 30;

	public bool inLevel;
	public Camera mainCam;
	public GameObject body, organ, looseItem, clutterItem, throwContainer, wrongBloodContainer;
	public GameObject[] pieces;
	public SetPatientPos patient;
	public List<GameObject> organBloods;
	/// <summary>
	/// The last touch position. It is the base for the next move's deltaPosition and the spot where
	/// a held finger stays during frames.
	/// </summary>
	Vector2 finger;
	bool fingerDown;

	/// <summary>Options: --disease NAME, --tutorial, --low, --menu (no level: the shop alone).</summary>
	public static Scene Build(params string[] args) {
		Engine.Reset();
		// The level is built unless --menu is among the options.
		var scene = new Scene { inLevel = Array.IndexOf(args, "--menu") < 0 };
		bool tutorial = Array.IndexOf(args, "--tutorial") >= 0;
		int diseaseArg = Array.IndexOf(args, "--disease");
		// Without --disease the left arm is amputated. Otherwise the next option must be an exact
		// DiseaseType name, such as LegRight_Amputation. With nothing after --disease, reading
		// args throws IndexOutOfRangeException.
		var disease = diseaseArg < 0 ? DiseaseMgr.DiseaseType.ArmLeft_Amputation
			: (DiseaseMgr.DiseaseType)Enum.Parse(typeof(DiseaseMgr.DiseaseType), args[diseaseArg + 1]);
		DataManager data = DataManager.Instance;
		data.IsLowPerformance = Array.IndexOf(args, "--low") >= 0;
		// -1 marks the tutorial, because curLevelIndex is negative there. 0 is the first level.
		data.curLevelIndex = tutorial ? -1 : 0;
		data.isShowAEDTutorial = data.isShowSuperStypicTutorial = tutorial;
		data.isKeyStepFinish = false;

		// Prefabs hang under an inactive root, as assets that the scene does not run.
		GameObject prefabs = Make("Prefabs", null, Vector3.zero);
		// An inactive root keeps its children inactive, so the prefabs placed below it stay still
		// until they are instantiated.
		prefabs.active = false;
		GameObject uiRoot = Make("UIRoot", null, new Vector3(0, 1000, 0));
		UICamera.currentCamera = uiRoot.AddComponent<Camera>();
		UICamera.currentCamera.orthographic = true;
		uiRoot.AddComponent<UICamera>();
		GameObject sale = Make("Sale", prefabs.transform, Vector3.zero);
		sale.AddComponent<UIPanel>();
		// The shop and the sale panel both sit under the inactive root. UIManager is given them as
		// the prefabs for its panels.
		Make("UIManager", uiRoot.transform, Vector3.zero).AddComponent<UIManager>().panelPrbs = new[] { ShopPrefab(prefabs.transform), sale };
		// A --menu run stops here after one frame. Every level field is left null.
		if (!scene.inLevel) {
			Engine.Frame(FrameTime);
			return scene;
		}

		// The main camera looks down on the patient; the tools hang in the tool camera's view.
		GameObject camGo = Make("MainCamera", null, new Vector3(0, 12, 0));
		// The MainCamera tag is what lets Camera.mainCamera find this camera. Pixel relies on
		// that.
		camGo.tag = "MainCamera";
		// A pitch of 90 degrees makes the camera look straight down from 12 units above the
		// patient.
		camGo.transform.eulerAngles = new Vector3(90, 0, 0);
		scene.mainCam = camGo.AddComponent<Camera>();
		// The mask ~(1 << 27) keeps every layer except layer 27 out of nothing, so this camera
		// renders all layers but 27.
		scene.mainCam.cullingMask = ~(1 << 27);
		OperationCamMov camMov = camGo.AddComponent<OperationCamMov>();
		// The camera starts zoomed in. OperationCamMov's Start then locks one-finger panning.
		camMov.isIn = true;
		camMov.curScence = OperationCamMov.ScenceName.PigFive;
		camMov.maskGo = Make("Mask", camGo.transform, Vector3.zero);
		// The tool camera also looks straight down, far to the side at x = 100. A taken tool hangs
		// 10 units along its forward, at about (100, -10, 0), well away from the patient.
		GameObject toolCamGo = Make("ToolCamera", null, new Vector3(100, 0, 0));
		toolCamGo.transform.eulerAngles = new Vector3(90, 0, 0);

		// The patient: body, limbs, an organ, an iron plate with drillable pieces.
		scene.body = Box("Patient", null, Vector3.zero, new Vector3(3, 1, 6), 12);
		string[] limbs = { "ArmLeft", "ArmRight", "LegLeft", "LegRight" };
		Vector3[] limbPos = { new Vector3(-2.5f, 0, 1.5f), new Vector3(2.5f, 0, 1.5f), new Vector3(-1, 0, -4.5f), new Vector3(1, 0, -4.5f) };
		Vector3[] cutPos = { new Vector3(-2, 0.5f, 1.5f), new Vector3(2, 0.5f, 1.5f), new Vector3(-1, 0.5f, -3.5f), new Vector3(1, 0.5f, -3.5f) };
		for (int i = 0; i < limbs.Length; i++) {
			// Arms are 2×1×1 boxes and legs are 1×1×3, all on layer 12 like the body. Each limb
			// gets a MeshRenderer.
			Box(limbs[i], scene.body.transform, limbPos[i], i < 2 ? new Vector3(2, 1, 1) : new Vector3(1, 1, 3), 12).AddComponent<MeshRenderer>();
		}
		// Picks the limb index: disease value minus one, floored at 0. ArmLeft_Amputation (1)
		// gives 0, LegRight_Amputation (4) gives 3, and OrganBleeding (0) also gives 0, the left
		// arm.
		int limb = Math.Max(0, (int)disease - 1);
		scene.patient = scene.body.AddComponent<SetPatientPos>();
		// Find looks the limb up by name among the body's direct children.
		scene.patient.sickBody = scene.body.transform.Find(limbs[limb]).gameObject;
		scene.patient.sickBodyPart = Make("Stump", scene.body.transform, cutPos[limb]);
		scene.patient.sickBodyPart.AddComponent<MeshRenderer>();
		scene.patient.cutMat = new Material { name = "Cut" };
		// The stump's bleeding starts at the cut point with emission off.
		scene.patient.amputationBlood = Particles("AmputationBlood", scene.body.transform, cutPos[limb], false);
		// The organ is on layer 21 and the plate pieces are on layer 20, apart from the body's
		// layer 12, so a ray's hit layer tells them apart.
		scene.organ = Box("Organ", null, new Vector3(0.8f, 0.6f, -1), new Vector3(1, 0.2f, 1), 21);
		GameObject plate = Make("IronPlate", null, new Vector3(0, 0.65f, 2));
		scene.pieces = new[] { Box("Piece1", plate.transform, new Vector3(-0.5f, 0, 0), new Vector3(0.8f, 0.2f, 0.8f), 20),
			Box("Piece2", plate.transform, new Vector3(0.5f, 0, 0), new Vector3(0.8f, 0.2f, 0.8f), 20) };

		// Loose items: one under the throw container, one clutter item. The stand-in's physics has
		// no table under them, so they float rather than fall.
		scene.throwContainer = Make("ThrowContainer", null, Vector3.zero);
		scene.throwContainer.AddComponent<Throw>();
		// Only the loose item is a child of the throw container. The clutter item stays at the
		// root and is given CanBeMovedByFinger instead.
		scene.looseItem = Box("LooseItem", scene.throwContainer.transform, new Vector3(-0.8f, 0.8f, -2.2f), new Vector3(0.5f, 0.3f, 0.5f), 14);
		scene.clutterItem = Box("ClutterItem", null, new Vector3(0.8f, 0.8f, -2.5f), new Vector3(0.5f, 0.3f, 0.5f), 14);
		scene.clutterItem.AddComponent<CanBeMovedByFinger>();
		foreach (GameObject item in new[] { scene.looseItem, scene.clutterItem }) {
			// Gravity is off and drag is 5, so a pushed item slows to a stop where it is.
			item.AddComponent<Rigidbody>().useGravity = false;
			item.rigidbody.drag = 5;
		}
		scene.wrongBloodContainer = Make("WrongBloodContainer", null, Vector3.zero);
		scene.wrongBloodContainer.AddComponent<WrongBloodMgr>();
		// Both organ bleedings start emitting. BloodParticleMgr stores their starting rates in its
		// Start, so the list must be assigned before the first frame runs.
		scene.organBloods = new List<GameObject> { Particles("OrganBlood1", null, new Vector3(0.8f, 0.7f, -1), true),
			Particles("OrganBlood2", null, new Vector3(-0.8f, 0.5f, 0), true) };
		Make("BloodParticleMgr", null, Vector3.zero).AddComponent<BloodParticleMgr>().organBloodList = scene.organBloods;
		AudioManager audio = Make("AudioManager", null, Vector3.zero).AddComponent<AudioManager>();
		// There is one source per AudioType, in enum order. The cast names each clip after its
		// type. Index 3 gets a 0.5 s clip and the others 1 s. Only index 0 loops.
		audio.sources = new AudioSource[4];
		for (int i = 0; i < audio.sources.Length; i++) {
			audio.sources[i] = audio.gameObject.AddComponent<AudioSource>();
			audio.sources[i].clip = new AudioClip { name = ((AudioManager.AudioType)i).ToString(), length = i == 3 ? 0.5f : 1 };
			audio.sources[i].loop = i == 0;
		}
		Make("DiseaseMgr", null, Vector3.zero).AddComponent<DiseaseMgr>().curDiseaseType = disease;

		// The level's interface.
		UIPlaying ui = Make("UIPlaying", uiRoot.transform, Vector3.zero).AddComponent<UIPlaying>();
		// Health starts at 10000 with a loss value of 10. The status line prints both.
		ui.CurHalth = 10000;
		ui.LoseHealthVal = 10;
		ui.arrowBoxCollider = Make("ArrowBtn", ui.transform, Vector3.zero).AddComponent<BoxCollider>();
		ui.toolCancelBoxCollider = Make("ToolCancelBtn", ui.transform, Vector3.zero).AddComponent<BoxCollider>();
		ui.camMovBtn = Make("CamMovBtn", ui.transform, Vector3.zero).AddComponent<BoxCollider>();
		ui.shopBtn = Make("ShopBtn", ui.transform, Vector3.zero);
		ui.shopBtn.AddComponent<BoxCollider>();
		ui.bloodBagBtn = Make("BloodBagBtn", ui.transform, Vector3.zero);
		ui.superStypticBtn = Make("SuperStypticBtn", ui.transform, Vector3.zero);
		ui.scrollView = Make("ToolList", ui.transform, Vector3.zero).AddComponent<UIScrollView>();
		ui.chuChanGame = Make("ChuChanGame", ui.transform, Vector3.zero);
		// The defibrillator game starts inactive. Status reports its active flag as aed.
		ui.chuChanGame.active = false;
		ui.completePercentLabel = Make("PercentLabel", ui.transform, Vector3.zero).AddComponent<UILabel>();
		ui.hookGo = Make("Hook", ui.transform, Vector3.zero);
		// The hook gets an animation clip registered under the name Hook, then is hidden.
		ui.hookGo.AddComponent<Animation>().AddClip(new AnimationClip(), "Hook");
		ui.hookGo.active = false;
		// The tutorial interface exists only with --tutorial. Without it, there is no UITutorial
		// object at all.
		if (tutorial) {
			UITutorial guide = Make("UITutorial", uiRoot.transform, Vector3.zero).AddComponent<UITutorial>();
			guide.backBtn = Make("BackBtn", guide.transform, Vector3.zero);
			guide.highLightBtns = new[] { Make("CTGameHighLight", guide.transform, Vector3.zero) };
			guide.gesture = Make("Gesture", guide.transform, Vector3.zero);
			guide.nurseLabel = Make("NurseLabel", guide.transform, Vector3.zero).AddComponent<UILabel>();
			// The nurse's texts are simply the names of LabelTextType, in enum order.
			guide.nurseTexts = Enum.GetNames(typeof(UITutorial.LabelTextType));
			guide.curTutorialStep = UITutorial.TutorialStep.SelectSyrine;
		}

		SelectTool select = Make("SelectTool", null, Vector3.zero).AddComponent<SelectTool>();
		select.patientBody = scene.body;
		select.chuChanLocalPos = new Vector3(0, 0.5f, 0.5f);
		select.mainCamera = scene.mainCam;
		select.toolCamera = toolCamGo.AddComponent<Camera>();
		select.toolCamera.orthographic = true;
		// The wrong-operation blood prefab is emitting, but it stays inactive under the prefab
		// root until instantiated.
		select.wrongOptBloodPrb = Particles("WrongBlood", prefabs.transform, Vector3.zero, true);
		select.wrongOptBloodContainer = scene.wrongBloodContainer;
		select.throwContainer = scene.throwContainer;
		// The body sits at the origin, so the stump's local cut point is also its world position.
		select.amputationPos = cutPos[limb];
		select.tutorialPos = new Vector3(-0.5f, 0.5f, -1.5f);
		select.toolPrbs = ToolPrefabs(prefabs.transform);
		// SelectTool is created last, after everything its fields point at already exists. The
		// first frame then runs with the whole scene in place.
		Engine.Frame(FrameTime);
		return scene;
	}

	/// <summary>Each tool with the children, components and clips that its code looks up.</summary>
	static GameObject[] ToolPrefabs(Transform prefabs) {
		var tools = new GameObject[ToolNames.Length];
		for (int i = 0; i < tools.Length; i++) {
			tools[i] = Make(ToolNames[i], prefabs, Vector3.zero);
			// Every tool except ChuChan (index 1) gets a ToolMove.
			if (i != 1) tools[i].AddComponent<ToolMove>();
		}
		Transform t = tools[0].transform;
		BloodBag bag = tools[0].AddComponent<BloodBag>();
		// The blood bag's animation lives on its XueBao child, under the clip name BloodBag.
		Make("XueBao", t, Vector3.zero).AddComponent<Animation>().AddClip(new AnimationClip(), "BloodBag");
		bag.particleObj = Particles("BloodSpurt", t, Vector3.zero, false);

		tools[1].AddComponent<ChuChan>();

		t = tools[2].transform;
		Drill drill = tools[2].AddComponent<Drill>();
		Make("DrillModel", t, Vector3.zero);
		drill.bonePiece = Particles("BonePiece", t, Vector3.zero, false);
		drill.bloodParticle = Particles("DrillBlood", t, Vector3.zero, false);

		t = tools[3].transform;
		ElecSaw saw = tools[3].AddComponent<ElecSaw>();
		// The blade is nested under SawBody. Its TurnAround component starts disabled.
		saw.saw = Make("Blade", Make("SawBody", t, Vector3.zero).transform, Vector3.zero);
		saw.turnScript = saw.saw.AddComponent<TurnAround>();
		saw.turnScript.enabled = false;
		saw.operatePos = Make("OperatePos", t, Vector3.zero);
		saw.particle = Particles("Sparks", t, Vector3.zero, false);
		saw.bloodParticle = Particles("SawBlood", t, Vector3.zero, false);

		t = tools[4].transform;
		Spray spray = tools[4].AddComponent<Spray>();
		spray.lowToolMat = new Material { name = "SprayLow" };
		GameObject sprayBody = Make("SprayBody", t, Vector3.zero);
		sprayBody.AddComponent<MeshRenderer>().material = new Material { name = "Spray" };
		GameObject sprayAni = Make("SprayAni", sprayBody.transform, Vector3.zero);
		var clip = new AnimationClip();
		// Animation events call methods by name on the components of the animated object. Here
		// they fire at 0.1 s and 0.9 s of the Spray clip, for SprayEmission on SprayAni.
		clip.AddEvent(new AnimationEvent { time = 0.1f, functionName = "EnableSprayEmite" });
		clip.AddEvent(new AnimationEvent { time = 0.9f, functionName = "DisableSprayEmite" });
		sprayAni.AddComponent<Animation>().AddClip(clip, "Spray");
		sprayAni.AddComponent<SprayEmission>().sprayEmitter = Particles("Nozzle", sprayAni.transform, Vector3.zero, false);

		t = tools[5].transform;
		tools[5].AddComponent<SuperStypic>().particleObj = Particles("StypticBurst", t, Vector3.zero, false);

		t = tools[6].transform;
		Syrine syringe = tools[6].AddComponent<Syrine>();
		syringe.operatePos = Make("Needle", t, Vector3.zero);
		syringe.medicine = Make("Medicine", t, Vector3.zero);
		// MedicineA is a child of Medicine, not of the syringe itself.
		Make("MedicineA", syringe.medicine.transform, Vector3.zero);
		syringe.tuijinGo = Make("Plunger", t, Vector3.zero);
		return tools;
	}

	/// <summary>The shop with its tabs, cross, scroll panel, pages and video button.</summary>
	static GameObject ShopPrefab(Transform prefabs) {
		GameObject go = Make("Shop", prefabs, Vector3.zero);
		go.AddComponent<UIPanel>();
		UIShop shop = go.AddComponent<UIShop>();
		Transform t = go.transform;
		shop.aidBtn = Make("AidBtn", t, Vector3.zero).AddComponent<UISprite>();
		shop.supplyBtn = Make("SupplyBtn", t, Vector3.zero).AddComponent<UISprite>();
		shop.toolsBtn = Make("ToolsBtn", t, Vector3.zero).AddComponent<UISprite>();
		shop.bagBtn = Make("BagBtn", t, Vector3.zero).AddComponent<UISprite>();
		shop.crossBtn = Make("CrossBtn", t, Vector3.zero);
		GameObject scroll = Make("ScrollView", t, Vector3.zero);
		shop.scrollViewPanel = scroll.AddComponent<UIPanel>();
		shop.scrollView = scroll.AddComponent<UIScrollView>();
		shop.shopManagerScript = scroll.AddComponent<ShopLabelManager>();
		// There is one page per LabelType, named for example AidPage, in enum order. OnLabelChange
		// shows the page whose index equals the type's value, so the two orders must agree.
		shop.shopManagerScript.labelPages = Array.ConvertAll(Enum.GetNames(typeof(ShopLabelManager.LabelType)), n => Make(n + "Page", scroll.transform, Vector3.zero));
		shop.videoBtnSprite = Make("VideoSprite", Make("VideoBtn", t, Vector3.zero).transform, Vector3.zero).AddComponent<UISprite>();
		// The video button's pulse ping-pongs its scale to 1.1 over 0.5 s. It starts disabled.
		TweenScale pulse = shop.videoBtnSprite.gameObject.AddComponent<TweenScale>();
		pulse.to = Vector3.one * 1.1f;
		pulse.duration = 0.5f;
		pulse.style = TweenScale.Style.PingPong;
		pulse.enabled = false;
		return go;
	}

	/// <summary>
	/// With a null parent the object is a root, and localPosition is then its world position.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 localPos) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		return go;
	}

	static GameObject Box(string name, Transform parent, Vector3 localPos, Vector3 size, int layer) {
		GameObject go = Make(name, parent, localPos);
		go.layer = layer;
		// The collider's size is given in the object's local units.
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static GameObject Particles(string name, Transform parent, Vector3 localPos, bool emitting) {
		GameObject go = Make(name, parent, localPos);
		go.AddComponent<ParticleSystem>().enableEmission = emitting;
		return go;
	}

	/// <summary>Runs the lines: tool NAME, cancel, down X Y, move X Y, up, wait S, shop, click NAME.
	/// Each runs a frame; wait runs S seconds of frames, with a finger that is down kept down.</summary>
	public void Do(params string[] lines) {
		foreach (string line in lines) {
			// Splitting on spaces with empty entries removed lets words be separated by any number
			// of spaces. A line of only spaces would leave w empty, which Program avoids by
			// skipping blank lines.
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Unless a case changes it, a line runs one frame.
			int frames = 1;
			TouchPhase phase = TouchPhase.Stationary;
			switch (w[0]) {
				case "tool":
					// TakeTool first runs the tool-cancel handler, which puts away any tool in
					// hand, and then begins the new one.
					SelectTool.Instance.TakeTool(Array.IndexOf(ToolNames, w[1]));
					break;
				case "cancel":
					// Nothing is cancelled while the cancel button's collider is disabled, just as
					// a tap on a disabled button would do nothing.
					if (UIPlaying.Instance.toolCancelBoxCollider.enabled) UIPlaying.Instance.OnToolCancelBtnClick(null);
					break;
				case "down":
				case "move":
					phase = w[0] == "down" ? TouchPhase.Began : TouchPhase.Moved;
					Vector2 to = new Vector2(Num(w[1]), Num(w[2]));
					// deltaPosition is measured from the previous finger position only while the
					// finger is down. For example, down 100 200 then move 110 205 gives (10, 5). A
					// fresh down gives (0, 0).
					Input.touches = new[] { new Touch { position = to, deltaPosition = fingerDown ? to - finger : new Vector2(0, 0), phase = phase } };
					finger = to;
					fingerDown = true;
					break;
				case "up":
					// The finger lifts where it last was, and Ended is seen for one frame.
					Input.touches = new[] { new Touch { position = finger, phase = TouchPhase.Ended } };
					fingerDown = false;
					break;
				case "wait":
					// The count is the duration over FrameTime, rounded. wait 0.5 gives 15 frames,
					// and wait 0.01 gives 0.3, which rounds to 0 frames.
					frames = (int)Math.Round(Num(w[1]) / FrameTime);
					break;
				case "shop":
					UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Shop);
					break;
				case "click":
					GameObject btn = ShopButton(w[1]);
					// A press followed by a release. ButtonBase clicks on the release by default.
					btn.SendMessage("OnPress", true);
					btn.SendMessage("OnPress", false);
					break;
				default:
					// An unknown word throws, which ends the run of lines.
					throw new ArgumentException("unknown line: " + line);
			}
			for (int i = 0; i < frames; i++) {
				Engine.Frame(FrameTime);
				// After each frame, a held finger becomes Stationary at the same spot and a lifted
				// one leaves no touches. So Began, Moved and Ended each last exactly one frame.
				Input.touches = fingerDown ? new[] { new Touch { position = finger, phase = TouchPhase.Stationary } } : new Touch[0];
			}
		}
	}

	/// <summary>
	/// The invariant culture makes 1.5 parse the same whatever the machine's locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public UIShop Shop {
		get {
			// GetOpenPanel gives null while the shop panel is closed, so this property is null
			// then.
			GameObject go = UIManager.Instance.GetOpenPanel(UIManager.UIPanelType.Shop);
			return go != null ? go.GetComponent<UIShop>() : null;
		}
	}

	/// <summary>
	/// A click line only works while the shop is open, because each case reads from Shop.
	/// </summary>
	GameObject ShopButton(string name) {
		UIShop shop = Shop;
		switch (name) {
			case "aid": return shop.aidBtn.gameObject;
			case "supply": return shop.supplyBtn.gameObject;
			case "tools": return shop.toolsBtn.gameObject;
			case "bag": return shop.bagBtn.gameObject;
			case "cross": return shop.crossBtn;
			// The press is sent to VideoBtn, the sprite's parent, rather than to the sprite.
			case "video": return shop.videoBtnSprite.transform.parent.gameObject;
		}
		throw new ArgumentException("unknown button: " + name);
	}

	/// <summary>"X Y": where the main camera sees a point now.</summary>
	public string Pixel(Vector3 world) {
		// The result depends on where the main camera is now. Target points printed at the start
		// stop matching once the camera pans or zooms.
		Vector3 s = Camera.mainCamera.WorldToScreenPoint(world);
		// Screen coordinates are rounded to whole pixels so they can go straight into down and
		// move lines.
		return Mathf.RoundToInt(s.x) + " " + Mathf.RoundToInt(s.y);
	}

	/// <summary>The screen point of each target, for the touches.</summary>
	public IEnumerable<string> Targets() {
		// A --menu run has no level, so there are no targets.
		if (!inLevel) yield break;
		yield return "body " + Pixel(body.transform.position);
		// The amputation point is read from SelectTool in world space. It is the stump's cut
		// point.
		yield return "amputation " + Pixel(SelectTool.Instance.amputationPos);
		yield return "organ " + Pixel(organ.transform.position);
		foreach (GameObject piece in pieces) yield return piece.name + " " + Pixel(piece.transform.position);
		yield return "loose " + Pixel(looseItem.transform.position);
		yield return "clutter " + Pixel(clutterItem.transform.position);
		foreach (GameObject blood in organBloods) yield return blood.name + " " + Pixel(blood.transform.position);
	}
}
