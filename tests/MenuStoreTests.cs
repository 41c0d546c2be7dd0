/*
 * Plays the main menu's store and online features through scripted taps and waits, then reads the
 * results from the Soomla inventory, GLStore, popup animators, sprite names and log lines. Each
 * test begins at StartMenu. Restart resets the host on the test data folder and loads the menu
 * again, so a test can check what survives a fresh start. Crystal amounts are traced from a zero
 * balance through each reward and purchase.
 */
using System;
using System.IO;
using System.Linq;
using SOLLETRO.Data;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Zalriro.GameLogic.States;
using Zalriro.GameView.Menu;

namespace Zalriro.Tests {

	// The menu's store and services through MenuStart: inventory, shop, crystals, bonus packs, Facebook, Google Play, story and tutorials.
	public class MenuStoreTests : GameTest {

		/// <summary>
		/// Path prefixes that child names are appended to. HEADS lies under INV, and PACK1 is the
		/// first bonus pack of world 1.
		/// </summary>
		const string INV = "Menu/Views/Inventory/", HEADS = INV + "Slider/Head items/", SHOP = "Menu/Views/Shop/", MAIN = "Menu/Views/Main/";
		const string PACK1 = "Menu/Views/LevelSelection/Scroll/World 1/Levels bonus/Level 1 - 3";

		static GameObject At(string path) { return Host.Find(path); }
		static string TextAt(string path) { return At(path).GetComponent<tk2dTextMesh>().text; }
		static string SpriteAt(string path) { return At(path).GetComponent<tk2dSprite>().CurrentSprite.name; }
		static Animator AnimatorAt(string path) { return At(path).GetComponent<Animator>(); }
		/// <summary>
		/// A popup counts as shown by its animator's "Visible" bool, not by whether its object is
		/// active.
		/// </summary>
		static bool Visible(string popup) { return AnimatorAt("Menu/Popups/" + popup).GetBool("Visible"); }
		/// <summary>
		/// The crystal balance is the Soomla balance of "currency_crystal".
		/// </summary>
		static int Crystals { get { return StoreInventory.GetItemBalance("currency_crystal"); } }
		static bool Owned(string id) { return GLStore.MenuInstance.HasGood(id); }

		static void StartMenu() {
			Host.LoadScene("Main Menu");
			Run("wait 1");
		}

		void Restart() {
			Host.Reset(dataPath);
			StartMenu();
		}

		// Settings, then the sync popup, then its buttons.
		static void Sync(params string[] taps) {
			Run("tap " + MAIN + "Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Sync", "wait 1");
			// Each argument is relative to Menu/Popups. One 2-second wait follows the last tap,
			// not each one.
			Run(taps.Select(t => "tap Menu/Popups/" + t).Concat(new[] { "wait 2" }).ToArray());
		}

