using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Zalriro.GameLogic;
using Zalriro.GameLogic.Interactive;
using Zalriro.GameView.HUD.Controls;
using Zalriro.Server;

namespace Zalriro.Tests {

	// Powerups, the premium and ad panel, Facebook, sound and tutorials in a level built by LevelStart (LevelPowerups' top
	// comment gives the toolbox tray, the pheromone path and the free cam; levels 112-115 have a freeze, shield, toolbox and
	// pheromone box).
	public class PowerupTests : GameTest {

		/// <summary>
		/// Board ends with a slash so a control name can be appended straight on; Toolbox and
		/// Premium have none and are joined with "/".
		/// </summary>
		const string Board = "HUD/UI Ingame/Bottom/Board/Powerups/", Toolbox = "HUD/Powerups/Toolbox", Premium = "Panels/Premium/Panel";
		const string Start = "tap Panels/Start/Panel/Start Game", Reload = "tap HUD/UI Ingame/Top/Controls/Reload";

		static GLHero Hero { get { return GLHero.instance; } }
		static LevelState State { get { return GLLevelStates.instance.CurrentState; } }
		static int Crystals { get { return StoreInventory.GetItemBalance("currency_crystal"); } }
		static GameObject Find(string path) { return Host.Find(path); }
		/// <summary>
		/// This is activeInHierarchy, so an object under an inactive parent reads as inactive even
		/// if its own flag is set.
		/// </summary>
		static bool Active(string path) { return Find(path).activeInHierarchy; }
		static string Text(string path) { return Find(path).GetComponent<tk2dTextMesh>().text; }
		static Animator Anim(string path) { return Find(path).GetComponent<Animator>(); }
		/// <summary>
		/// Only animator layer 0 is checked.
		/// </summary>
		static bool In(string path, string state) { return Anim(path).GetCurrentAnimatorStateInfo(0).IsName(state); }
		static string Sprite(string path) { return Find(path).GetComponent<tk2dSprite>().CurrentSprite.name; }
		static AudioSource[] Sounds { get { return Find("HUD/Audio").GetComponents<AudioSource>(); } }

		/// <summary>
		/// Crystals are given after the scene has loaded and before Start, so the level opens with
		/// exactly that balance; the default 0 adds none.
		/// </summary>
		static void Play(string level, int crystals = 0) {
			Host.LoadScene(level);
			Run("wait 0.5");
			GLStore.MenuInstance.GiveCrystals(crystals);
			Run(Start);
		}

		/// <summary>
		/// Polls every 0.1 s and checks once more after the loop, so a condition met during the
		/// last wait still counts; with seconds at 0 it checks once without waiting.
		/// </summary>
		static bool Until(Func<bool> done, float seconds) {
			for (float t = 0f; t < seconds && !done(); t += 0.1f) Run("wait 0.1");
			return done();
		}

		static void Drag(float x, float y, float toX, float toY) {
			// The 0.5 s hold before touch up lets the dragged item reach the target before it is
			// let go.
			Run($"touch down {x} {y}", "wait 0.1", $"touch move {toX} {toY}", "wait 0.5", "touch up", "wait 0.1");
		}

