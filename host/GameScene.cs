/*
 * Creates every object of the game scene in code; Host registers Build as the builder for
 * "GameScene" and watches the built flag. Build makes the item set first, because the inventory,
 * both skiers and Story.Fill all read it. It then creates the managers, the inactive UI roots and
 * the map, then the run's objects and HUD, each wired to objects made earlier. The private helpers
 * each return one configured object or prefab. Several prefabs are shared: one bird by all ten
 * trees, and the corpse footprint by both corpse scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds "GameScene": the managers, the roots SceneManager switches with the UI under them, the
/// map, the run, the prefabs and the inspector values the scripts need. Art is blank.
/// </summary>
static class GameScene
{
	/// <summary>
	/// Set to true only as the last step of Build; Host.Start clears it, then runs frames until it
	/// is true and no SwitchScene remains. If Build throws partway, it stays false and Host.Start
	/// runs its full 1000 frames.
	/// </summary>
	public static bool built;

	/// <summary>
	/// Later steps depend on earlier ones: the camera rig targets the player's cameraTarget, the
	/// ending reuses SceneManager's fade images, and Story.Fill runs only after the chat window and
	/// its buttons exist.
	/// </summary>
	public static void Build()
	{
		// Must come first: the inventory fields, the default hat, body and gear of both skiers,
		// and Story.Fill all read these arrays.
		Items items = MakeItems();

		// Always-active managers.
		SceneManager scene = Make.Obj<SceneManager>("SceneManager");
		GM gm = Make.Obj<GM>("GM");
		Make.Fill(Make.Obj<SoundManager>("SoundManager"));
		InventoryManager inventory = Make.Obj<InventoryManager>("InventoryManager");
		inventory.hats = items.hats;
		inventory.bodies = items.bodies;
		inventory.gear = items.gear;
		inventory.eightiesHat = items.eightiesHat;
		inventory.eightiesBody = items.eightiesBody;
		inventory.eightiesGear = items.eightiesGear;
		// Three fixed vectors, (1,1,1), (2,2,2) and (3,3,3); what they select is left to
		// InventoryManager.
		inventory.gearSetArray = new Vector3[] { new Vector3(1, 1, 1), new Vector3(2, 2, 2), new Vector3(3, 3, 3) };
		InventoryMenu inventoryMenu = Make.Obj<InventoryMenu>("InventoryMenu");
		Make.Obj<SocialManager>("SocialManager");
		IapManager iap = Make.Obj<IapManager>("IapManager");
		// The field starterCostText is passed to Make.Fill by name here. It is assigned its own
		// Text later, under the starter-offer root.
		Make.Fill(iap, "starterCostText");
		Make.Obj<TimeManager>("TimeManager");
		Make.Obj<AdManager>("AdManager");
		Make.Obj<PerformanceManager>("PerformanceManager");
		ColorCorrectionManager colours = Make.Obj<ColorCorrectionManager>("ColorCorrectionManager");
		Make.Fill(Make.Obj<Prompt>("Prompt"));
		LarryAdviceManager larry = Make.Obj<LarryAdviceManager>("LarryAdviceManager");
		// Fills the advice manager and then sets its advice, openers and thinking lines.
		Larry(larry);
		CharacterEventManager events = Make.Obj<CharacterEventManager>("CharacterEventManager");
		LeaderboardMenu leaderboard = Make.Obj<LeaderboardMenu>("LeaderboardMenu");
		LandSlidersEventManager clues = Make.Obj<LandSlidersEventManager>("LandSlidersEventManager");
		// The clue prefab gets a SpriteRenderer as an extra component, and its spriteRenderer
		// field is pointed at it on the next line.
		clues.cluePrefab = Make.Prefab<LandSlidersClue>("Clue", typeof(SpriteRenderer));
		clues.cluePrefab.spriteRenderer = clues.cluePrefab.GetComponent<SpriteRenderer>();
		// A single clue, for level 6, at offset (12, -40), with a blank sprite.
		clues.clues = new ClueDef[] { new ClueDef { level = 6, offset = new Vector2(12, -40), graphic = new Sprite() } };

		// Roots switched by SceneManager.
		scene.mapRoot = Make.Obj("mapRoot");
		// Every root except mapRoot and splashRoot is made with false as Make.Obj's third
		// argument.
		scene.gameRoot = Make.Obj("gameRoot", null, false);
		scene.controlSelection = Make.Obj("controlSelection", null, false);
		Buttons(scene.controlSelection.transform, "SwipeButton", "TapButton");
		scene.inventoryRoot = Make.Obj("inventoryRoot", null, false);
		scene.inventoryPlayerCamera = Make.Obj("inventoryPlayerCamera", null, false);
		scene.settingsRoot = Make.Obj("settingsRoot", null, false);
		scene.splashRoot = Make.Obj("splashRoot");
		scene.progressRoot = Make.Obj("progressRoot", null, false);
		scene.nepalRoot = Make.Obj("nepalRoot", null, false);
		// Buttons returns the buttons in the order of the names, so all three Nepal buttons are
		// set non-interactable.
		foreach (Button b in Buttons(scene.nepalRoot.transform, "DonateButton", "CloseButton", "DetailsButton"))
			b.interactable = false;
		scene.larryRoot = Make.Obj("larryRoot", null, false);
		scene.starterOfferRoot = Make.Obj("starterOfferRoot", null, false);
		Buttons(scene.starterOfferRoot.transform, "BuyButton");
		iap.starterCostText = Make.Obj<Text>("CostText", scene.starterOfferRoot.transform);
		scene.leaderboardRoot = Make.Obj("leaderboardRoot", null, false);
		scene.inventoryMenu = inventoryMenu;
		// The same two images are handed to the EndingManager further down, so the scene switches
		// and the ending share one pair of fades.
		scene.fadeIn = Make.Obj<Image>("FadeIn", null, false);
		scene.fadeOut = Make.Obj<Image>("FadeOut", null, false);

		// Gear menu.
		inventoryMenu.menuPlayer = Make.Obj<MenuPlayer>("MenuPlayer", scene.inventoryPlayerCamera.transform);
		Make.Fill(inventoryMenu.menuPlayer);
		Make.Obj<Camera>("MenuCamera", scene.inventoryPlayerCamera.transform);
		inventoryMenu.hatList = Make.Obj("HatList", scene.inventoryRoot.transform).transform;
		inventoryMenu.bodyList = Make.Obj("BodyList", scene.inventoryRoot.transform).transform;
		inventoryMenu.gearList = Make.Obj("GearList", scene.inventoryRoot.transform).transform;
		inventoryMenu.hatElementPrefab = FilledPrefab<HatListElement>("HatElement");
		inventoryMenu.bodyElementPrefab = FilledPrefab<BodyListElement>("BodyElement");
		inventoryMenu.gearElementPrefab = FilledPrefab<GearListElement>("GearElement");

		// Settings pages, progress, leaderboard.
		ScrollRect pages = Make.Obj<ScrollRect>("Pages", scene.settingsRoot.transform);
		// The snap script sits on the same object as the ScrollRect.
		pages.gameObject.AddComponent<ScrollRectSnap>();
		PageIndicator pageIndicator = Make.Obj<PageIndicator>("PageIndicator", scene.settingsRoot.transform);
		pageIndicator.activeColor = Color.white;
		pageIndicator.inactiveColor = Color.grey;
		// The indicator hears every scroll change through this listener.
		pages.onValueChanged.AddListener(pageIndicator.ValueChanged);
		// Four page dots are made under the indicator. Dot 0 starts in the active colour, to match
		// the first page.
		for (int i = 0; i < 4; i++)
			Make.Obj<Image>("Page" + i, pageIndicator.transform).color = i == 0 ? pageIndicator.activeColor : pageIndicator.inactiveColor;
		Make.Fill(Make.Obj<LightingButton>("LightingButton", scene.settingsRoot.transform));
		Buttons(scene.settingsRoot.transform, "MuteButton");
		Make.Fill(Make.Obj<SocialButton>("SocialButton", scene.settingsRoot.transform));
		Make.Fill(Make.Obj<ProgressScreen>("ProgressScreen", scene.progressRoot.transform));
		Make.Obj<Text>("DailyRaceTimer", scene.leaderboardRoot.transform).gameObject.AddComponent<DailyRaceTimer>();
		leaderboard.entryParent = Make.Obj("Entries", scene.leaderboardRoot.transform).transform;
		leaderboard.entryPrefab = FilledPrefab<LeaderboardEntry>("LeaderboardEntry");

		// Short names for the two roots under which the map and the run objects are placed.
		Transform map = scene.mapRoot.transform;
		Transform game = scene.gameRoot.transform;

		// Map: camera, its target, spawner, UI and mountain layers.
		MapCameraTarget cameraTarget = Make.Obj<MapCameraTarget>("MapCameraTarget", map);
		// The map camera gets orthographic size 200 and the game camera size 14, so the map shows
		// a far wider area.
		Camera mapCamera = Camera("MapCamera", map, 200);
		// The map camera's colour-correction curves, and the game camera's, are handed to
		// ColorCorrectionManager as mapCC and cc.
		colours.mapCC = mapCamera.gameObject.AddComponent<ColorCorrectionCurves>();
		mapCamera.gameObject.AddComponent<AudioListener>();
		CameraRigMap mapRig = mapCamera.gameObject.AddComponent<CameraRigMap>();
		mapRig.mCamera = mapCamera;
		mapRig.target = cameraTarget.transform;
		mapRig.snapToTarget = true;
		mapRig.shakeAnchor = Make.Obj("ShakeAnchor", mapCamera.transform).transform;
		// Each rig gets its own scrolling background, parented to the camera or rig so that it
		// moves with it.
		mapRig.bg = Background(mapCamera.transform);
		cameraTarget.mapCamera = mapCamera;
		MapSpawner spawner = Make.Obj<MapSpawner>("MapSpawner", map);
		spawner.worldParent = Make.Obj("MapWorld", map).transform;
		spawner.canvas = Make.Obj("MapCanvas", map).transform;
		spawner.cameraTarget = cameraTarget;
		// LevelButton returns a finished prefab, so the spawner holds a template rather than a
		// live button.
		spawner.levelButton = LevelButton();
		RandomSprite mapTree = Make.Prefab<RandomSprite>("MapTree", typeof(SpriteRenderer));
		mapTree.spriteRenderer = mapTree.GetComponent<SpriteRenderer>();
		// Sixteen placeholder sprites each for the normal and the challenge look of a map tree.
		mapTree.spriteArray = Make.Sprites(16);
		mapTree.challengeSpriteArray = Make.Sprites(16);
		spawner.treePrefabs = new RandomSprite[] { mapTree };
		spawner.cliffTilePrefab = CliffTilePrefab("MapCliffTile");
		spawner.pathPrefab = Make.Prefab<SpriteRenderer>("MapPath").gameObject;
		MapLine line = Make.Prefab<MapLine>("MapLine", typeof(MeshRenderer));
		line.activeColour = Color.white;
		line.inactiveColour = Color.grey;
		line.challengeActiveColour = new Color(1f, 0.5f, 0.5f);
		line.challengeInactiveColour = new Color(0.3f, 0.3f, 0.3f);
		spawner.linePathPrefab = line.gameObject;
		// Each map layout asset comes in a pair: a normal file and a "_hard" file for buttons,
		// trees and cliffs.
		spawner.buttonData = Make.Data("buttondata.bytes");
		spawner.buttonDataHard = Make.Data("buttondata_hard.bytes");
		spawner.treeData = Make.Data("treedata.bytes");
		spawner.treeDataHard = Make.Data("treedata_hard.bytes");
		spawner.cliffData = Make.Data("cliffdata.bytes");
		spawner.cliffDataHard = Make.Data("cliffdata_hard.bytes");
		MapUI mapUI = Make.Obj<MapUI>("MapUI", map);
		mapUI.cameraTarget = cameraTarget;
		mapUI.lockedColor = Color.grey;
		mapUI.unlockedColor = Color.white;
		mapUI.easyCompleteColor = new Color(1f, 0.8f, 0.2f);
		mapUI.hardCompleteColor = Color.red;
		Make.Fill(mapUI);
		MountainController mountains = Make.Obj<MountainController>("MountainController", map);
		mountains.cameraTarget = cameraTarget.transform;
		Make.Fill(mountains);

		// The run.
		Player player = MakePlayer(game, items);
		PlayerAI ai = MakePlayerAI(game, items);
		CameraRig rig = Make.Obj<CameraRig>("CameraRig", game);
		rig.shakeAnchor = Make.Obj("ShakeAnchor", rig.transform).transform;
		// The camera hangs under shakeAnchor, which hangs under the rig.
		rig.mCamera = Camera("GameCamera", rig.shakeAnchor, 14);
		colours.cc = rig.mCamera.gameObject.AddComponent<ColorCorrectionCurves>();
		rig.target = player.cameraTarget;
		rig.bg = Background(rig.transform);
		rig.screenEdgeLeft = ScreenEdge("ScreenEdgeLeft", game);
		rig.screenEdgeRight = ScreenEdge("ScreenEdgeRight", game);
		// The bottom edge is parented to the rig, while the left and right edges sit directly
		// under the game root.
		rig.screenEdgeBottom = ScreenEdge("ScreenEdgeBottom", rig.transform);
		ProcGen procGen = MakeProcGen(game);
		PathMaker pathMaker = Make.Obj<PathMaker>("PathMaker", game);
		pathMaker.gameRoot = game;
		pathMaker.pathTilePrefab = Make.Prefab<PathTile>("PathTile", typeof(SpriteRenderer)).gameObject;
		// The PathTile is read back from the prefab object to give it three sprites.
		pathMaker.pathTilePrefab.GetComponent<PathTile>().spriteArray = Make.Sprites(3);
		FlagIndicator flagIndicator = Make.Obj<FlagIndicator>("FlagIndicator", game);
		flagIndicator.gameObject.AddComponent<SpriteRenderer>();
		flagIndicator.redFlagColour = Color.red;
		flagIndicator.blueFlagColour = Color.blue;
		Corpse corpse = Make.Obj<Corpse>("Corpse", game);
		// This footprint prefab is reused by CorpseDeer below; the deer and each chaser make their
		// own through FootPrint.
		corpse.footPrintPrefab = FootPrint();
		Make.Fill(corpse);
		Make.Obj<CorpseDeer>("CorpseDeer", game).footPrintPrefab = corpse.footPrintPrefab;
		events.billboard = Make.Obj<Billboard>("Billboard", game);
		events.billboard.gameObject.AddComponent<SpriteRenderer>();
		Make.Fill(events.billboard);
		events.blimp = Make.Obj<Blimp>("Blimp", game);
		events.blimp.gameObject.AddComponent<SpriteRenderer>();
		Make.Fill(events.blimp);
		EndingManager ending = Make.Obj<EndingManager>("EndingManager", game);
		// Bear and yeti come from one builder and differ only in name and the isYeti flag.
		ending.bearPrefab = ChaserPrefab("Bear", false);
		ending.yetiPrefab = ChaserPrefab("Yeti", true);
		ending.heliPrefab = HeliPrefab();
		// Three gravestone lines for the bear, sky and yeti endings, with indexes 0, 1 and 2
		// passed to Story.Event.
		ending.endingEvents = new CharacterEvent[] {
			Story.Event(CharacterEnum.Gravestone, 0, "Here lies a skier, taken by the bear."),
			Story.Event(CharacterEnum.Gravestone, 1, "Here lies a skier, taken from the sky."),
			Story.Event(CharacterEnum.Gravestone, 2, "Here lies a skier, taken by the yeti.") };
		ending.heliEvent = Story.Event(CharacterEnum.UNAgent, 0, "Target down. Heading back to base.");
		ending.fadeIn = scene.fadeIn;
		ending.fadeOut = scene.fadeOut;
		Make.Fill(ending);
		Make.Fill(Make.Obj<Helicopter>("Helicopter", game));
		// Two tutorials: the first with swipe set to true, the second with it set to false.
		gm.tutorials = new TutorialController[] { Tutorial("SwipeTutorial", game, true), Tutorial("TapTutorial", game, false) };

		// The in-run HUD.
		CanvasGroup hud = Make.Obj<CanvasGroup>("GameUI", game);
		// SceneManager gets the HUD's CanvasGroup.
		scene.gameUICanvas = hud;
		gm.flagIndicator = flagIndicator;
		gm.pauseButton = Make.Obj<Button>("PauseButton", hud.transform, false).gameObject;
		gm.pauseMenu = Make.Obj("PauseMenu", hud.transform, false);
		gm.skipButton = Make.Obj<Button>("SkipButton", hud.transform, false).gameObject;
		gm.timer = Make.Obj<Timer>("Timer", hud.transform);
		gm.timer.gameObject.AddComponent<Animator>();
		gm.timerText = Make.Obj<Text>("TimerText", gm.timer.transform);
		gm.levelInfo = Make.Obj<LevelInfo>("LevelInfo", hud.transform);
		Make.Fill(gm.levelInfo);
		gm.moneyText = Make.Obj<Text>("MoneyText", hud.transform);
		EndGameUI endScreen = Make.Obj<EndGameUI>("Options", hud.transform, false);
		Make.Fill(endScreen);
		gm.options = endScreen.gameObject;
		gm.finishTimeText = Make.Obj<Text>("FinishTimeText", endScreen.transform);
		gm.moneyTextRaceComplete = Make.Obj<Text>("MoneyTextRaceComplete", endScreen.transform);
		gm.nextButton = Make.Obj<NextButton>("NextButton", endScreen.transform);
		// Make.Add returns a general component, which is cast to Button here.
		gm.nextButton.button = (Button)Make.Add(gm.nextButton.gameObject, typeof(Button));
		Make.Fill(gm.nextButton);
		// The rank-up root and its three item views are made with false as the third argument. The
		// views are filled before their controller.
		gm.rankUpRoot = Make.Obj<RankRewardController>("RankUp", hud.transform, false);
		gm.rankUpRoot.hatView = Make.Obj<HatListElement>("HatView", gm.rankUpRoot.transform, false);
		gm.rankUpRoot.bodyView = Make.Obj<BodyListElement>("BodyView", gm.rankUpRoot.transform, false);
		gm.rankUpRoot.gearView = Make.Obj<GearListElement>("GearView", gm.rankUpRoot.transform, false);
		Make.Fill(gm.rankUpRoot.hatView);
		Make.Fill(gm.rankUpRoot.bodyView);
		Make.Fill(gm.rankUpRoot.gearView);
		Make.Fill(gm.rankUpRoot);
		// Filled only after all of its HUD fields above are set.
		Make.Fill(gm);
		leaderboard.inGameParent = Make.Obj("InGameLeaderboard", hud.transform).transform;
		Make.Fill(leaderboard);

		// Dialogue window and the story data.
		events.chatWindow = Make.Obj("ChatWindow", events.transform, false);
		events.chatText = Make.Obj<Text>("ChatText", events.chatWindow.transform);
		events.charName = Make.Obj<Text>("CharName", events.chatWindow.transform);
		events.charPortrait = Make.Obj<Image>("CharPortrait", events.chatWindow.transform);
		events.continueButton = Make.Obj<Button>("ContinueButton", events.chatWindow.transform).gameObject;
		// Each button group is its own object holding the named buttons.
		events.rateButtons = Choice(events.chatWindow.transform, "RateButtons", "Rate", "Later", "NoThanks");
		events.removeAdButtons = Choice(events.chatWindow.transform, "RemoveAdButtons", "RemoveAds", "NoThanks");
		events.endlessButtons = Choice(events.chatWindow.transform, "EndlessButtons", "Yes", "No");
		Make.Fill(events);
		// Must follow Make.Fill(events), since the story data is added to the already filled event
		// manager.
		Story.Fill(events, items);

		// Five colour stops; each value sets where the r, g and b curves end.
		colours.colorStops = new ColorValues[] { Colours(0.9f), Colours(1f), Colours(0.8f), Colours(0.6f), Colours(0.9f) };
		colours.challengeMountain = Colours(0.7f);
		colours.blankColours = Colours(1f);
		colours.blankKey = Color.white;
		colours.regularKey = Color.white;

		// Last step; Host.Start waits on this flag.
		built = true;
	}

	/// <summary>
	/// The skier, its parts (placeholders under it), trail prefab and collider on layer "Player".
	/// </summary>
	static Player MakePlayer(Transform game, Items items)
	{
		// The human skier; it differs from MakePlayerAI in having the ski collider and in the name
		// of its trail prefab.
		Player player = Make.Obj<Player>("Player", game);
		player.trailPrefab = TrailPrefab("Trail");
		player.hatRenderer = Hat(player.transform);
		player.defaultHat = items.hats[0];
		player.defaultBody = items.bodies[0];
		player.defaultGear = items.gear[0];
		// A trigger circle of radius 0.3 on the "Player" layer and tag, with a kinematic
		// Rigidbody2D on the same object.
		CircleCollider2D ski = Make.Obj<CircleCollider2D>("SkiCollider", player.transform);
		ski.radius = 0.3f;
		ski.isTrigger = true;
		ski.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		ski.gameObject.layer = LayerMask.NameToLayer("Player");
		ski.gameObject.tag = "Player";
		player.skiCollider = ski;
		// "trail" is passed to Make.Fill by name, as starterCostText is for the IAP manager.
		Make.Fill(player, "trail");
		return player;
	}

	/// <summary>
	/// The computer skier: same hat, defaults and trail setup as the player, but no collider, and
	/// it carries a deer-corpse prefab.
	/// </summary>
	static PlayerAI MakePlayerAI(Transform game, Items items)
	{
		PlayerAI ai = Make.Obj<PlayerAI>("PlayerAI", game);
		ai.trailPrefab = TrailPrefab("AITrail");
		ai.hatRenderer = Hat(ai.transform);
		ai.defaultHat = items.hats[0];
		ai.defaultBody = items.bodies[0];
		ai.defaultGear = items.gear[0];
		// The deer corpse is a bare SpriteRenderer prefab.
		ai.SerenitysDeerCorpse = Make.Prefab<SpriteRenderer>("DeerCorpse").gameObject;
		Make.Fill(ai, "trail");
		return ai;
	}

	/// <summary>
	/// A HatRenderer with a MeshRenderer on the same object, stored back into its hatRenderer
	/// field.
	/// </summary>
	static HatRenderer Hat(Transform parent)
	{
		HatRenderer hat = Make.Obj<HatRenderer>("Hat", parent);
		hat.hatRenderer = hat.gameObject.AddComponent<MeshRenderer>();
		return hat;
	}

	/// <summary>
	/// A trail prefab with a NeonTrail on the same object. The NeonTrail points back at the
	/// TrailRenderer, and both the trail time and the loop duration are 1 second.
	/// </summary>
	static TrailRenderer TrailPrefab(string name)
	{
		TrailRenderer trail = Make.Prefab<TrailRenderer>(name, typeof(NeonTrail));
		trail.time = 1f;
		NeonTrail neon = trail.GetComponent<NeonTrail>();
		neon.trail = trail;
		neon.loopDuration = 1f;
		neon.gradient = new Gradient();
		return trail;
	}

	/// <summary>
	/// The run's obstacle prefabs: three poles, two snow patches, a cliff, a deer and five normal
	/// and five gnarly trees.
	/// </summary>
	static ProcGen MakeProcGen(Transform game)
	{
		ProcGen procGen = Make.Obj<ProcGen>("ProcGen", game);
		procGen.gameRoot = game;
		procGen.redPolePrefab = PolePrefab("RedPole", FlagColour.red);
		procGen.bluePolePrefab = PolePrefab("BluePole", FlagColour.blue);
		procGen.finishLinePrefab = PolePrefab("FinishLine", FlagColour.finish);
		procGen.icySnowPrefab = PatchPrefab("IcySnow", true);
		procGen.deepSnowPrefab = PatchPrefab("DeepSnow", false);
		procGen.cliffControllerPrefab = CliffPrefab();
		procGen.DeerPrefab = DeerPrefab();
		// One bird prefab, made once and shared by all ten tree prefabs.
		GameObject bird = BirdPrefab();
		procGen.treePrefabs = new Obstacle[5];
		procGen.gnarlyTreePrefabs = new Obstacle[5];
		for (int i = 0; i < 5; i++)
		{
			procGen.treePrefabs[i] = TreePrefab("Tree" + i, bird);
			procGen.gnarlyTreePrefabs[i] = TreePrefab("GnarlyTree" + i, bird);
		}
		return procGen;
	}

	/// <summary>
	/// Only the finish pole gets a FinishLine mesh child and its two line materials.
	/// </summary>
	static Pole PolePrefab(string name, FlagColour colour)
	{
		GameObject go = Make.Obj(name);
		Pole pole = go.AddComponent<Pole>();
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<ZDepthStatic>();
		pole.colour = colour;
		if (colour == FlagColour.finish)
		{
			pole.finishLine = Make.Obj<MeshRenderer>("FinishLine", go.transform);
			pole.endlessLineMat = new Material();
			pole.regualarLineMat = new Material();
		}
		// Filled before it becomes a prefab, so the prefab keeps the filled values.
		Make.Fill(pole);
		Engine.MakePrefab(go);
		return pole;
	}

	/// <summary>
	/// An obstacle object, not yet a prefab: sprite, depth and a trigger box of the given size.
	/// </summary>
	static Obstacle NewObstacle(string name, Vector2 size)
	{
		// Every obstacle carries a sprite, a ZDepthStatic and a trigger box; the callers set the
		// flags and make the prefab.
		Obstacle obstacle = Make.Obj<Obstacle>(name);
		obstacle.gameObject.AddComponent<SpriteRenderer>();
		obstacle.gameObject.AddComponent<ZDepthStatic>();
		BoxCollider2D box = obstacle.gameObject.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = size;
		return obstacle;
	}

	/// <summary>
	/// A 6 by 4 box, icy or deep, never both: isDeep is always the opposite of isIcy.
	/// </summary>
	static Obstacle PatchPrefab(string name, bool icy)
	{
		Obstacle patch = NewObstacle(name, new Vector2(6, 4));
		patch.isIcy = icy;
		patch.isDeep = !icy;
		Engine.MakePrefab(patch.gameObject);
		return patch;
	}

	/// <summary>
	/// A solid 1 by 1 tree with the shared bird prefab.
	/// </summary>
	static Obstacle TreePrefab(string name, GameObject bird)
	{
		Obstacle tree = NewObstacle(name, new Vector2(1, 1));
		tree.isTree = true;
		tree.isSolid = true;
		tree.birdPrefab = bird;
		Engine.MakePrefab(tree.gameObject);
		return tree;
	}

	/// <summary>
	/// A bird with three sprites, speed 2 and a flap timer base of 0.1.
	/// </summary>
	static GameObject BirdPrefab()
	{
		GameObject go = Make.Obj("Bird");
		Bird bird = go.AddComponent<Bird>();
		bird.spriteRenderer = go.AddComponent<SpriteRenderer>();
		bird.spriteArray = Make.Sprites(3);
		bird.speed = 2f;
		bird.flapTimerBase = 0.1f;
		Make.Fill(bird);
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// The trigger edge collider on the root is the top lip. The CliffFace child holds the solid
	/// cliff obstacle and its trigger polygon.
	/// </summary>
	static CliffController CliffPrefab()
	{
		GameObject go = Make.Obj("CliffController");
		CliffController cliff = go.AddComponent<CliffController>();
		cliff.topLip = go.AddComponent<EdgeCollider2D>();
		cliff.topLip.isTrigger = true;
		GameObject face = Make.Obj("CliffFace", go.transform);
		cliff.obstacleObject = face.AddComponent<PolygonCollider2D>();
		cliff.obstacleObject.isTrigger = true;
		Obstacle obstacle = face.AddComponent<Obstacle>();
		obstacle.isSolid = true;
		obstacle.isCliff = true;
		face.AddComponent<ZDepthStatic>();
		cliff.cliffTilePrefab = CliffTilePrefab("CliffTile");
		Engine.MakePrefab(go);
		return cliff;
	}

	/// <summary>
	/// Shared builder for the map tiles and the in-run cliff tiles; each gets 88 normal and 88 dark
	/// sprites.
	/// </summary>
	static CliffTile CliffTilePrefab(string name)
	{
		CliffTile tile = Make.Prefab<CliffTile>(name, typeof(SpriteRenderer));
		tile.spriteRenderer = tile.GetComponent<SpriteRenderer>();
		tile.cliffSprites = Make.Sprites(88);
		tile.darkCliffSprites = Make.Sprites(88);
		return tile;
	}

	/// <summary>
	/// A solid 1.5 by 1 obstacle with a Deer script and Animator, flagged with isDear, and with a
	/// footprint prefab of its own.
	/// </summary>
	static Deer DeerPrefab()
	{
		Obstacle obstacle = NewObstacle("Deer", new Vector2(1.5f, 1f));
		obstacle.isSolid = true;
		obstacle.isDear = true;
		Deer deer = obstacle.gameObject.AddComponent<Deer>();
		deer.anim = obstacle.gameObject.AddComponent<Animator>();
		deer.footPrintPrefab = FootPrint();
		Make.Fill(deer);
		Engine.MakePrefab(deer.gameObject);
		return deer;
	}

	/// <summary>
	/// Each call makes a new footprint prefab, so callers that need the same one must share the
	/// result.
	/// </summary>
	static GameObject FootPrint()
	{
		return Make.Prefab<SpriteRenderer>("FootPrint", typeof(RecycleOnLeaveScreen)).gameObject;
	}

	/// <summary>
	/// A solid 2 by 2 obstacle. Its TreeFinder child is a radius-6 trigger on the "Yeti" layer for
	/// both bear and yeti.
	/// </summary>
	static Chaser ChaserPrefab(string name, bool yeti)
	{
		Obstacle obstacle = NewObstacle(name, new Vector2(2, 2));
		obstacle.isSolid = true;
		Chaser chaser = obstacle.gameObject.AddComponent<Chaser>();
		chaser.anim = obstacle.gameObject.AddComponent<Animator>();
		chaser.isYeti = yeti;
		CircleCollider2D finder = Make.Obj<CircleCollider2D>("TreeFinder", chaser.transform);
		finder.radius = 6f;
		finder.isTrigger = true;
		finder.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		finder.gameObject.layer = LayerMask.NameToLayer("Yeti");
		chaser.treeFinder = finder;
		chaser.footPrintPrefab = FootPrint();
		Make.Fill(chaser);
		Engine.MakePrefab(chaser.gameObject);
		return chaser;
	}

	/// <summary>
	/// The attack helicopter: a sprite and a Targeter whose target is a child sprite.
	/// </summary>
	static Targeter HeliPrefab()
	{
		GameObject go = Make.Obj("AttackHelicopter");
		Targeter heli = go.AddComponent<Targeter>();
		go.AddComponent<SpriteRenderer>();
		heli.target = Make.Obj<SpriteRenderer>("Target", go.transform).transform;
		Make.Fill(heli);
		Engine.MakePrefab(go);
		return heli;
	}

	/// <summary>
	/// A UI prefab with RectTransform, Image, MapButton, MapLevelButton and a Label text. It sets
	/// the colour for each normal, hard and challenge state.
	/// </summary>
	static GameObject LevelButton()
	{
		GameObject go = Make.Obj("LevelButton");
		go.AddComponent<RectTransform>();
		go.AddComponent<Image>();
		go.AddComponent<MapButton>();
		MapLevelButton button = go.AddComponent<MapLevelButton>();
		button.activeColour = Color.white;
		button.completeColour = new Color(0.6f, 0.8f, 1f);
		button.perfectColour = new Color(1f, 0.8f, 0.2f);
		button.inactiveColour = Color.grey;
		button.hardActiveColour = new Color(1f, 0.7f, 0.7f);
		button.hardCompleteColour = new Color(0.9f, 0.4f, 0.4f);
		button.hardInactiveColour = new Color(0.5f, 0.3f, 0.3f);
		button.challengeOpenColour = new Color(0.9f, 0.9f, 1f);
		button.challengeEasyColour = new Color(1f, 0.7f, 0f);
		button.challengeHardColour = Color.red;
		button.challengeInactiveColour = new Color(0.3f, 0.3f, 0.3f);
		Make.Obj<Text>("Label", go.transform);
		Make.Fill(button);
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// The component is added, filled and only then turned into a prefab, and the component is
	/// returned.
	/// </summary>
	static T FilledPrefab<T>(string name) where T : Component
	{
		GameObject go = Make.Obj(name);
		T main = go.AddComponent<T>();
		Make.Fill(main);
		Engine.MakePrefab(go);
		return main;
	}

	/// <summary>
	/// Orthographic, placed at z = -10 under its parent, and tagged "MainCamera". The map and game
	/// cameras both get this tag.
	/// </summary>
	static Camera Camera(string name, Transform parent, float size)
	{
		Camera cam = Make.Obj<Camera>(name, parent);
		cam.orthographic = true;
		cam.orthographicSize = size;
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.gameObject.tag = "MainCamera";
		return cam;
	}

	/// <summary>
	/// A MeshRenderer plane scaled 40 by 40 under the parent, with the ScrollingBackground script
	/// returned.
	/// </summary>
	static ScrollingBackground Background(Transform parent)
	{
		GameObject go = Make.Obj("Background", parent);
		go.AddComponent<MeshRenderer>();
		go.transform.localScale = new Vector3(40, 40, 1);
		return go.AddComponent<ScrollingBackground>();
	}

	/// <summary>
	/// A trigger box on the "ScreenEdge" layer; the caller gets its GameObject.
	/// </summary>
	static GameObject ScreenEdge(string name, Transform parent)
	{
		BoxCollider2D edge = Make.Obj<BoxCollider2D>(name, parent);
		edge.isTrigger = true;
		edge.gameObject.layer = LayerMask.NameToLayer("ScreenEdge");
		return edge.gameObject;
	}

	/// <summary>
	/// Placed at world (0, -10, 0) with firstTutorial set.
	/// </summary>
	static TutorialController Tutorial(string name, Transform parent, bool swipe)
	{
		TutorialController tutorial = Make.Obj<TutorialController>(name, parent);
		tutorial.transform.position = new Vector3(0, -10, 0);
		tutorial.swipe = swipe;
		tutorial.firstTutorial = true;
		Make.Fill(tutorial);
		return tutorial;
	}

	/// <summary>
	/// Returns the new buttons in the order of the names given.
	/// </summary>
	static List<Button> Buttons(Transform parent, params string[] names)
	{
		List<Button> list = new List<Button>();
		foreach (string n in names)
			list.Add(Make.Obj<Button>(n, parent));
		return list;
	}

	/// <summary>
	/// The group object is made with false as Make.Obj's third argument, and its buttons go under
	/// it.
	/// </summary>
	static GameObject Choice(Transform parent, string name, params string[] buttons)
	{
		GameObject go = Make.Obj(name, parent, false);
		Buttons(go.transform, buttons);
		return go;
	}

	/// <summary>
	/// Each channel curve runs from 0 at input 0 to v at input 1, so with v = 0.8 a full channel
	/// maps to 0.8.
	/// </summary>
	static ColorValues Colours(float v)
	{
		ColorValues c = new ColorValues();
		c.r = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, v));
		c.g = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, v));
		c.b = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, v));
		c.selectiveTarget = Color.white;
		return c;
	}

	/// <summary>
	/// The three lists are assigned after Make.Fill, so these are the values left in the fields.
	/// </summary>
	static void Larry(LarryAdviceManager larry)
	{
		Make.Fill(larry);
		larry.adviceDatabase = new List<LarryAdvice>();
		// Five advice entries, each with two alive lines and one dead line; tips are numbered from
		// 1.
		for (int i = 0; i < 5; i++)
		{
			LarryAdvice advice = new LarryAdvice();
			advice.aliveAdvice = new List<string> { "Tip " + (i + 1) + ": look ahead to the next gate.", "Turn early and keep your speed." };
			advice.deadAdvice = new List<string> { "Tip " + (i + 1) + " from beyond: look ahead." };
			larry.adviceDatabase.Add(advice);
		}
		larry.openers = new List<string> { "Hey, got a minute?", "Larry here, listen up." };
		larry.thinkingLines = new List<string> { "Still thinking about the next tip.", "Give me some time." };
	}

	// The hats, bodies and gear (item 0 of each is the default), held in one asset.
	public class Items
	{
		/// <summary>
		/// Forty slots each; MakeItems fills every slot.
		/// </summary>
		public HatDefinition[] hats = new HatDefinition[40];
		public BodyDefinition[] bodies = new BodyDefinition[40];
		public GearDefinition[] gear = new GearDefinition[40];
		public HatDefinition eightiesHat;
		public BodyDefinition eightiesBody;
		public GearDefinition eightiesGear;
	}

	/// <summary>
	/// Makes forty hats, bodies and gear named "Hat 0" to "Gear 39", plus the three Eighties items,
	/// all under one "Items" root that is then made a prefab.
	/// </summary>
	static Items MakeItems()
	{
		Items items = new Items();
		GameObject root = Make.Obj("Items");
		for (int i = 0; i < 40; i++)
		{
			items.hats[i] = Item<HatDefinition>(root, "Hat " + i);
			items.bodies[i] = Item<BodyDefinition>(root, "Body " + i);
			items.gear[i] = Item<GearDefinition>(root, "Gear " + i);
		}
		items.eightiesHat = Item<HatDefinition>(root, "Eighties Hat");
		items.eightiesBody = Item<BodyDefinition>(root, "Eighties Body");
		items.eightiesGear = Item<GearDefinition>(root, "Eighties Gear");
		Engine.MakePrefab(root);
		return items;
	}

	/// <summary>
	/// Sets the public field itemName to the upper-cased name, so "Hat 3" becomes "HAT 3". Each
	/// item type must declare that field, or GetField returns null and the call throws.
	/// </summary>
	static T Item<T>(GameObject root, string name) where T : Component
	{
		T item = Make.Obj<T>(name, root.transform);
		Make.Fill(item);
		typeof(T).GetField("itemName").SetValue(item, name.ToUpper());
		return item;
	}
}