		[Fact]
		public void InventoryBuysWithCrystalsEquipsBothAntsAndKeepsItAfterARestart() {
			StartMenu();
			Run("tap " + MAIN + "Inventory", "wait 1", "tap " + HEADS + "Crematogaster/Button", "wait 1");
			Assert.Equal("Crematogaster", TextAt(INV + "Selection/Description/Title"));
			// The Crematogaster head costs 500, and the first tap has already selected it in the
			// head slider.
			Assert.Equal("500", TextAt(INV + "Selection/Buy/Price"));
			Assert.Equal(new[] { "Crematogaster" }, At(HEADS).GetComponentsInChildren<GVCustomItem>().Where(i => i.m_selectedLayout.activeSelf).Select(i => i.name));
			// The three slider rows hold 7 head, 5 mesosoma and 6 gaster items.
			Assert.Equal(new[] { 7, 5, 6 }, new[] { "Head", "Mesosoma", "Gaster" }.Select(p => At(INV + "Slider/" + p + " items").GetComponentsInChildren<GVCustomItem>().Length));
			Run("tap " + INV + "Selection/Buy", "wait 1");
			Assert.True(Visible("NoCrystal"));
			// The video tap alone pays 50 crystals, and the shop tap moves the navigation to the
			// Shop view.
			Run("tap Menu/Popups/NoCrystal/Video", "tap Menu/Popups/NoCrystal/Shop", "wait 1");
			Assert.Equal(50, Crystals);
			Assert.Equal(View.Shop, GVNavigationManager.Instance.CurrentView);
			GLStore.MenuInstance.GiveCrystals(500);
			Run("tap " + SHOP + "Back", "tap " + MAIN + "Inventory", "wait 1", "tap " + HEADS + "Crematogaster/Button", "wait 1", "tap " + INV + "Selection/Buy", "wait 1");
			// 50 + 500 given − 500 for the head leaves 50. The bought head is shown on both the
			// menu ant and the tutorial ant.
			Assert.Equal(50, Crystals);
			Assert.True(Visible("PurchaseSuccessful"));
			Assert.Equal("head-crematogaster-m", SpriteAt("Menu/Ant/Head item"));
			Assert.Equal("head-crematogaster-m", SpriteAt("Menu/Popups/AntTutorial/Ant/Head item"));
			// Selecting "Nothing" and pressing Buy equips the empty head, costs nothing and shows
			// the "empty-m" sprite.
			Run("tap Menu/Popups/PurchaseSuccessful/Close", "tap " + HEADS + "Nothing/Button", "wait 1", "tap " + INV + "Selection/Buy", "wait 1");
			Assert.Equal("empty-m", SpriteAt("Menu/Ant/Head item"));
			// The head is already owned, so pressing Buy again only re-equips it and the balance
			// stays at 50.
			Run("tap " + HEADS + "Crematogaster/Button", "wait 1", "tap " + INV + "Selection/Buy", "wait 1");
			Assert.Equal(50, Crystals);
			// Both the equipped head and the 50-crystal balance must survive the restart.
			Restart();
			Assert.True(StoreInventory.IsVirtualGoodEquipped("customItem.head.crematogaster"));
			Assert.Equal(50, Crystals);
			Assert.Equal("head-crematogaster-m", SpriteAt("Menu/Ant/Head item"));
		}

		[Fact]
		public void ShopMarketPacksStayUnpaidAndFreeActionsAndVideosGiveTheirCrystals() {
			StartMenu();
			Run("tap " + MAIN + "Shop", "tap " + SHOP + "Paid/Premium pack", "tap " + SHOP + "Paid/Crystals pack 2", "wait 1");
			// Market purchases are cancelled in this host and logged. No popup stays open, the
			// loading popup is hidden, nothing is owned and the balance stays at 0.
			Assert.True(Logged("market purchase of pack.premium cancelled"));
			Assert.Null(GVNavigationManager.Instance.CurrentPopup);
			Assert.False(Visible("Loading"));
			Assert.False(Owned("pack.premium"));
			Assert.Equal(0, Crystals);
			Run("tap " + SHOP + "Tabs/Free", "tap " + SHOP + "Free/Like", "tap " + SHOP + "Free/Follow", "tap " + SHOP + "Free/Subscribe",
				"tap " + SHOP + "Free/Trailer", "wait 1");
			Assert.True(Logged("OpenURL http://route.studio.example/?location=antyzfacebook"));
			Assert.True(Logged("OpenURL http://route.studio.example/?location=antyztrailer"));
			// Like, Follow, Subscribe and Trailer together pay 200 crystals, and the Like button
			// is hidden once paid.
			Assert.Equal(200, Crystals);
			Assert.False(At(SHOP + "Free/Like").activeSelf);
			Run("tap " + SHOP + "Free/Invite", "wait 1");
			Assert.True(Logged("Facebook: AppRequest"));
			// The invite, logged as a Facebook app request, adds 150 (200 → 350) and then hides
			// its button.
			Assert.Equal(350, Crystals);
			Assert.False(At(SHOP + "Free/Invite").activeSelf);
			for (int i = 0; i < 11; i++) Run("tap " + SHOP + "Free/Video");
			// Eleven video taps add 500 in all, and the video button is hidden afterwards.
			Assert.Equal(850, Crystals);
			Assert.False(At(SHOP + "Free/Video").activeSelf);
		}

