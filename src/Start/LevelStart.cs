/*
 * Builds every level scene in code from the level list in config/worlds. Register gives Host one
 * builder per level id, and Build assembles the scene from that id. Each root object is made
 * inactive by Root and then filled with components, sprites, animators and buttons. The roots are
 * handed to LevelPowerups.Create while still inactive, then switched on together. GameManager with
 * GLLevelStates is created and activated last, after everything it drives already exists. Unity
 * defers Awake on inactive objects, so no component starts against a half-built scene.
 */
using Lib.GameEngine.Pool;
using Lib.InGame.FX.Tween;
using Lib.InGame.Terrain2D;
using Lib.InGame.Utils;
using Lib.Utils;
using UnityEngine;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameData.States;
using Zalriro.GameLogic;
using Zalriro.GameLogic.States;
using Zalriro.GameView;
using Zalriro.GameView.Audio;
using Zalriro.GameView.Hero;
using Zalriro.GameView.HUD;
using Zalriro.GameView.HUD.Controls;
using Zalriro.GameView.HUD.FX;
using Zalriro.GameView.HUD.Misc;
using Zalriro.GameView.HUD.Powerups;
using Zalriro.GameView.States;
using Zalriro.InteractiveObject;

using static Zalriro.Start.SceneParts;

namespace Zalriro.Start {

	// A level scene (any level id of config/worlds). Layout, world units (screen = world):
	//   Level/Terrain (GLTerrain, Terrain2D; "Terrain Data/Level": 18 x 7 cells of 0.4) at (-3.6, -2.8): x -3.6..3.6, y -2.8..0;
	//     solid below the surface at y -0.6, air above; its trigger box covers the whole rect (a touch there digs).
	//   Level/Spawn (tag Spawn) at (0, -0.35): the hero ("Player", layer 15; Particle2D pushes only that name) starts there and
	//     runs down at 0.8/s; leaving the terrain it falls. Level/End (layer 19) x -1.2..1.2, y -4.4..-4.0: falling in wins.
	//   Level/Obstacle (GLObstacle) x 2.05..2.55, y -2.15..-1.65: steering right (`axis Horizontal 1`) hits it at ~3 s.
	//   Level/Ground: solid floor x -10..10, y -6..-5.5, Level/Wall at its right end (y -5.5..-4.5): steering left the hero
	//     leaves the terrain at (-3.6, -2.7) and dies there (a hard fall, ~7 s). 101 only: Level/Tutorial activator
	//     (x -1.5..1.5, y -1.2..-1.0) shows HUD/UI Ingame/Tutorial control.
	//   LevelObjects.Create(level) adds its objects under "Level" (inactive while built; activated with it). Clickable objects
	//     belong outside the terrain rect (its box is created at Start, so a touch inside it hits the terrain).
	//   The held steering controls: HUD/UI Ingame/Bottom/Controls/Left at (-3, 6), .../Right at (3, 6): `touch down -3 6`,
	//     `wait 0.5`, `touch up` (tk2dUIManager presses the item under a touch).
	// Tap paths (`tap PATH`):
	//   Panels/Start/Panel/ Start Game, Back, Help, Free Cam/Button, Preview intro/Release
	//   Panels/Pause/Panel/ Resume, Reload, Quit, Help        Panels/Lose/Panel/ Reload, Quit, Facebook/Connect
	//   Panels/Win/Panel/ Next, Reload, Quit, Share, Facebook Panel/Connect, Facebook Panel/Connected/Controls/Top Ranking Control,
	//     .../Me Ranking Control          Panels/Premium/Panel/ Continue, Icon, No thanks, Buy
	//   HUD/UI Ingame/Top/Controls/ Pause, Reload        HUD/UI Ingame/Top/Digging bar/Texts/Fill it up
	//   HUD/UI Ingame/Bottom/Motor      HUD/UI Ingame/Bottom/Board/Powerups/ Freeze, Shield, Toolbox, Pheromon
	//   HUD/UI Ingame/Left/Preview bar/ Indicator, Release      HUD/Powerups/Pheromon/ Erase, Confirm
	//   HUD/Powerups/Toolbox/ Erase, Confirm          HUD/UI Ingame/Tutorial control/ Buttons, Accelerometer (101)
	public static class LevelStart {