		// Job 2 with BuyBonus: refused without crystals, bought from the board, refused while active; the board follows it.
		[Fact]
		public void TheBoardBuysAPowerupAndFollowsItsCooldownAndEnd() {
			Play("102");
			Assert.Equal("45", Text(Board + "Shield/Inventory/Counter"));
			Run("tap " + Board + "Shield", "wait 0.1");
			// With no crystals the tap is refused and the crystal counter plays its used-up state.
			Assert.False(Hero.IsPowerupActive(1));
			Assert.True(Anim("HUD/UI Ingame/Top/Crystal counter").GetBool("Counter used up"));

			GLStore.MenuInstance.GiveCrystals(100);
			// A second tap while the shield is active is refused: 100 - 45 leaves 55, not 10.
			Run("tap " + Board + "Shield", "wait 0.1", "tap " + Board + "Shield", "wait 0.1");
			Assert.Equal(55, Crystals);
			Assert.True(Hero.IsPowerupActive(1));
			Assert.True(Active(Board + "Shield/Greymask") && !Active(Board + "Shield/Icon"));
			Assert.Equal("5", Text(Board + "Shield/Cooldown"));
			Run("wait 2");
			// The cooldown counts down from 5, so 3 shows after 2 s; the 3.5 s wait below covers
			// the remaining 3 s with some slack.
			Assert.Equal("3", Text(Board + "Shield/Cooldown"));
			Assert.True(Until(() => !Hero.IsPowerupActive(1), 3.5f));
			Assert.True(Active(Board + "Shield/Icon") && !Active(Board + "Shield/Greymask"));

			int ended = 0;
			// This is subscribed after the first shield has ended, so it counts only the end
			// caused by the reload.
			Hero.OnPowerupEnded += i => ended++;
			Run("tap " + Board + "Shield", "wait 0.5", Reload, "wait 0.5");
			Assert.False(Hero.IsPowerupActive(1));
			Assert.Equal(1, ended);
		}

