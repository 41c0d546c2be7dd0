/*
 * Registers and builds the "Main Menu" scene. Register hands Build to Host under that name. Build
 * calls KeptObject.Create and makes the two prefabs, then assembles the scene under one Menu root
 * that stays inactive until the end. That root holds the camera, event handlers, the root's view
 * animator, each view and popup, overlays, audio, the ant and finally GLMenuStates. Views and
 * popups are wired by child path, and buttons name their target object and method as strings, so
 * paths, Popup names and ACT_ method names must stay in step with the components that use them.
 */
using System.Linq;
using Lib.InGame.FX.Tween;
using UnityEngine;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameData.States;
using Zalriro.GameLogic.States;
using Zalriro.GameView.Audio;
using Zalriro.GameView.Menu;
using Zalriro.GameView.States;

using static Zalriro.Start.SceneParts;

namespace Zalriro.Start {

	// The "Main Menu" scene. Tap paths of the buttons (`tap PATH`):
	//   Menu/Views/Main/ Play, Inventory, Shop, Facebook/Connect, Facebook/Login, Crystal zone/Crystal(Clone) (a popped crystal),
	//     Top Panel/Settings/Button (opens the row), Top Panel/Settings/Settings, Top Panel/Settings/Language/Button,
	//     Top Panel/More/Button, Top Panel/More/Info, Top Panel/More/Twitter, Top Panel/More/Facebook,
	//     Top Panel/Google play, Top Panel/Google play/Achievements, Top Panel/Google play/Leaderboard
	//   Menu/Views/LevelSelection/ Back, Message, Debug/Unlock all, Debug/Lock all,
	//     Scroll/World N/Level ID/Level button (ID from config/worlds: 101..160, 201..240), Scroll/World 1/fossil, Scroll/World 2/amber,
	//     Scroll/World N/Cutscene (replays the world's cutscene),
	//     Scroll/World 1/Levels bonus/Level 1 - 3/Level 103X/Level button, .../Level 1 - 3/Buy (packs: Level 4 - 6, Level 7 - 9)
	//   Menu/Views/Inventory/ Back, Show off, Bodyparts/Head, Bodyparts/Mesosoma, Bodyparts/Gaster, Selection/Buy,
	//     Slider/Head items/NAME/Button (NAME: the item's localized name; also Mesosoma items, Gaster items)
	//   Menu/Views/Shop/ Back, Tabs/Paid, Tabs/Free, Paid/Crystals pack 1, Paid/Crystals pack 2, Paid/Premium pack,
	//     Free/Like, Free/Invite, Free/Follow, Free/Subscribe, Free/Trailer, Free/Video
	//   Menu/Popups/Settings/ Close, Sound, Music, Accelero, Reset, Conditions, Rate, Credits, Facebook logout, Google play, Sync
	//   Menu/Popups/Languages/ Close, Flags/English (French, German, Italian, Spanish, Portuguese, Dutch)
	//   Menu/Popups/Confirm/ Close, Confirm        Menu/Popups/LaunchLevel/ Close, Launch
	//   Menu/Popups/ConfirmGPS/ Close, Load, Save, Cancel       Menu/Popups/Synchronize/ Close, Load, Save, Cancel, Instructions
	//   Menu/Popups/NoCrystal/ Close, Shop, Video   Menu/Popups/Rate/ Close, Rate   Menu/Popups/AntTutorial/ Inventory, Ant/Bubble/Inventory
	//   Menu/Popups/ Credits/Close, Error/Close, Message/Close, PurchaseSuccessful/Close
	public static class MenuStart {

		/// <summary>
		/// Only registers the builder; Build runs whenever Host loads the scene by this name, as
		/// Program.Main does first.
		/// </summary>
		public static void Register() {
			Host.RegisterScene("Main Menu", Build);
		}