		/// <summary>
		/// Walks every level of every world in config/worlds and registers a scene builder under
		/// that level's levelId; a duplicate id across worlds reaches Host.RegisterScene twice.
		/// </summary>
		public static void Register() {
			foreach (WorldXML world in GameDefinitionXML.Load("config/worlds").listWorlds)
				foreach (LevelXML level in world.levels) {
					// The lambda captures this per-level local, so each registered builder builds
					// its own level id rather than a shared loop value.
					string id = level.levelId;
					Host.RegisterScene(id, () => Build(id));
				}
		}

		/// <summary>
		/// Order matters: prefabs are registered first, roots are built inactive, LevelPowerups
		/// adds its parts, all roots are activated, and only then is the GameManager created.
		/// </summary>
		static void Build(string levelId) {
			KeptObject.Create();
			GameObject logic = Root("Logic");
			logic.AddComponent<GDEventsHandler>();
			logic.AddComponent<GLEventsHandler>();
			logic.AddComponent<GLScores>();
			logic.AddComponent<GLRewards>();
			GameObject pools = Root("Pools"), effects = Root("Effects"), input = Root("tk2dUIManager");
			pools.AddComponent<GLPool>();
			effects.AddComponent<GLEffects>();
			input.AddComponent<tk2dUIManager>();
			// Must run before Terrain and Hud, which load Prefabs/Brick, Prefabs/Trail and
			// Prefabs/Digging bar helper back through Resources.Load and cast them without a null
			// check.
			RegisterPrefabs();

			// The camera sits at z -10 and looks along +z at the z = 0 plane where the level, the
			// HUD (y 10) and the panels (y 20) are laid out.
			GameObject camera = Root("Main Camera", 0f, 0f, -10f);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<GLCamera>();

			GameObject level = Root("Level");
			Terrain(level);
			Place(level, "Spawn", 0f, -0.35f).tag = "Spawn";
			// Zone takes a centre and a size: centre (0, -4.2) with size 2.4 x 0.4 gives x
			// -1.2..1.2, y -4.4..-4.0, a trigger on layer 19.
			Zone(level, "End", 0f, -4.2f, 2.4f, 0.4f, true).layer = 19;
			// A solid box at centre (2.3, -1.9), 0.5 square, so x 2.05..2.55 and y -2.15..-1.65.
			Zone(level, "Obstacle", 2.3f, -1.9f, 0.5f, 0.5f, false).AddComponent<GLObstacle>();
			// 20 wide and 0.5 high at y -5.75 gives the floor x -10..10, y -6..-5.5.
			Zone(level, "Ground", 0f, -5.75f, 20f, 0.5f, false);
			// Centred on the floor's right end at x 10, 1 high, so it spans y -5.5..-4.5.
			Zone(level, "Wall", 10f, -5f, 0.2f, 1f, false);
			GameObject hero = Hero();
			// Hud builds UI Ingame/Tutorial control only for level 101, and the Find below is
			// guarded by the same test; if the two tests differ, Find returns null and .gameObject
			// throws.
			GameObject hud = Hud(levelId == "101");
			if (levelId == "101")
				Zone(level, "Tutorial activator", 0f, -1.1f, 3f, 0.2f, true).AddComponent<ObjectActivator>().objectToActivate =
					hud.transform.Find("UI Ingame/Tutorial control").gameObject;
			// Runs after the terrain and zones exist, so the objects it adds sit in an already
			// laid-out Level.
			LevelObjects.Create(level);
			GameObject panels = Panels();
			GameObject popups = Root("Popups");
			Child(popups, "Powerup star").AddComponent<GVPowerupStar>();
			// Anim here gives the star a default animator; LevelPowerups later replaces its
			// controller with the Idle/Bonus one.
			Anim(Child(popups, "Powerup star"));
			Sprite(popups, "Powerup star/Bonus/Bonus icon", "");
			// All roots are still inactive here, so whatever LevelPowerups adds is in place before
			// any component wakes.
			LevelPowerups.Create(levelId, logic, camera, level, hero, hud, panels, popups);

			// Activation follows this array's order, so logic, pools and effects wake before the
			// level, the hero and the HUD.
			foreach (GameObject root in new[] { logic, pools, effects, input, camera, level, hero, hud, panels, popups })
				root.SetActive(true);
			GameObject manager = Root("GameManager");
			GLLevelStates states = manager.AddComponent<GLLevelStates>();
			// Set before the manager is activated, so GLLevelStates already holds this value when
			// it first wakes.
			states.diggingJaugeLevel = 1f;
			manager.SetActive(true);
		}