		// The shield stops the hero, makes obstacles harmless and finger digging free, shows its halo, and ends after its time.
		[Fact]
		public void TheShieldStopsTheHeroAndMakesObstaclesHarmlessAndDiggingFree() {
			// 45 crystals is exactly the shield's price, which leaves nothing over.
			Play("108", 45);
			GVDiggingBar bar = Find("HUD/UI Ingame/Top/Digging bar").GetComponent<GVDiggingBar>();
			Run("tap " + Board + "Shield", "wait 0.2");
			Assert.Equal(HeroState.STOPPED, Hero.State);
			Assert.True(In("Player/Powerups/Shield", "On"));
			Assert.Equal("Shield Halo On", Find("Player/Powerups/Shield/Halo").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			Assert.Equal("bonus-invicibility", Sprite("Popups/Powerup star/Bonus/Bonus icon"));
			Run("tap HUD/UI Ingame/Bottom/Motor", "wait 0.2");
			Assert.Equal(HeroState.STOPPED, Hero.State);
			Run("touch down -3.19 -1", "touch move 3.19 -1", "touch up", "wait 0.1");
			Assert.True(GLTerrain.instance.IsDiggedAt(new Vector3(-2f, -1f, 0f)));
			// The finger dig above costs nothing while the shield is on, so the bar stays full.
			Assert.Equal(1f, bar.Level);
			Hero.transform.position = Find("Level/Obstacle").transform.position;
			Run("wait 0.3");
			Assert.NotEqual(HeroState.DEAD, Hero.State);

			Assert.True(Until(() => !Hero.IsPowerupActive(1), 5f));
			Assert.False(In("Player/Powerups/Shield", "On"));
			Run("touch down -3.19 -2", "touch move 3.19 -2", "touch up", "wait 0.1");
			// Once the shield is over, the same dig lowers the bar.
			Assert.True(bar.Level < 0.9f);
		}

		// Freeze from its box (112): the hourglass shows, the mechanisms stand still, its tutorial and star pop up. A powerup
		// lasts its time (10 s), held while paused; a box while it runs starts it over (bought at once, box 1.2 s later).
		[Fact]
		public void FreezeFromItsBoxAndBoughtRunsItsTimeHeldByPauseAndRenewedByTheBox() {
			// 10 crystals cover the Freeze bought here; the box then restarts its time.
			Play("112", 10);
			Run("tap " + Board + "Freeze", "wait 0.2");
			Assert.True(Hero.IsPowerupActive(0));
			Assert.False(In("HUD/Powerups/Hourglass", "Hidden"));
			Assert.True(Until(() => !Active("Level/Powerup Box"), 2f));
			Assert.True(In("HUD/UI Ingame/Tutorial powerup", "Launch"));
			Assert.True(Active("Popups/Powerup star/Bonus") && Sprite("Popups/Powerup star/Bonus/Bonus icon") == "bonus-freeze");
			Assert.True(Find("Level/Teleporter").GetComponent<Teleporter>().m_paused);

			// From the restart this is about 9.5 s of play plus 2 s of pause; the powerup only
			// survives because the pause holds its 10 s. The next second of play takes it to about
			// 10.5 s and ends it.
			Run("wait 8", "tap HUD/UI Ingame/Top/Controls/Pause", "wait 2", "tap Panels/Pause/Panel/Resume", "wait 1.5");
			Assert.True(Hero.IsPowerupActive(0));
			Run("wait 1");
			Assert.False(Hero.IsPowerupActive(0));
			Assert.True(In("HUD/Powerups/Hourglass", "Hidden"));
			Assert.False(Find("Level/Teleporter").GetComponent<Teleporter>().m_paused);
		}

		[Fact]
		public void ToolboxItemsAreDraggedOntoDugGroundTakenBackAndDroppedAsBodies() {
			Play("114");
			Assert.True(Until(() => In(Toolbox, "Shown"), 2f));
			Assert.True(Hero.m_paused);
			Drag(-6f, -1f, -2f, -0.9f);
			Drag(-5f, -1f, -2.5f, -1.6f);
			Run("wait 0.6");
			Assert.Equal("1", Text(Toolbox + "/Layout/Inventory 1/Counter"));
			Assert.Equal("2", Text(Toolbox + "/Layout/Inventory 2/Counter"));
			Run("tap " + Toolbox + "/Erase", "wait 0.8");
			// Erase puts placed items back, so inventory 1 goes from 1 back to 2.
			Assert.Equal("2", Text(Toolbox + "/Layout/Inventory 1/Counter"));

			Drag(-6f, -1f, -2f, -0.9f);
			Drag(-5f, -1f, -3f, -0.9f);
			Run("tap " + Toolbox + "/Confirm", "wait 0.1");
			Assert.True(In(Toolbox, "Hidden"));
			Assert.False(Hero.m_paused);
			Run("wait 1");
			// Sorted by x, so dropped[0] is the item placed at x -3 and dropped[1] the one at x
			// -2.
			GLToolboxItem[] dropped = UnityEngine.Object.FindObjectsOfType<GLToolboxItem>().OrderBy(i => i.transform.position.x).ToArray();
			Assert.Equal(2, dropped.Length);
			Assert.True(dropped.All(i => i.Dropped && !i.GetComponent<Collider2D>().isTrigger));
			Assert.InRange(dropped[0].transform.position.y, -0.6f, -0.4f);
			Assert.True(((Vector2)dropped[1].transform.position - new Vector2(-2f, -0.3f)).magnitude < 0.01f);
			Run(Reload, "wait 1");
			// A reload removes every dropped item.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<GLToolboxItem>());
		}

		// A plank held by finger 0 turns with finger 1 around it (from right of it to above it: 90 degrees).
		[Fact]
		public void AToolboxItemHeldByOneFingerIsTurnedByASecond() {
			Play("114");
			Assert.True(Until(() => In(Toolbox, "Shown"), 2f));
			Run("touch down -6 -1", "wait 0.1", "touch move -2 -0.9", "wait 0.5");
			// Finger 1 starts at (-1, -0.9), right of the plank held at (-2, -0.9), and moves to
			// (-2, 0.1), above it; that is a 90 degree turn. Finger 1 is lifted before finger 0.
			Run("touch down -1 -0.9 1", "wait 0.1", "touch move -2 0.1 1", "wait 0.1", "touch up 1", "touch up", "wait 0.1");
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<GLToolboxItem>(), i => Math.Abs(i.transform.eulerAngles.z - 90f) < 0.1f);
		}

		// Pheromone from its box (115): the hero waits for a path drawn with a finger (Erase clears it), then follows it,
		// digging; its bubble stays upright as it turns.
		[Fact]
		public void ThePheromonePathIsDrawnThenFollowed() {
			Play("115");
			Assert.True(Until(() => In("HUD/Powerups/Pheromon", "Shown"), 2f));
			Vector3 start = Hero.Position;
			Run("touch down 0 -1.1", "touch move 1.5 -1.8", "wait 0.1", "touch up", "wait 0.1");
			Assert.True(UnityEngine.Object.FindObjectsOfType<GLEffectPheromon>().Length > 2);
			Run("tap HUD/Powerups/Pheromon/Erase", "wait 0.1");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<GLEffectPheromon>());
			// The hero does not move while the path is drawn or erased.
			Assert.Equal(start, Hero.Position);