		/// <summary>
		/// Order matters: the kept object and this scene's services come first, and both prefabs
		/// are registered before the views that store them in their fields.
		/// </summary>
		static void Build() {
			// The returned object is not needed here; the call is for the kept object and this
			// scene's localization and timers.
			KeptObject.Create();
			GameObject prefabItem = CustomItemPrefab(), prefabCrystal = CrystalPrefab();

			GameObject menu = new GameObject("Menu");
			// The root stays inactive while it is built, so under Unity's rules no component added
			// below it wakes before the whole tree is wired.
			menu.SetActive(false);
			GameObject camera = Child(menu, "Main Camera");
			// The MainCamera tag is what Camera.main looks for; the camera then sits 10 units back
			// on z, looking toward +z.
			camera.tag = "MainCamera";
			camera.transform.localPosition = new Vector3(0f, 0f, -10f);
			camera.AddComponent<Camera>();
			camera.AddComponent<GVCamera>();

			GameObject events = Child(menu, "Events");
			events.AddComponent<GDEventsHandler>();
			events.AddComponent<GVMenuEventsHandler>(); // subscribed before GLMenuEventsHandler raises FirstTimeLaunched in its VAwake
			events.AddComponent<GLMenuEventsHandler>();

			// The root's Animator follows, in the AddState chain: each lambda is the condition for
			// its state. Since && binds tighter than ||, Play holds when Shown with View 2
			// (LevelSelection), or with Direct play while still in Splash. With Loaded set, View 0
			// or 1 gives Main idle pose, View 3 gives Inventory unless the current state is Play,
			// and View 4 gives Shop.
			menu.AddComponent<GVNavigationManager>();
			// Back from a level ("Direct play") the splash leads to the level selection, which leads back to Main, not to the Inventory.
			Anim(menu, new RuntimeAnimatorController().AddState("Splash")
				.AddState("Play", a => Shown(a) && a.GetInteger("View") == (int)View.LevelSelection || a.GetBool("Direct play") && In(a, "Splash"))
				.AddState("Main idle pose", a => Shown(a) && a.GetInteger("View") <= (int)View.Main)
				.AddState("Inventory", a => Shown(a) && a.GetInteger("View") == (int)View.Inventory && !In(a, "Play"))
				.AddState("Shop", a => Shown(a) && a.GetInteger("View") == (int)View.Shop)
				.AddBehaviour(new StateMachineEvents()));

			// Splash needs nothing beyond its view component and Animator.
			AddView<GVViewSplash>(menu, "Splash", View.Splash);
			// Main and Inventory take the prefabs made at the top: the crystal to pop and the
			// slider item.
			MainView(menu, prefabCrystal);
			LevelSelectionView(menu);
			InventoryView(menu, prefabItem);
			ShopView(menu);
			Popups(menu);

			GameObject mask = Child(menu, "Shadow mask");
			Anim(mask);
			mask.AddComponent<GVShadowMask>()._loadingText = Child(mask, "Loading text");
			GameObject transition = Child(menu, "Transition");
			Anim(transition);
			transition.AddComponent<GVTransition>();
			Anim(Child(menu, "Flash"));
			Child(menu, "Flash").AddComponent<GVFlash>();
			Child(menu, "Cutscene").AddComponent<GVCutscene>();
			GameObject musics = Child(menu, "Audio/Musics");
			// Only the menu music plays on awake; both loop, so the level selection music waits
			// until something starts it.
			Audio(musics, "menu", true, true);
			Audio(musics, "level selection", false, true);
			musics.AddComponent<GVHUDMenuMusics>();
			GameObject sounds = Child(menu, "Audio/Sounds");
			// Twelve sources, sound 0 to sound 11, all on one object; only sound 11 loops.
			for (int i = 0; i < 12; i++) Audio(sounds, "sound " + i, false, i == 11);
			sounds.AddComponent<GVHUDMenuSounds>();
			// Ant makes the parts first, then Bind copies them into GVAnt's fields once the
			// component exists.
			GameObject ant = Ant(Child(menu, "Ant"));
			Bind(ant.AddComponent<GVAnt>(), ant);

			// GLMenuStates is the last component added; the root is activated right after.
			Child(menu, "Game manager").AddComponent<GLMenuStates>();
			menu.SetActive(true);
		}

		/// <summary>
		/// Every view pose needs Loaded or Direct play; with neither set, no state condition in the
		/// menu animator holds.
		/// </summary>
		static bool Shown(Animator a) {
			return a.GetBool("Loaded") || a.GetBool("Direct play");
		}

		/// <summary>
		/// Reads layer 0 only; IsName compares against the state name, so it must match the
		/// AddState string exactly.
		/// </summary>
		static bool In(Animator a, string state) {
			return a.GetCurrentAnimatorStateInfo(0).IsName(state);
		}