		// Inspector prefabs: registered assets (out of the scene); their copies are active.
		static void RegisterPrefabs() {
			// Guards against double registration: once Prefabs/Brick can be loaded, a later Build
			// for any level or a reload skips the whole method.
			if (Resources.Load("Prefabs/Brick") != null) return;
			// Bricks share layer 9 with the terrain, so the layer-21/9 collision rule in
			// LevelPowerups applies to them too.
			GameObject brick = new GameObject("Brick") { layer = 9 };
			// Each template is kept inactive while its components are added, so none of them runs
			// on the template itself.
			brick.SetActive(false);
			brick.AddComponent<BoxCollider2D>();
			brick.AddComponent<Border>();
			Prefab("Prefabs/Brick", brick);
			GameObject trail = new GameObject("Trail");
			trail.SetActive(false);
			trail.AddComponent<TrailRenderer>();
			Prefab("Prefabs/Trail", trail);
			GameObject helper = new GameObject("Digging bar helper");
			helper.SetActive(false);
			helper.AddComponent<Follow>();
			Prefab("Prefabs/Digging bar helper", helper);
			GameObject waypoint = new GameObject("Pheromon waypoint");
			waypoint.SetActive(false);
			// The pool type index this waypoint registers under; it is kept as given.
			waypoint.AddComponent<GLEffectPheromon>().typeInPool = 3;
			Prefab("Pools/Effects/Pheromon waypoint", waypoint);
		}

		/// <summary>
		/// Registers the template before activating it; because it is active once registered, its
		/// instantiated copies start active.
		/// </summary>
		static void Prefab(string path, GameObject go) {
			Host.RegisterResource(path, go);
			go.SetActive(true);
		}

		/// <summary>
		/// The terrain's origin is its bottom-left corner, (-3.6, -2.8); 7 rows of 0.4 give 2.8, so
		/// its top edge is y 0.
		/// </summary>
		static void Terrain(GameObject level) {
			GameObject go = Place(level, "Terrain", -3.6f, -2.8f);
			go.layer = 9;
			Terrain2D terrain = go.AddComponent<Terrain2D>();
			terrain.terrainData = Resources.Load<TextAsset>("Terrain Data/Level");
			terrain.height = 7;
			terrain.texThreshold = 18;
			terrain.brick = (GameObject)Resources.Load("Prefabs/Brick");
			terrain.material = new Material(Shader.Find("Diggable"));
			// GLTerrain gets the trail template's transform, read back from the resource
			// registered in RegisterPrefabs.
			go.AddComponent<GLTerrain>()._trailPrefab = ((GameObject)Resources.Load("Prefabs/Trail")).transform;
		}