		[Fact]
		public void CrystalsPopOnMainOverTimeAndATapCollectsTwo() {
			// Retention time is stored as UTC ticks 11 minutes in the past. On start the menu
			// shows one crystal, and collecting it pays 2, updates the counter text and sets
			// "retention.floor" to 0.
			PlayerPrefs.SetString("retention.time", DateTime.UtcNow.AddMinutes(-11).Ticks.ToString());
			StartMenu();
			Assert.Single(At(MAIN + "Crystal zone").GetComponentsInChildren<GVCollectableCrystal>());
			Run("tap " + MAIN + "Crystal zone/Crystal(Clone)", "wait 1");
			Assert.Equal(2, Crystals);
			Assert.Equal("2", TextAt(MAIN + "Crystal counter/Balance"));
			Assert.Equal(0, PlayerPrefs.GetInt("retention.floor"));
		}

		[Fact]
		public void ABonusPackBoughtWithCrystalsUnlocksItsBonusLevelWhoseWinGivesItsItemAndBothStay() {
			World world = new World(1) { levels = new[] { "101", "102", "103" }.Select(id => new Level(id) { succeed = true }).ToArray() };
			// The save written through SaveJob already holds world 1's levels 101 to 103 as won.
			new SaveJob { ObjectToSave = new ModelGame { worlds = new[] { world } }, Path = Path.Combine(dataPath, "d27ae88cddc45a5071f2a7670dcb59f6") }.Start();
			StartMenu();
			Run("tap " + MAIN + "Play", "wait 1", "tap " + PACK1 + "/Buy", "wait 1");
			Assert.True(Visible("NoCrystal"));
			// With 0 crystals, Buy opens NoCrystal and the pack's animator State stays at 1.
			Assert.Equal(1, AnimatorAt(PACK1).GetInteger("State"));
			GLStore.MenuInstance.GiveCrystals(900);
			Run("tap Menu/Popups/NoCrystal/Close", "tap " + PACK1 + "/Buy", "wait 2");
			// 900 given and 0 left means this pack cost 900. State 2 marks it bought, and its
			// bonus level 103X gets the "Unlock" flag.
			Assert.Equal(0, Crystals);
			Assert.Equal(2, AnimatorAt(PACK1).GetInteger("State"));
			Assert.True(AnimatorAt(PACK1 + "/Level 103X").GetBool("Unlock"));
			int shown = 0; // a second pack bought: a tap on 103X still opens its popup once
			// Counts only the times the LaunchLevel popup turns visible, so one tap on 103X after
			// the second pack must open it exactly once.
			GVNavigationManager.GetPopup(Popup.LaunchLevel).VisibilityChanged += (s, e) => shown += e.Visible ? 1 : 0;
			GLStore.MenuInstance.GiveCrystals(1200);
			Run("tap Menu/Views/LevelSelection/Scroll/World 1/Levels bonus/Level 4 - 6/Buy", "wait 2", "tap " + PACK1 + "/Level 103X/Level button",
				"tap Menu/Popups/LaunchLevel/Close", "wait 1");
			Assert.Equal(1, shown);
			Level won = GDDataManager.ModelGame.worlds[0].levels.First(l => l.levelId == "103X");
			won.succeed = true;
			GDDataManager.ModelGame.currentLevelData = won; // back from a won level 103X, as the level scene leaves it
			Run("tap Menu/Views/LevelSelection/Back", "tap " + MAIN + "Play", "wait 1", "tap Menu/Popups/AntTutorial/Ant/Bubble/Inventory", "wait 1",
				"tap " + INV + "Selection/Buy", "wait 1");
			// After the won 103X, the tutorial ant's inventory bubble selects the crystal washer.
			// Buy then equips it without spending anything, since the balance was already 0.
			Assert.Equal("Crystal washer", TextAt(INV + "Selection/Description/Title"));
			Assert.True(StoreInventory.IsVirtualGoodEquipped("customItem.cristalWasher")); // owned: equipped with no crystals
			Restart();
			Run("tap " + MAIN + "Play", "wait 1");
			// After the restart the pack keeps State 2, 103X is "Unlocked" rather than only
			// "Unlock", and the washer is still owned.
			Assert.Equal(2, AnimatorAt(PACK1).GetInteger("State"));
			Assert.True(AnimatorAt(PACK1 + "/Level 103X").GetBool("Unlocked"));
			Assert.True(Owned("customItem.cristalWasher"));
		}