			Run("touch down 0 -1.1", "touch move -1 -2", "wait 0.1", "touch up", "wait 0.1", "tap HUD/Powerups/Pheromon/Confirm", "wait 0.5");
			Assert.Equal(HeroState.PHEROMON, Hero.State);
			Assert.Equal(Quaternion.identity, Find("Player/Bubble").transform.rotation);
			Assert.NotEqual(Quaternion.identity, Hero.transform.rotation);
			Assert.True(Until(() => Hero.State != HeroState.PHEROMON, 3f));
			// The path runs from (0, -1.1) to (-1, -2). The hero ends within 0.2 of its end and
			// digs along it, for example at (-0.5, -1.5).
			Assert.True((Hero.Position - new Vector3(-1f, -2f, 0f)).magnitude < 0.2f);
			Assert.True(GLTerrain.instance.IsDiggedAt(new Vector3(-0.5f, -1.5f, 0f)));
		}

		// The bar's "Fill it up" buys the refill (50): the bar is full. The Start panel's Free Cam (free once at 111, its tutorial
		// level) previews the level with the camera the preview bar drags; Release starts it. Then it costs 30, off the counter at once.
		[Fact]
		public void TheRefillFillsTheBarAndTheFreeCamPreviewsTheLevel() {
			Play("108", 50);
			GVDiggingBar bar = Find("HUD/UI Ingame/Top/Digging bar").GetComponent<GVDiggingBar>();
			Run("tap HUD/UI Ingame/Bottom/Motor", "touch down -3.19 -2.0", "touch move 3.19 -2.0", "touch up", "wait 0.1");
			Assert.True(bar.Level < 0.9f);
			Run("tap HUD/UI Ingame/Top/Digging bar/Texts/Fill it up", "wait 0.5");
			Assert.Equal(1f, bar.Level);
			// The refill costs all 50 crystals.
			Assert.Equal(0, Crystals);
			Assert.Equal("digging-bar-unlocked", Sprite("Popups/Powerup star/Bonus/Bonus icon"));

			Host.LoadScene("111");
			Run("wait 0.5");
			// On the first visit to 111 Start Game is hidden and Free Cam costs 0, so Free Cam is
			// the way in.
			Assert.False(Active("Panels/Start/Panel/Start Game"));
			Assert.Equal("0", Text("Panels/Start/Panel/Free Cam/Button/Crystal Cost"));
			Run("tap Panels/Start/Panel/Free Cam/Button", "wait 1");
			Assert.True(In("Panels/Start/Panel/Preview intro", "Preview"));
			Assert.True(In("HUD/UI Ingame/Left/Preview bar", "Shown"));
			// Dragging the preview bar from y 10 to y 6.75 brings the camera to a y between -2.9
			// and -2.6.
			Run("touch down -3 10", "touch move -3 6.75", "wait 1.5");
			Assert.InRange(Camera.main.transform.position.y, -2.9f, -2.6f);
			Run("touch up", "tap HUD/UI Ingame/Left/Preview bar/Release", "wait 1");
			Assert.Equal(LevelState.Started, State);

			GLStore.MenuInstance.GiveCrystals(50);
			Host.LoadScene("111");
			Run("wait 0.5");
			Assert.True(Active("Panels/Start/Panel/Start Game"));
			Assert.Equal("30", Text("Panels/Start/Panel/Free Cam/Button/Crystal Cost"));
			Run("tap Panels/Start/Panel/Free Cam/Button", "wait 0.5");
			// From the 50 crystals given, the 30 is taken as soon as Free Cam is tapped, leaving
			// 20.
			Assert.Equal("20", Text("Panels/Start/Panel/Crystal counter/Balance"));
		}