		// The hero, its sensors, its start base and its powerups.
		static GameObject Hero() {
			GameObject go = Root("Player");
			// Uses the enum's player layer, which the header gives as 15.
			go.layer = (int)ObjectLayer.LAYER_PLAYER;
			go.AddComponent<Rigidbody2D>();
			// A 0.4 x 0.5 box, one cell wide on the 0.4 terrain grid.
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.5f);
			go.AddComponent<GLHero>();
			GVHero view = go.AddComponent<GVHero>();
			go.AddComponent<GLCore>();
			go.AddComponent<GLBooster>();
			go.AddComponent<GLCollector>();
			go.AddComponent<GLObstaclesChecker>();
			// Ship Standby is added first; each following state is tied to its own bool (Dig,
			// Stop, Fall).
			view._animator = Anim(Child(go, "Ant"), new RuntimeAnimatorController().AddState("Ship Standby")
				.AddState("Ship Dig", a => a.GetBool("Dig")).AddState("Ship Stop", a => a.GetBool("Stop")).AddState("Ship Falling", a => a.GetBool("Fall")));
			view._skinHead = Sprite(go, "Ant/Head item", "empty-ig");
			view._skinMesosoma = Sprite(go, "Ant/Mesosoma item", "empty-ig");
			view._skinGaster = Sprite(go, "Ant/Gaster item", "empty-ig");
			view._gaster = Sprite(go, "Ant/Gaster", "");
			// A 0.3 square trigger 0.3 below the hero's centre, covering the ground just under it.
			GameObject sensor = Place(go, "Sensors/Borders checker", 0f, -0.3f);
			Box(sensor, 0.3f, 0.3f, true);
			sensor.AddComponent<GLBordersChecker>();
			// The start base shares the sensor's offset, 0.3 below the hero.
			Place(go, "Start base", 0f, -0.3f).AddComponent<GLStartBase>();
			Anim(Child(go, "Start base/Claws"), new RuntimeAnimatorController().AddState("Closed").AddState("Start", a => a.GetBool("Start")));
			GameObject powerups = Child(go, "Powerups");
			powerups.AddComponent<GLHourglass>();
			powerups.AddComponent<GLToolbox>();
			Child(powerups, "Shield").AddComponent<GLShield>();
			Anim(Child(powerups, "Shield"));
			Child(powerups, "Shield/Halo").AddComponent<tk2dSpriteAnimator>();
			Child(powerups, "Pheromon").AddComponent<GLPheromon>();
			return go;
		}