		/// <summary>
		/// Every button here targets the Main view's own object, except Login, which targets the
		/// GVFacebook object.
		/// </summary>
		static void MainView(GameObject menu, GameObject crystal) {
			GVViewMain main = AddView<GVViewMain>(menu, "Main", View.Main);
			GameObject go = main.gameObject;
			Label(go, "Play/Label", "menu.main.play");
			Label(go, "Inventory/Label", "menu.main.inventory");
			Label(go, "Shop/Label", "menu.main.shop");
			Buttons(go, go, "Play", "ACT_Play", "Inventory", "ACT_Inventory", "Shop", "ACT_Shop", "Facebook/Connect", "ACT_Connection",
				"Top Panel/Settings/Button", "ACT_Parameters", "Top Panel/Settings/Settings", "ACT_Settings",
				"Top Panel/Settings/Language/Button", "ACT_Languages", "Top Panel/More/Button", "ACT_More", "Top Panel/More/Info", "ACT_Info",
				"Top Panel/More/Twitter", "ACT_Twitter", "Top Panel/More/Facebook", "ACT_Facebook", "Top Panel/Google play", "ACT_GPSLogin",
				"Top Panel/Google play/Achievements", "ACT_GPSShowAchievements", "Top Panel/Google play/Leaderboard", "ACT_GPSShowLeaderboard");
			Sprite(go, "Top Panel/Settings/Language/Button/Flag/Selected flag", "");
			main._GPSButton = Child(go, "Top Panel/Google play");
			main._promoBadge = Child(go, "Shop/Promo badge");
			main._crystalsZone = Child(go, "Crystal zone").transform;
			main._crystalToCollectPrefab = crystal.transform;
			GameObject counter = Child(go, "Crystal counter");
			Anim(counter);
			counter.AddComponent<GVCrystalCounter>()._balance = Text(go, "Crystal counter/Balance");
			GameObject facebook = Child(go, "Facebook");
			facebook.AddComponent<GVFacebook>();
			Child(facebook, "Connected/Panel/Image profile").AddComponent<MeshRenderer>();
			Child(facebook, "Connected/Panel/Image default");
			Button(facebook, "Login", facebook, "ACT_Login");
		}