		// An ad is due after the most play time, or at a win after the least; it shows only from its level on.
		[Fact]
		public void AnAdIsDueAfterItsMostPlayOrAtAWinAfterItsLeastFromItsLevelOn() {
			// The Ads values are static, so the finally block sets them back to 5, 8 and 15 even
			// when an assert throws.
			try {
				ZalriroServer.AdsMin = 0.02f;
				ZalriroServer.AdsMax = 1f;
				ZalriroServer.AdsMinLevel = 3;
				Play("102");
				Assert.True(Until(() => State == LevelState.Won, 8f));
				// At 102 no ad is due after the win, yet 106 then opens in the Advertisement
				// state.
				Assert.False(GLAdvertisements.instance.ShouldAdBePlayed);
				Host.LoadScene("106");
				Run("wait 0.5");
				Assert.Equal(LevelState.Advertisement, State);

				ZalriroServer.AdsMax = 0.05f;
				Run("tap " + Premium + "/No thanks");
				Host.LoadScene("106");
				Run("wait 0.5", Start, "tap HUD/UI Ingame/Bottom/Motor", "wait 2.5");
				// With AdsMax at 0.05 the ad becomes due between 2.5 s and 3.5 s after the motor
				// is tapped.
				Assert.False(GLAdvertisements.instance.ShouldAdBePlayed);
				Run("wait 1");
				Assert.True(GLAdvertisements.instance.ShouldAdBePlayed);
			} finally {
				ZalriroServer.AdsMin = 5f;
				ZalriroServer.AdsMax = 8f;
				ZalriroServer.AdsMinLevel = 15;
			}
		}

		// Once an ad is due the premium panel comes before the level: the ad (stand-in) continues; buying premium is unpaid;
		// paid premium (the test's own purchase) stops ads.
		[Fact]
		public void ThePremiumPanelComesBeforeALevelOnceAnAdIsDueAndPremiumStopsAds() {
			try {
				ZalriroServer.AdsMax = 0.02f;
				ZalriroServer.AdsMinLevel = 1;
				Play("102");
				Run("wait 1.5", Reload, "wait 1");
				Assert.Equal(LevelState.Advertisement, State);
				Assert.True(Anim(Premium).GetBool("Visible"));
				Assert.True(Active(Premium + "/No thanks") && !Active(Premium + "/Continue"));
				Run("tap " + Premium + "/Buy", "wait 0.1");
				Assert.True(Logged("market purchase of pack.premium cancelled"));
				// A cancelled purchase brings Buy back, hides Loading and leaves the premium
				// balance at 0.
				Assert.True(Active(Premium + "/Buy") && !Active(Premium + "/Loading"));
				Assert.Equal(0, StoreInventory.GetItemBalance("pack.premium"));
				Run("tap " + Premium + "/No thanks", "wait 0.5");
				Assert.True(Logged("defaultZone shown and watched to the end"));
				Assert.False(Anim(Premium).GetBool("Visible"));

				Run(Start, "wait 1.5");
				Assert.True(GLAdvertisements.instance.ShouldAdBePlayed);
				SoomlaStore.CompleteMarketPurchaseForTest("pack.premium");
				// A completed purchase clears the due ad at once, and the reload below then skips
				// the premium panel.
				Assert.False(GLAdvertisements.instance.ShouldAdBePlayed);
				Assert.True(Active("Panels/Win/Panel/Premium star"));
				Run(Reload, "wait 1");
				Assert.Equal(LevelState.Initialized, State);
				Assert.False(Anim(Premium).GetBool("Visible"));
			} finally {
				ZalriroServer.AdsMax = 8f;
				ZalriroServer.AdsMinLevel = 15;
			}
		}