		// GVEventsHandler's object: the HUD ("UI Ingame"), the powerup views and the in-game audio.
		static GameObject Hud(bool tutorial) {
			GameObject hud = Root("HUD");
			GVEventsHandler events = hud.AddComponent<GVEventsHandler>();
			GVHUDChecker checker = hud.AddComponent<GVHUDChecker>();
			hud.AddComponent<GVStateHandler>();
			// The in-game UI is offset to y 10, so a child at local (-3, -4) lands at world (-3,
			// 6), where the header places the Left control.
			GameObject ui = Place(hud, "UI Ingame", 0f, 10f);

			GameObject bar = Place(ui, "Top/Digging bar", 0f, 3f);
			bar.AddComponent<GVDiggingBar>();
			// Visible is blocked while Empty blop plays, so the 0.25 s blop finishes before the
			// bar returns to Visible; clearing Visible still sends it to Hidden.
			Anim(bar, new RuntimeAnimatorController().AddState("Hidden", a => !a.GetBool("Visible"))
				.AddState("Visible", a => a.GetBool("Visible") && !a.GetCurrentAnimatorStateInfo(0).IsName("Empty blop"))
				.AddState("Empty blop", a => a.GetBool("Blop"), 0.25f, "Visible"));
			Sprite(bar, "Jauge/Glow", "").gameObject.AddComponent<Tweenable>();
			Child(bar, "Jauge/Level").AddComponent<tk2dClippedSprite>();
			Child(bar, "Jauge/Level").AddComponent<Tweenable>();
			Text(bar, "Texts/Fill it up/Fill it up/Cost");
			// The Fill it up button sends ACT_Refill to the digging bar object that holds
			// GVDiggingBar.
			Button(bar, "Texts/Fill it up", bar, "ACT_Refill");

			GameObject controls = Place(ui, "Top/Controls", -3f, 3f);
			controls.AddComponent<GVControls>();
			Anim(controls, Visibility());
			Text(controls, "Score/Total");
			Text(controls, "Score/Collected");
			Button(controls, "Pause", controls, "ACT_Pause");
			Button(controls, "Reload", controls, "ACT_Reload");

			CrystalCounter(Place(ui, "Top/Crystal counter", 3f, 3f));

			GameObject motor = Place(ui, "Bottom/Motor", 0f, -4f);
			motor.AddComponent<GVMotor>();
			Anim(motor, Visibility());
			// An empty path makes the motor object itself the button; it fires ACT_Click on touch
			// down rather than on release.
			Button(motor, "", motor, null).SendMessageOnDownMethodName = "ACT_Click";
			Anim(Child(motor, "Moto button sprite"));
			Sprite(motor, "Moto button sprite", "");

			GameObject steer = Place(ui, "Bottom/Controls", 0f, -4f);
			GVPlayerControls player = steer.AddComponent<GVPlayerControls>();
			Anim(steer, Visibility());
			steer.AddComponent<Tweenable>();
			player.m_spriteLeft = Control(steer, "Left", -3f, "ACT_RotateLeft", "ACT_ReleaseLeft");
			player.m_spriteRight = Control(steer, "Right", 3f, "ACT_RotateRight", "ACT_ReleaseRight");
			// The HUD checker shares the same GVPlayerControls instance as the steering object.
			checker.m_playerControls = player;
			checker._diggingBarHelperPrefab = ((GameObject)Resources.Load("Prefabs/Digging bar helper")).GetComponent<Follow>();

			GameObject board = Place(ui, "Bottom/Board", 0f, -3f);
			board.AddComponent<GVBoard>();
			// Each powerup button sends its method to the board, not to itself; the Shield button
			// calls ACT_UseInvicibility.
			foreach ((string name, string method) in new[] { ("Freeze", "ACT_UseFreeze"), ("Shield", "ACT_UseInvicibility"), ("Toolbox", "ACT_UseToolbox"), ("Pheromon", "ACT_UsePheromon") }) {
				GameObject button = Child(board, "Powerups/" + name);
				Button(button, "", board, method);
				// Each button gets Greymask, Icon and Inventory children; LevelPowerups later
				// hides Greymask and Cooldown under every child of Board/Powerups.
				foreach (string part in new[] { "Greymask", "Icon", "Inventory" }) Child(button, part);
				Text(button, "Cooldown");
				Text(button, "Inventory/Counter");
				button.AddComponent<GVBoardButton>();
			}

			// Local (-3, 0) under UI Ingame puts the bar at world (-3, 10), the point the free cam
			// drag starts from.
			GameObject preview = Place(ui, "Left/Preview bar", -3f, 0f);
			preview.AddComponent<GVPreviewBar>();
			Anim(preview);
			// Dragging is split across the same item: touch down calls ACT_StartDrag and release
			// calls ACT_EndDrag, both on the preview bar.
			Button(preview, "Indicator", preview, null).SendMessageOnDownMethodName = "ACT_StartDrag";
			Child(preview, "Indicator").GetComponent<tk2dUIItem>().SendMessageOnReleaseMethodName = "ACT_EndDrag";
			Button(preview, "Release", preview, "ACT_Release");

			GameObject fx = Child(ui, "FX");
			GVFX gvfx = fx.AddComponent<GVFX>();
			Anim(fx);
			gvfx._shadowMask = Anim(Child(fx, "Shadow mask"), Visibility());
			gvfx._transition = Anim(Child(fx, "Transition"), new RuntimeAnimatorController()
				.AddState("Idle", a => !a.GetBool("Transition")).AddState("Transition", a => a.GetBool("Transition")));

			// Built only for level 101; Build's tutorial activator depends on this child existing.
			if (tutorial) {
				GameObject tuto = Child(ui, "Tutorial control");
				tuto.AddComponent<GVTutorialControl>()._animator = Anim(tuto, new RuntimeAnimatorController().AddState("Show").AddState("Exit", a => a.GetBool("Exit")));
				Button(tuto, "Buttons", tuto, "ACT_Buttons");
				Button(tuto, "Accelerometer", tuto, "ACT_Accelerometer");
			}

			GameObject powerups = Child(hud, "Powerups");
			GameObject hourglass = Child(powerups, "Hourglass");
			Anim(hourglass);
			hourglass.AddComponent<GVHourglass>();
			GameObject pheromon = Child(powerups, "Pheromon");
			Anim(pheromon);
			Sprite(pheromon, "Jauge", "").gameObject.AddComponent<Tweenable>();
			pheromon.AddComponent<GVPheromon>();
			Button(pheromon, "Erase", pheromon, "ACT_Erase");
			Button(pheromon, "Confirm", pheromon, "ACT_Confirm");
			GameObject toolbox = Child(powerups, "Toolbox");
			Anim(toolbox);
			Child(toolbox, "Items/Type 1");
			Child(toolbox, "Items/Type 2");
			Text(toolbox, "Layout/Inventory 1/Counter");
			Text(toolbox, "Layout/Inventory 2/Counter");
			toolbox.AddComponent<GVToolbox>();
			Button(toolbox, "Erase", toolbox, "ACT_EraseToolbox");
			Button(toolbox, "Confirm", toolbox, "ACT_ConfirmToolbox");

			GameObject audio = Child(hud, "Audio");
			// Six sources on one object, each holding a 1 s clip made without sample data and set
			// not to play on wake.
			foreach (string sound in new[] { "music", "larva", "click", "standard button", "motor", "refill" })
				Audio(audio, sound);
			GVAudioManager manager = audio.AddComponent<GVAudioManager>();
			manager.levelMusicWorld1 = Clip("world 1", 120f);
			manager.levelMusicWorld1Bonus = Clip("world 1 bonus", 120f);
			manager.levelMusicWorld2 = Clip("world 2", 120f);
			manager.loseJingle = Clip("lose", 4f);
			manager.winJingle = Clip("win", 4f);
			// Reads the sprites Control returned earlier in this method, so the steering controls
			// must be built before the audio manager.
			manager.controlLeft = player.m_spriteLeft.gameObject;
			manager.controlRight = player.m_spriteRight.gameObject;
			manager.controlMotor = motor;
			return hud;
		}