		// GVLevelSelection is added after its levels: GVLevelsBonus's VStart gathers the packs' levels, which GVLevelSelection's VStart
		// unlocks when a pack is owned.
		static void LevelSelectionView(GameObject menu) {
			GameObject go = Child(menu, "Views/LevelSelection");
			Buttons(go, go, "Back", "ACT_Back", "Message", "ACT_Message", "Debug/Unlock all", "ACT_UnlockAll", "Debug/Lock all", "ACT_LockAll");
			GameObject counter = Child(go, "Larva counter");
			GVLarvaCounter larvaCounter = counter.AddComponent<GVLarvaCounter>();
			larvaCounter._total = Text(counter, "Total");
			larvaCounter._collected = Text(counter, "Collected");
			tk2dUIScrollableArea scroll = Child(go, "Scroll").AddComponent<tk2dUIScrollableArea>();
			// One library shared by every level's tunnel: a single clip, Tunnel, of 8 default
			// frames at 8 fps, so one pass lasts 1 s.
			var tunnel = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip { name = "Tunnel", fps = 8,
				frames = Enumerable.Range(0, 8).Select(i => new tk2dSpriteAnimationFrame()).ToArray() } } };
			// Packs are picked by bonus index: a world's first X level goes under Level 1 - 3, the
			// second under Level 4 - 6 and the third under Level 7 - 9. A world therefore holds at
			// most three bonus levels.
			string[] packs = { "Level 1 - 3", "Level 4 - 6", "Level 7 - 9" };
			// Worlds and levels come from config/worlds each time the scene is built, in that
			// file's order.
			foreach (WorldXML world in GameDefinitionXML.Load("config/worlds").listWorlds) {
				GameObject w = Child(scroll.gameObject, "World " + world.number);
				GVWorld gvWorld = w.AddComponent<GVWorld>();
				gvWorld._worldNumber = world.number;
				gvWorld._totalLarvasTextMesh = Text(w, "Larvas/Total");
				gvWorld._collectedLarvasTextMesh = Text(w, "Larvas/Collected");
				// World 1 gets the fossil and any other world the amber; the key names the child,
				// its sprite and the story key.
				string key = world.number == 1 ? "fossil" : "amber";
				GVStoryObject story = Child(w, key).AddComponent<GVStoryObject>();
				story._key = key;
				story._sprite = Sprite(w, key, key);
				Button(w, key, story.gameObject, "ACT_OpenDescription");
				Button(w, "Cutscene", w, "PlayCutScene");
				// Two counters per world, both starting at 0 and bumped before use: n numbers
				// normal levels, and bonus numbers X levels and picks their pack. Levels 101, 102,
				// 103X and 104 get 1, 2, 1 and 3, each placed that many units down in its parent.
				int n = 0, bonus = 0;
				foreach (LevelXML level in world.levels) {
					GameObject parent = w;
					if (level.levelId.EndsWith("X")) { // one bonus level a pack, in the order of the trigger levels
						GameObject levelsBonus = Child(w, "Levels bonus");
						// GVLevelsBonus is added once per world, on the first X level met.
						if (levelsBonus.GetComponent<GVLevelsBonus>() == null) levelsBonus.AddComponent<GVLevelsBonus>()._worldNumber = world.number;
						parent = Child(levelsBonus, packs[bonus]);
						Anim(parent);
						// bonus is still the 0-based index here, so the first pack of world 1
						// sends ACT_BuyLevelBonusW1Pack1; it targets the LevelSelection view
						// object, not the pack.
						Button(parent, "Buy", go, "ACT_BuyLevelBonusW" + world.number + "Pack" + (bonus + 1));
					}
					Level(parent, level.levelId, level.levelId.EndsWith("X") ? ++bonus : ++n, tunnel);
				}
			}
			// A fixed length, not derived from the number of levels.
			scroll.ContentLength = 100f;
			AddView<GVLevelSelection>(menu, "LevelSelection", View.LevelSelection)._larvaCounter = larvaCounter;
		}

		/// <summary>
		/// One level entry under its world or pack. It sits at y equal to minus its number, its
		/// Level button sends Click to the level's own object, and its tunnel child plays the
		/// shared library.
		/// </summary>
		static void Level(GameObject parent, string id, int number, tk2dSpriteAnimation tunnel) {
			GameObject go = Child(parent, "Level " + id);
			go.transform.localPosition = new Vector3(0f, -number, 0f);
			GVLevel level = go.AddComponent<GVLevel>();
			level.id = id;
			level.levelNumber = number;
			Anim(go);
			Button(go, "Level button", go, "Click");
			Text(go, "Level button/Button bg/Score/Level number");
			// Three larva sprites, 01 larva to 03 larva.
			for (int i = 1; i <= 3; i++) Sprite(go, "Level button/Button bg/Score/Larvas/0" + i + " larva", "");
			GameObject path = Child(go, "Path/Tunnel");
			Sprite(go, "Path/Tunnel", "");
			path.AddComponent<tk2dSpriteAnimator>().Library = tunnel;
		}

		static void InventoryView(GameObject menu, GameObject itemPrefab) {
			GVViewInventory inventory = AddView<GVViewInventory>(menu, "Inventory", View.Inventory);
			GameObject go = inventory.gameObject;
			go.AddComponent<Tweenable>();
			Buttons(go, go, "Back", "ACT_Back", "Show off", "ACT_ShowOff", "Bodyparts/Head", "ACT_CustomHead",
				"Bodyparts/Mesosoma", "ACT_CustomMesosoma", "Bodyparts/Gaster", "ACT_CustomGaster");
			// Head starts yellow and the other two body parts blue.
			Sprite(go, "Bodyparts/Head", "button-yellow-round");
			Sprite(go, "Bodyparts/Mesosoma", "button-blue-round");
			Sprite(go, "Bodyparts/Gaster", "button-blue-round");
			inventory.customItemUIPrefab = itemPrefab;
			inventory._headItems = Child(go, "Slider/Head items").transform;
			inventory._mesosomaItems = Child(go, "Slider/Mesosoma items").transform;
			inventory._gasterItems = Child(go, "Slider/Gaster items").transform;
			// The buy control is a bare tk2dUIItem held by the view, not one of the path and
			// method pairs above.
			inventory._buyButton = Child(go, "Selection/Buy").AddComponent<tk2dUIItem>();
			inventory.selection_price = Text(go, "Selection/Buy/Price");
			GameObject info = Child(go, "Selection/Description");
			GVItemDescription description = inventory._itemDescription = info.AddComponent<GVItemDescription>();
			description._title = Label(info, "Title", "");
			description._subtitle = Label(info, "Subtitle", "");
			description._bonus = Label(info, "Bonus", "");
			// The description also takes the Buy button's label and sprite, which sit under
			// Selection/Buy, not under Description.
			description._button = Label(go, "Selection/Buy/Label", "");
			description._spriteButton = Sprite(go, "Selection/Buy", "inventory-selection-control-buy");
			description._infoBuy = Child(info, "Info/Buy");
			description._infoLocked = Child(info, "Info/Locked");
			description._infoOwned = Child(info, "Info/Owned");
			description._infoFree = Child(info, "Info/Free");
			description._owned = Label(info, "Info/Owned/Label", "");
		}

		static void ShopView(GameObject menu) {
			GVViewShop shop = AddView<GVViewShop>(menu, "Shop", View.Shop);
			GameObject go = shop.gameObject;
			// Pack 1 sends ACT_BuyCrystalsPack with no digit and pack 2 sends
			// ACT_BuyCrystalsPack2; every pair targets the Shop view object.
			Buttons(go, go, "Back", "ACT_Back", "Tabs/Paid", "ACT_Paid", "Tabs/Free", "ACT_Free", "Paid/Crystals pack 1", "ACT_BuyCrystalsPack",
				"Paid/Crystals pack 2", "ACT_BuyCrystalsPack2", "Paid/Premium pack", "ACT_BuyPremium", "Free/Like", "ACT_LikeZalriro",
				"Free/Invite", "ACT_Invite2Friends", "Free/Follow", "ACT_Follow", "Free/Subscribe", "ACT_Subscribe",
				"Free/Trailer", "ACT_WatchTrailer", "Free/Video", "ACT_ShowVideo");
			Text(go, "Paid/Crystals pack 1/Texts/Price");
			Text(go, "Paid/Crystals pack 2/Texts/Price");
			Text(go, "Paid/Premium pack/Texts/Price");
			Sprite(go, "Tabs/Background", "shop-tab-left");
			shop._premiumPack = Child(go, "Paid/Premium pack");
			shop._rewardedVideoButton = Child(go, "Free/Video");
			shop._promoBadge = Child(go, "Promo badge");
			shop._promoValue = Text(go, "Promo badge/Value");
			shop._freeLike = Child(go, "Free/Like");
			shop._freeInvite = Child(go, "Free/Invite");
			shop._freeFollow = Child(go, "Free/Follow");
			shop._freeSubscription = Child(go, "Free/Subscribe");
			shop._freeTrailer = Child(go, "Free/Trailer");
		}

		/// <summary>
		/// Each popup's child path comes from its Popup name; the fields its component reads are
		/// set after AddPopup returns.
		/// </summary>
		static void Popups(GameObject menu) {
			GVPopupConfirm confirm = AddPopup<GVPopupConfirm>(menu, Popup.Confirm, "Close", "ACT_Close", "Confirm", "ACT_Confirm");
			confirm._localized = Label(confirm.gameObject, "Text", "");
			AddPopup<GVPopupConfirmGPS>(menu, Popup.ConfirmGPS, "Close", "ACT_Close", "Load", "ACT_Load", "Save", "ACT_Save", "Cancel", "ACT_Cancel");
			GVPopupSynchronize sync = AddPopup<GVPopupSynchronize>(menu, Popup.Synchronize, "Close", "ACT_Close", "Load", "ACT_Load",
				"Save", "ACT_Save", "Cancel", "ACT_Cancel", "Instructions", "ACT_Instructions");
			sync._save = Child(sync.gameObject, "Save");
			sync._load = Child(sync.gameObject, "Load");
			sync._notInitialized = Child(sync.gameObject, "Not initialized");
			AddPopup<GVPopupCredits>(menu, Popup.Credits, "Close", "ACT_Close");
			GVPopupError error = AddPopup<GVPopupError>(menu, Popup.Error, "Close", "ACT_Close");
			error._error = Label(error.gameObject, "Text", "");
			GVPopupLanguages languages = AddPopup<GVPopupLanguages>(menu, Popup.Languages, "Close", "ACT_Close");
			// Seven flags, each a button sending ACT_ plus the language name to the popup, over a
			// dark outline background.
			foreach (string language in new[] { "English", "French", "German", "Italian", "Spanish", "Portuguese", "Dutch" }) {
				Button(languages.gameObject, "Flags/" + language, languages.gameObject, "ACT_" + language);
				Sprite(languages.gameObject, "Flags/" + language + "/Flag bg", "flag-dark-outline");
			}
			GVPopupLaunchLevel launch = AddPopup<GVPopupLaunchLevel>(menu, Popup.LaunchLevel, "Close", "ACT_Close", "Launch", "ACT_Launch");
			launch._levelTitle = Label(launch.gameObject, "Title", "");
			launch._score = Text(launch.gameObject, "Score");
			launch._saved = Text(launch.gameObject, "Saved");
			AddPopup<GVPopupLoading>(menu, Popup.Loading);
			GVPopupMessage message = AddPopup<GVPopupMessage>(menu, Popup.Message, "Close", "ACT_Close");
			message._title = Label(message.gameObject, "Title", "");
			message._message = Label(message.gameObject, "Text", "");
			message._sprite = Sprite(message.gameObject, "Picture", "");
			GVPopupNoCrystal noCrystal = AddPopup<GVPopupNoCrystal>(menu, Popup.NoCrystal, "Close", "ACT_Close", "Shop", "ACT_GoToShop", "Video", "ACT_ShowAd");
			noCrystal._videoButton = Child(noCrystal.gameObject, "Video");
			AddPopup<GVPopupPurchaseSuccessful>(menu, Popup.PurchaseSuccessful, "Close", "ACT_Close");
			AddPopup<GVPopupRate>(menu, Popup.Rate, "Close", "ACT_Close", "Rate", "ACT_Rate");
			GVPopupSettings settings = AddPopup<GVPopupSettings>(menu, Popup.Settings, "Close", "ACT_Close", "Sound", "ACT_ToggleSound",
				"Music", "ACT_ToggleMusic", "Accelero", "ACT_ToggleAcceleroControl", "Reset", "ACT_ResetGame", "Conditions", "ACT_Conditions",
				"Rate", "ACT_Rate", "Credits", "ACT_Credits", "Facebook logout", "ACT_FacebookLogout", "Google play", "ACT_GooglePlay", "Sync", "ACT_SyncICloud");
			GameObject s = settings.gameObject;
			// The labels start on the sign-in, sound on, music on and accelero off keys.
			settings._textGPS = Label(s, "Google play/Label", "menu.settings.googleplay.signin");
			settings._textSound = Label(s, "Sound/Label", "menu.settings.sound.on");
			settings._textMusic = Label(s, "Music/Label", "menu.settings.music.on");
			settings._textAccelero = Label(s, "Accelero/Label", "menu.settings.accelero.off");
			settings._iconSound = Child(s, "Sound/Icon");
			settings._iconMusic = Child(s, "Music/Icon");
			settings._btnFacebook = Child(s, "Facebook logout");
			settings._GPSButton = Child(s, "Google play");
			settings._SyncButton = Child(s, "Sync");
			// The ant tutorial's only popup button is Inventory, which sends ACT_Inventory to the
			// popup.
			GVPopupAnt antPopup = AddPopup<GVPopupAnt>(menu, Popup.AntTutorial, "Inventory", "ACT_Inventory");
			GameObject ant = Ant(Child(antPopup.gameObject, "Ant"));
			GVTutoAnt tutoAnt = antPopup._ant = ant.AddComponent<GVTutoAnt>();
			tutoAnt._animator = ant.GetComponent<Animator>();
			tutoAnt._item = Sprite(ant, "Bubble/Item", "empty");
			Label(ant, "Bubble/Text", "");
			// The bubble's own Inventory button sends ACT_Inventory to the ant object instead.
			Button(ant, "Bubble/Inventory", ant, "ACT_Inventory");
			// Bind runs after Ant has made the parts and GVTutoAnt exists.
			Bind(tutoAnt, ant);
		}

		// The two ants: GVAnt in the menu, GVTutoAnt in the AntTutorial popup; the same parts.
		static GameObject Ant(GameObject go) {
			// Anim gives the ant its Animator, which the tutorial ant reads back with
			// GetComponent.
			Anim(go);
			Child(go, "Star");
			// Eight parts, the same paths Bind maps to fields; a part added here needs its pair
			// there.
			foreach (string part in new[] { "Head item", "Neck", "Neck item", "Chest", "Chest item", "Mesosoma underlay", "Gaster", "Gaster item" })
				Sprite(go, part, "");
			return go;
		}

		static void Bind(Component ant, GameObject go) {
			// Fields are set by name through reflection, so GVAnt and GVTutoAnt both need public
			// fields with these exact names. A missing name makes GetField return null and
			// SetValue throw, and a missing part makes Find return null.
			foreach ((string field, string path) in new[] { ("_headItem", "Head item"), ("_neck", "Neck"), ("_neckItem", "Neck item"),
					("_chest", "Chest"), ("_chestItem", "Chest item"), ("_mesosomaUL", "Mesosoma underlay"), ("_gaster", "Gaster"), ("_gasterItem", "Gaster item") })
				ant.GetType().GetField(field).SetValue(ant, go.transform.Find(path).GetComponent<tk2dSprite>());
			// _star takes the Star object itself, not a sprite.
			ant.GetType().GetField("_star").SetValue(ant, go.transform.Find("Star").gameObject);
		}

		// Prefabs (inspector fields): registered assets, out of the scene; their copies are active.
		static GameObject CustomItemPrefab() {
			GameObject go = new GameObject("Custom item");
			go.SetActive(false);
			GVCustomItem item = go.AddComponent<GVCustomItem>();
			go.AddComponent<Tweenable>();
			Sprite(go, "Button", "inventory-slider-bg");
			Child(go, "Button").AddComponent<tk2dUIItem>();
			Sprite(go, "Icon", "");
			Label(go, "Label", "");
			item.m_statusSprite = Sprite(go, "Status", "customize-icon-equiped");
			item.m_statusBG = Sprite(go, "Status bg", "");
			item.m_selectedLayout = Child(go, "Selected");
			// Selected is switched off on its own, so it stays off when the prefab is activated
			// below and in each copy.
			item.m_selectedLayout.SetActive(false);
			Host.RegisterResource("Prefabs/Custom item", go);
			go.SetActive(true);
			return go;
		}

		static GameObject CrystalPrefab() {
			GameObject go = new GameObject("Crystal");
			go.SetActive(false);
			go.AddComponent<GVCollectableCrystal>()._animator = Anim(go);
			// The crystal takes taps on itself, sending ACT_Collect to its own object.
			go.AddComponent<Collider>();
			Button(go, "", go, "ACT_Collect");
			Host.RegisterResource("Prefabs/Crystal", go);
			go.SetActive(true);
			return go;
		}

		/// <summary>
		/// LevelSelectionView fills Views/LevelSelection before calling this, so AddView relies on
		/// Child returning that same object; the view gets its Animator and its View value.
		/// </summary>
		static T AddView<T>(GameObject menu, string name, View view) where T : GVView {
			GameObject go = Child(menu, "Views/" + name);
			Anim(go);
			T v = go.AddComponent<T>();
			v.View = view;
			return v;
		}

		// A popup: Animator states Hidden, Show (Visible), Hide (0.5 s, then Hidden: GVPopup waits for its exit); buttons on itself.
		static T AddPopup<T>(GameObject menu, Popup popup, params string[] buttons) where T : GVPopup {
			// The path uses the enum name: Popup.NoCrystal gives Popups/NoCrystal.
			GameObject go = Child(menu, "Popups/" + popup);
			// Hide is entered only from Show when Visible turns false; a false Visible while
			// Hidden leads to no state.
			Anim(go, new RuntimeAnimatorController().AddState("Hidden").AddState("Show", a => a.GetBool("Visible"))
				.AddState("Hide", a => !a.GetBool("Visible") && a.GetCurrentAnimatorStateInfo(0).IsName("Show"), 0.5f, "Hidden")
				.AddBehaviour(new StateMachineEvents()));
			T p = go.AddComponent<T>();
			p.Popup = popup;
			// Button paths are under the popup, and the popup is their target.
			Buttons(go, go, buttons);
			return p;
		}

		// Pairs of path and method name.
		static void Buttons(GameObject parent, GameObject target, params string[] pairs) {
			// Steps by two, so the list needs an even length; an odd one makes pairs[i + 1] throw
			// IndexOutOfRangeException.
			for (int i = 0; i < pairs.Length; i += 2) Button(parent, pairs[i], target, pairs[i + 1]);
		}

		static void Audio(GameObject go, string clip, bool playOnAwake, bool loop) {
			AudioSource source = go.AddComponent<AudioSource>();
			// A mono clip of 44100 * 60 = 2,646,000 samples at 44100 Hz, 60 s long and named by
			// clip; no sample data is set here.
			source.clip = AudioClip.Create(clip, 44100 * 60, 1, 44100, false);
			source.playOnAwake = playOnAwake;
			source.loop = loop;
		}
	}
}