		[Fact]
		public void FacebookConnectsOnMainLogsOutInSettingsAndShowOffSharesAPicture() {
			StartMenu();
			Run("tap " + MAIN + "Facebook/Connect", "wait 1");
			// Connecting sets FB.IsLoggedIn, switches the main view's animator to "Connected",
			// hides the default picture and shows the logout button in Settings.
			Assert.True(FB.IsLoggedIn);
			Assert.True(AnimatorAt("Menu/Views/Main").GetBool("Connected"));
			Assert.False(At(MAIN + "Facebook/Connected/Panel/Image default").activeSelf);
			Assert.True(At("Menu/Popups/Settings/Facebook logout").activeSelf);
			Run("tap " + MAIN + "Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Facebook logout", "wait 1");
			Assert.False(FB.IsLoggedIn);
			Assert.True(AnimatorAt("Menu/Views/Main").GetBool("Disconnected"));
			Assert.False(At("Menu/Popups/Settings/Facebook logout").activeSelf);
			// Even after logging out, confirming "Show off" is expected to log a photo post and
			// set the flash animator's bool.
			Run("tap Menu/Popups/Settings/Close", "tap " + MAIN + "Inventory", "tap " + INV + "Show off", "tap Menu/Popups/Confirm/Confirm", "wait 3");
			Assert.True(Logged("Facebook: API POST me/photos -> {"));
			Assert.True(AnimatorAt("Menu/Flash").GetBool("Flash"));
		}

		[Fact]
		public void GooglePlaySignsInOnMainAndTheSyncPopupSavesAndLoadsTheGame() {
			StartMenu();
			int errors = 0;
			UnityEngine.Object.FindObjectOfType<GLMenuEventsHandler>().ICloudErrorHappened += (s, e) => errors++;
			// While nothing has been saved yet, Load followed by Confirm raises the handler's
			// iCloud error event once.
			Sync("ConfirmGPS/Load", "Confirm/Confirm"); // nothing saved in iCloud yet: one error
			Assert.Equal(1, errors);
			Sync("ConfirmGPS/Save"); // not signed in: iCloud
			// Without a Google Play sign-in, Save writes "icloud-kvs.dat" in the data folder and
			// the loading popup ends hidden.
			Assert.True(File.Exists(Path.Combine(dataPath, "icloud-kvs.dat")) && !Visible("Loading"));
			Run("tap " + MAIN + "Top Panel/Google play", "tap " + MAIN + "Top Panel/Google play/Achievements", "tap " + MAIN + "Top Panel/Google play/Leaderboard");
			Assert.True(Logged("Google Play Games: signed in"));
			Assert.True(Logged("Google Play Games: achievements window") && Logged("Google Play Games: leaderboard window") && !Logged("refused"));
			Run("tap " + MAIN + "Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Google play");
			// The first tap on the Settings Google Play button signs out. The second tap, after a
			// 1 s wait, leaves the player authenticated again.
			Assert.False(GLGooglePlay.instance.IsAuthenticated);
			Run("tap Menu/Popups/Settings/Google play", "tap Menu/Popups/Settings/Close", "wait 1");
			Assert.True(GLGooglePlay.instance.IsAuthenticated);
			Run("tap " + MAIN + "Play", "wait 1", "tap Menu/Views/LevelSelection/Scroll/World 1/fossil", "tap Menu/Popups/Message/Close", "tap Menu/Views/LevelSelection/Back", "wait 1");
			Run("tap " + MAIN + "Top Panel/Google play/Achievements");
			// The fossil story object unlocks "story.fossil", and the achievements window reports
			// it.
			Assert.True(Logged("Google Play Games: achievements window (unlocked: story.fossil)"));
			Run("tap " + SHOP + "Free/Like", "wait 1");
			Sync("ConfirmGPS/Save");
			// With Google Play signed in, Save writes "gps-save.sav" instead, holding the balance
			// of 50 from the Like.
			Assert.True(File.Exists(Path.Combine(dataPath, "gps-save.sav")));
			Assert.False(Visible("Loading"));
			Run("tap " + SHOP + "Free/Follow", "wait 1");
			Sync("ConfirmGPS/Cancel");
			Sync("ConfirmGPS/Load", "Confirm/Close");
			// Cancel and a closed Confirm both leave the Follow reward in place: 50 + 50 = 100,
			// and no sync popup stays visible.
			Assert.Equal(100, Crystals);
			Assert.False(Visible("ConfirmGPS") || Visible("Confirm") || Visible("Loading"));
			Sync("ConfirmGPS/Load", "Confirm/Confirm");
			// A confirmed Load brings back the saved state: 50 crystals, Follow not owned, its
			// button active again and the menu back in "Main idle pose". The Follow can then be
			// paid again.
			Assert.Equal(50, Crystals);
			Assert.False(Owned("pack.free.follow"));
			Assert.True(At(SHOP + "Free/Follow").activeSelf);
			Assert.True(AnimatorAt("Menu").GetCurrentAnimatorStateInfo(0).IsName("Main idle pose"));
			Run("tap " + SHOP + "Free/Follow", "wait 1");
			Assert.True(Visible("PurchaseSuccessful"));
		}