		// A held steering control: pressed by a touch on its collider (tk2dUIManager), released when the finger lifts.
		static tk2dSprite Control(GameObject parent, string name, float x, string down, string up) {
			// Each control is a 2 x 2 trigger at x -3 or 3 under Bottom/Controls, large enough for
			// a thumb.
			GameObject go = Place(parent, name, x, 0f);
			Box(go, 2f, 2f, true);
			// Messages go to the parent, Bottom/Controls, where GVPlayerControls lives; down
			// starts a rotation, up and release both end it.
			tk2dUIItem item = Button(go, "", parent, null);
			item.SendMessageOnDownMethodName = down;
			item.SendMessageOnUpMethodName = up;
			item.SendMessageOnReleaseMethodName = "ACT_StopRotate";
			return Sprite(go, "", "");
		}

		/// <summary>
		/// Shared by the HUD's top counter and the Start panel's counter, so both get the same
		/// Visibility animator and GVCrystalsCounter wiring.
		/// </summary>
		static void CrystalCounter(GameObject go) {
			Anim(go, Visibility());
			GVCrystalsCounter counter = go.AddComponent<GVCrystalsCounter>();
			counter._textBalance = Text(go, "Balance");
			counter._cost = Text(go, "Cost");
			Child(go, "Button+");
		}