		// Win: Connect ranks the player among the stand-in friends, Me and Top switch the thumbnails, Share posts the score. Lose (logged in): the friend to beat.
		[Fact]
		public void FacebookRanksTheWinnerAndNamesTheFriendToBeatOnLose() {
			Play("102");
			Assert.True(Until(() => State == LevelState.Won, 8f));
			Run("tap Panels/Win/Panel/Facebook Panel/Connect", "tap Panels/Win/Panel/Share", "wait 0.1");
			Assert.Equal(1, Anim("Panels/Win/Panel").GetInteger("State"));
			string thumbs = "Panels/Win/Panel/Facebook Panel/Connected/Thumbnails/Top/Profile #";
			Assert.Equal(new[] { "Ana", "Mia", "Player" }, new[] { 1, 2, 3 }.Select(i => Text(thumbs + i + "/TextName")));
			Assert.Equal("3.", Text(thumbs + "3/TextRanking"));
			Assert.True(Active(thumbs + "3/Picture BG") && !Active(thumbs + "1/Picture BG"));
			// The Me list repeats no one from the top list, so the sixth slot is empty.
			Assert.Equal(new[] { "Leo", "Tom", "" }, new[] { 4, 5, 6 }.Select(i => Text(thumbs.Replace("Top", "Me") + i + "/TextName"))); // none of the top again
			Run("tap Panels/Win/Panel/Facebook Panel/Connected/Controls/Me Ranking Control");
			Assert.True(Anim("Panels/Win/Panel").GetBool("Me"));
			Run("tap Panels/Win/Panel/Facebook Panel/Connected/Controls/Top Ranking Control");
			Assert.False(Anim("Panels/Win/Panel").GetBool("Me"));
			Assert.NotNull(Find(thumbs + "1/Picture Mask/ProfileImage").GetComponent<Renderer>().material.mainTexture);
			Assert.True(Logged("Facebook: Feed"));

			Play("102");
			// Holding the horizontal axis at 1 makes the level lost within 5 s.
			Run("axis Horizontal 1");
			Assert.True(Until(() => State == LevelState.Lost, 5f));
			Run("tap Panels/Lose/Panel/Facebook/Connect", "wait 1.2");
			Assert.True(Anim("Panels/Lose/Panel").GetBool("Visible"));
			Assert.Equal("Ana dug deeper: beat them!", Text("Panels/Lose/Panel/Facebook/Connected/Text Friend"));
			Assert.Equal(1, Anim("Panels/Lose/Panel").GetInteger("State"));
		}

		// The world's music (the bonus track on X levels), down on pause, the jingle at the end, stopped on reload; the larva and
		// button sounds. With sound and music off in Settings, none plays.
		[Fact]
		public void TheLevelPlaysItsMusicAndSoundsUnlessTurnedOff() {
			Play("103X");
			Run("wait 1");
			// Sounds follows the order of the AudioSource components on HUD/Audio; these asserts
			// depend on index 0 carrying the music and the win jingle.
			Assert.True(Sounds[0].isPlaying && Sounds[0].loop);
			Assert.Equal("world 1 bonus", Sounds[0].clip.name);
			Assert.True(Sounds[1].isPlaying);
			Run("tap HUD/UI Ingame/Top/Controls/Pause");
			Assert.Equal(0.1f, Sounds[0].volume);
			Assert.True(Sounds[2].isPlaying);
			Run("tap Panels/Pause/Panel/Resume");
			Assert.Equal(1f, Sounds[0].volume);
			Assert.True(Until(() => State == LevelState.Won, 8f));
			Assert.Equal("win", Sounds[0].clip.name);
			Assert.False(Sounds[0].loop);
			Run("tap Panels/Win/Panel/Reload", "wait 1");
			Assert.False(Sounds[0].isPlaying);

			// Both flags are set before Play so the level reads them when it loads; with both at 1
			// no source plays, not even on pause.
			PlayerPrefs.SetInt("a4675a2ada4d114217a068e0a6d8108e", 1);
			PlayerPrefs.SetInt("c680737ea68271e63d7f9b8f08dfb4bb", 1);
			Play("102");
			Run("wait 1.5", "tap HUD/UI Ingame/Top/Controls/Pause");
			Assert.DoesNotContain(Sounds, s => s.isPlaying);
		}
	}
}