		[Fact]
		public void StoryObjectsAndTheTutorialAntOpenTheirPopups() {
			StartMenu();
			Run("tap " + MAIN + "Play", "wait 1", "tap Menu/Views/LevelSelection/Scroll/World 1/fossil", "wait 1");
			// Tapping the fossil opens the Message popup with the fossil's localized title and
			// text and logs its achievement.
			Assert.True(Visible("Message"));
			Assert.Equal("Fossil", TextAt("Menu/Popups/Message/Title"));
			Assert.Equal("An old shell in the rock.", TextAt("Menu/Popups/Message/Text"));
			Assert.True(Logged("Achievement unlocked: story.fossil"));
			Level won = GDDataManager.ModelGame.worlds[0].levels.First(l => l.levelId == "109");
			won.succeed = true;
			GDDataManager.ModelGame.currentLevelData = won; // back from a won level 109, as the level scene leaves it
			Run("tap Menu/Popups/Message/Close", "tap Menu/Views/LevelSelection/Back", "tap " + MAIN + "Play", "wait 1");
			// After a won level 109, the next visit to Play shows the tutorial ant announcing a
			// new item. Its bubble leads to the inventory with the Helmet selected. The last
			// assertion expects the ant not to appear on a later visit.
			Assert.True(Visible("AntTutorial"));
			Assert.Equal("New item unlocked!", TextAt("Menu/Popups/AntTutorial/Ant/Bubble/Text"));
			Run("tap Menu/Popups/AntTutorial/Ant/Bubble/Inventory", "wait 1");
			Assert.Equal(View.Inventory, GVNavigationManager.Instance.CurrentView);
			Assert.Equal("Helmet", TextAt(INV + "Selection/Description/Title"));
			Run("tap Menu/Views/Inventory/Back", "tap " + MAIN + "Play", "wait 1");
			Assert.False(Visible("AntTutorial"));
		}

		[Fact]
		public void TheCutscenePlaysOnceThenOnItsWorldButtonAndRateOpensOnTheSeventhStart() {
			StartMenu();
			// The first start plays cutscene 1 and does not show the Rate popup.
			Assert.True(Logged("PlayFullScreenMovie cutscene-1.mp4"));
			Assert.False(Visible("Rate"));
			// With 6 stored under this pref key, the next start neither replays the cutscene nor
			// hides Rate. Each world's Cutscene button still plays its own movie, and tapping Rate
			// opens the store page and closes the popup.
			PlayerPrefs.SetInt("37e0afc1478ea019050eef4903bb25cf", 6);
			Restart();
			Assert.False(Logged("PlayFullScreenMovie"));
			Assert.True(Visible("Rate"));
			Run("tap Menu/Views/LevelSelection/Scroll/World 1/Cutscene", "wait 1", "tap Menu/Views/LevelSelection/Scroll/World 2/Cutscene", "wait 1");
			Assert.True(Logged("PlayFullScreenMovie cutscene-1.mp4") && Logged("PlayFullScreenMovie cutscene-2.mp4"));
			Run("tap Menu/Popups/Rate/Rate", "wait 1");
			Assert.True(Logged("OpenURL http://route.example/?location=antyzandstore"));
			Assert.False(Visible("Rate"));
		}