		// The panels, each in its own holder (GVPanel moves the holder before the camera to show it).
		static GameObject Panels() {
			// The panels sit at y 20, away from the level (y 0) and the HUD (y 10).
			GameObject panels = Root("Panels", 0f, 20f);

			GameObject start = Panel<GVPanelStart>(panels, "Start");
			Label(start, "Text/Level Title", "");
			CrystalCounter(Child(start, "Crystal counter"));
			Text(start, "Free Cam/Button/Crystal Cost");
			// Buttons takes path/method pairs; here Free Cam/Button calls ACT_UseFreecam and
			// Preview intro/Release calls ACT_ReleaseCam on the Start panel.
			Buttons(start, "Start Game", "ACT_Start", "Back", "ACT_Back", "Help", "ACT_Help", "Free Cam/Button", "ACT_UseFreecam", "Preview intro/Release", "ACT_ReleaseCam");
			Child(start, "Text until lvl9");

			GameObject pause = Panel<GVPanelPause>(panels, "Pause");
			Label(pause, "Level Title", "");
			Anim(Child(pause, "Instructions"));
			Buttons(pause, "Resume", "ACT_Resume", "Reload", "ACT_Reload", "Quit", "ACT_Quit", "Help", "ACT_Help");

			GameObject lose = Panel<GVPanelLose>(panels, "Lose");
			// Panel<T> added the component; it is fetched back to fill the ant sprite fields shown
			// on the lose panel.
			GVPanelLose gvLose = lose.GetComponent<GVPanelLose>();
			Label(lose, "Level Title Countainer/Level Title/Title", "");
			GameObject ant = Child(lose, "Panel Lose Ant");
			gvLose._chest = Sprite(ant, "Chest", "");
			gvLose._chestItem = Sprite(ant, "Chest/Chest item", "");
			gvLose._neck = Sprite(ant, "Chest/Neck", "");
			gvLose._neckItem = Sprite(ant, "Chest/Neck/Neck item", "");
			gvLose._mesosomaUL = Sprite(ant, "Chest/Mesosoma underlay", "");
			gvLose._gaster = Sprite(ant, "Chest/Ass", "");
			Sprite(ant, "Chest/Neck/Head/_Head item", "empty-m");
			Sprite(ant, "Chest/Ass/_Gaster item", "");
			gvLose._premiumStar = Child(lose, "Premium star");
			Label(lose, "Facebook/Connected/Text First", "");
			Label(lose, "Facebook/Connected/Text Friend", "");
			Child(lose, "Facebook/Connected/Picture/Picture Mask/ProfileImage").AddComponent<MeshRenderer>();
			Buttons(lose, "Reload", "ACT_Reload", "Quit", "ACT_Quit", "Facebook/Connect", "ACT_Connect");

			GameObject win = Panel<GVPanelWin>(panels, "Win");
			GVPanelWin gvWin = win.GetComponent<GVPanelWin>();
			win.AddComponent<Tweenable>();
			Label(win, "Level Title Countainer/Level Title/Title", "");
			ant = Child(win, "Ant/Ant");
			Anim(ant);
			gvWin._chest = Sprite(ant, "Chest", "");
			gvWin._chestItem = Sprite(ant, "Chest/Chest item", "");
			gvWin._neck = Sprite(ant, "Chest/Neck", "");
			gvWin._neckItem = Sprite(ant, "Chest/Neck/Neck item", "");
			gvWin._mesosomaUL = Sprite(ant, "Chest/Mesosoma underlay", "");
			gvWin._gaster = Sprite(ant, "Chest/Ass", "");
			Sprite(ant, "Chest/Neck/Head/_Head item", "empty-m");
			Sprite(ant, "Chest/Ass/_Gaster item", "");
			gvWin._premiumStar = Child(win, "Premium star");
			foreach (string path in new[] { "Main Score/Score", "Larva Score/Larvas Total", "Larva Score/Larvas Collected", "Time Score/Minutes",
					"Time Score/Seconds", "Crystals Counter/Counter/Crystal Total", "Crystals Counter/Reward/TextMesh" })
				Text(win, "Scores/" + path);
			// Thumbnails 1 to 3 go under Top and 4 to 6 under Me: i = 4 gives
			// Thumbnails/Me/Profile #4.
			for (int i = 1; i <= 6; i++) {
				GameObject thumb = Child(win, "Facebook Panel/Connected/Thumbnails/" + (i <= 3 ? "Top" : "Me") + "/Profile #" + i);
				Sprite(thumb, "Picture Mask", "friend-pic-frame");
				Child(thumb, "Picture Mask/ProfileImage").AddComponent<MeshRenderer>();
				Child(thumb, "Picture BG");
				Text(thumb, "TextName");
				Text(thumb, "TextRanking");
				Text(thumb, "TextScore");
				thumb.AddComponent<GVFBScoreThumbnails>();
			}
			// The Top ranking control starts with the selected sprite, the Me control with the
			// plain one.
			Sprite(win, "Facebook Panel/Connected/Controls/Me Ranking Control", "button-top");
			Sprite(win, "Facebook Panel/Connected/Controls/Top Ranking Control", "button-top-selected");
			Buttons(win, "Next", "ACT_Next", "Reload", "ACT_Reload", "Quit", "ACT_Quit", "Share", "ACT_Share", "Facebook Panel/Connect", "ACT_Connect",
				"Facebook Panel/Connected/Controls/Me Ranking Control", "ACT_ShowMyRank", "Facebook Panel/Connected/Controls/Top Ranking Control", "ACT_ShowTop3");

			GameObject premium = Panel<GVPanelPremiumAd>(panels, "Premium");
			GVPanelPremiumAd ad = premium.GetComponent<GVPanelPremiumAd>();
			ad._continue = Child(premium, "Continue");
			ad._icon = Child(premium, "Icon");
			ad._noThanks = Child(premium, "No thanks");
			ad._buyButton = Child(premium, "Buy");
			ad._promoBadge = Child(premium, "Promo");
			ad._promoValue = Text(premium, "Promo/Value");
			// The Loading label is created here and then hidden by LevelPowerups.
			ad._loading = Label(premium, "Loading", "");
			ad._premiumPrice = Text(premium, "Buy/Price");
			// Continue, Icon and No thanks all call ACT_ShowAd; only Buy differs.
			Buttons(premium, "Continue", "ACT_ShowAd", "Icon", "ACT_ShowAd", "No thanks", "ACT_ShowAd", "Buy", "ACT_BuyPremium");
			return panels;
		}

		// A panel: Animator states Idle, Visible and Hidden; its StateMachineEvents sits on "Hidden" (the holder back in place).
		static GameObject Panel<T>(GameObject panels, string name) where T : GVPanel {
			// A panel leaves Idle when Visible is set, and reaches Hidden only when Visible is
			// cleared while it is in Visible, so a panel that was never shown stays Idle.
			GameObject go = Child(panels, name + "/Panel");
			Anim(go, new RuntimeAnimatorController().AddState("Idle").AddState("Visible", a => a.GetBool("Visible"))
				.AddState("Hidden", a => !a.GetBool("Visible") && a.GetCurrentAnimatorStateInfo(0).IsName("Visible")).AddBehaviour(new HiddenStateEvents()));
			go.AddComponent<T>();
			return go;
		}

		/// <summary>
		/// The behaviour is attached to the whole controller, so every state entry reaches it; this
		/// filter lets only entry into Hidden through to StateMachineEvents.
		/// </summary>
		sealed class HiddenStateEvents : StateMachineEvents {
			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
				if (stateInfo.IsName("Hidden")) base.OnStateEnter(animator, stateInfo, layerIndex);
			}
		}

		static RuntimeAnimatorController Visibility() {
			// Shared two-state controller: the Visible bool alone picks Hidden or Visible.
			return new RuntimeAnimatorController().AddState("Hidden", a => !a.GetBool("Visible")).AddState("Visible", a => a.GetBool("Visible"));
		}

		/// <summary>
		/// Every root starts inactive, so components added to it wait until Build activates it.
		/// </summary>
		static GameObject Root(string name, float x = 0f, float y = 0f, float z = 0f) {
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		/// <summary>
		/// x and y are the box's centre, and width and height its full size.
		/// </summary>
		static GameObject Zone(GameObject level, string name, float x, float y, float width, float height, bool trigger) {
			GameObject go = Place(level, name, x, y);
			Box(go, width, height, trigger);
			return go;
		}

		// Pairs of path and method name; the buttons send to parent.
		static void Buttons(GameObject parent, params string[] pairs) {
			// Reads the arguments two at a time; an odd count makes pairs[i + 1] go past the end
			// and throw.
			for (int i = 0; i < pairs.Length; i += 2) Button(parent, pairs[i], parent, pairs[i + 1]);
		}

		static AudioClip Clip(string name, float seconds) {
			// Mono, 44100 Hz, 44100 × seconds samples, not streamed: 120 s gives 5,292,000 samples
			// and 4 s gives 176,400.
			return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
		}

		/// <summary>
		/// Each call adds a separate AudioSource, so the object holds one source per sound name.
		/// </summary>
		static void Audio(GameObject go, string clip) {
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = Clip(clip, 1f);
			source.playOnAwake = false;
		}
	}
}