		[Fact]
		public void ALanguageChangeSchedulesTheLocalNotifications() {
			StartMenu();
			// 172800 s is 48 hours. After the language changes to German, notification #2 is
			// scheduled 432000 s (5 days) ahead with German text.
			Assert.True(Logged("LocalNotification #1 in 172800 s: Zalriro - Your ant misses you!"));
			Assert.True(Logged("ZalriroServer: push token local-push-token"));
			Run("tap " + MAIN + "Top Panel/Settings/Language/Button", "tap Menu/Popups/Languages/Flags/German", "wait 1");
			Assert.True(Logged("LocalNotification #2 in 432000 s: Zalriro - Komm zurück und grab!"));
		}

		[Fact]
		public void BuyingNeedsTheCrystalsEquippingKeepsOneItemAPartAndAFreeActionPaysOnce() {
			StartMenu();
			GLStore.MenuInstance.GiveCrystals(1499);
			// The panda head costs more than 1499, so the purchase fails and leaves the balance
			// unchanged.
			Assert.False(GLStore.MenuInstance.BuyItem("customItem.head.panda"));
			Assert.False(Owned("customItem.head.panda"));
			Assert.Equal(1499, Crystals);
			Assert.True(GLStore.MenuInstance.BuyItem("customItem.head.crematogaster") && GLStore.MenuInstance.BuyItem("customItem.mesosoma.crematogaster"));
			// 1499 − 500 for the head − 500 for the mesosoma = 499.
			Assert.Equal(499, Crystals);
			Assert.False(GLStore.MenuInstance.EquipItem("customItem.head.panda"));
			Assert.True(GLStore.MenuInstance.EquipItem("customItem.head.crematogaster") && GLStore.MenuInstance.EquipItem("customItem.mesosoma.crematogaster"));
			Assert.Equal("customItem.head.crematogaster", GLStore.MenuInstance.GetItemEquippedInCategory(GLShopAssets.HEAD_ITEMS_CATEGORY));
			// Equipping the empty head unequips the Crematogaster head but not the mesosoma, so
			// each category keeps its own single equipped item.
			Assert.True(GLStore.MenuInstance.EquipItem("customItem.head.empty"));
			Assert.False(StoreInventory.IsVirtualGoodEquipped("customItem.head.crematogaster"));
			Assert.True(StoreInventory.IsVirtualGoodEquipped("customItem.mesosoma.crematogaster"));
			GLStore.MenuInstance.DoFreeAction("pack.free.like");
			GLStore.MenuInstance.DoFreeAction("pack.free.like");
			GLStore.MenuInstance.DoFreeAction("pack.free.invite");
			// 499 + 50 for one Like + 150 for the invite = 699. The second Like pays nothing.
			Assert.Equal(699, Crystals);
		}

		[Fact]
		public void PremiumGivesThePremiumHeadAndTheBonusPacksOnlyOncePaid() {
			StartMenu();
			Run("tap " + MAIN + "Inventory", "wait 1");
			Assert.Null(At(HEADS + "Crown"));
			Assert.False(Owned("levelbonus.w1.pack1"));
			// Completes the premium market purchase directly, skipping the cancelled market flow
			// seen in the shop test.
			SoomlaStore.CompleteMarketPurchaseForTest("pack.premium");
			Run("wait 1");
			Assert.True(Visible("PurchaseSuccessful"));
			Assert.Equal(3000, Crystals);
			Assert.True(new[] { "customItem.head.premium", "levelbonus.w1.pack1", "levelbonus.w1.pack2", "levelbonus.w1.pack3" }.All(Owned));
			Assert.False(At(SHOP + "Paid/Premium pack").activeSelf);
			Assert.True(At("Menu/Ant/Star").activeSelf);
			Run("tap Menu/Popups/PurchaseSuccessful/Close", "tap " + INV + "Back", "tap " + MAIN + "Inventory", "wait 1");
			// The Crown head only appears once the inventory is left and opened again after the
			// purchase.
			Assert.NotNull(At(HEADS + "Crown"));
		}
	}
}
