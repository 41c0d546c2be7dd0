/*
 * Plays whole levels the way a player would, through Host commands (scene loads, waits, taps on
 * hierarchy paths, touches in world units, input axes, accelerometer readings and keys). It then
 * checks the outcome in the level-state and hero singletons, the HUD's Animator flags and text
 * meshes, the terrain's dug points, the score model and the encrypted save. Time passes only
 * through "wait", so every position, angle and score window below is tied to how far the game gets
 * in those waits. Several tests call Play or Open more than once, and the later half sees what the
 * earlier half left in PlayerPrefs, the saved game model and the currency balance; the Next,
 * tutorial and score checks depend on that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Zalriro.GameData;
using Zalriro.GameLogic;
using Zalriro.GameView.HUD.Controls;
using Zalriro.GameView.Menu;
using SOLLETRO.Security;

namespace Zalriro.Tests {

	// A level built by LevelStart, played as the player does (LevelStart's top comment gives the layout and the tap paths).
	public class LevelTests : GameTest {

		const string StartPanel = "Panels/Start/Panel", Start = "tap Panels/Start/Panel/Start Game", Ui = "HUD/UI Ingame/";
		/// <summary>
		/// A PlayerPrefs key used as it stands: set to 1 before a Play, the next level starts in
		/// accelerometer mode, as Hero.UseAccelero then shows.
		/// </summary>
		const string Accelerometer = "9ebd05ae0ab6b3d04f209d09e9c94c55";

		static GLHero Hero { get { return GLHero.instance; } }
		static LevelState State { get { return GLLevelStates.instance.CurrentState; } }
		static Animator Anim(string path) { return Host.Find(path).GetComponent<Animator>(); }
		/// <summary>
		/// Visibility is read from the Animator's "Visible" bool rather than from activeSelf, so a
		/// panel can exist in the hierarchy and still count as hidden here.
		/// </summary>
		static bool Visible(string path) { return Anim(path).GetBool("Visible"); }
		static string Text(string path) { return Host.Find(path).GetComponent<tk2dTextMesh>().text; }
		/// <summary>
		/// A world point with z fixed at 0, asked of the terrain; true once a dig has passed over
		/// it.
		/// </summary>
		static bool Dug(float x, float y) { return GLTerrain.instance.IsDiggedAt(new Vector3(x, y, 0f)); }

		/// <summary>
		/// Lets 0.5 s of frames run after the load before the caller acts; the first test shows the
		/// level then sits Initialized on its start panel.
		/// </summary>
		static void Open(string level) {
			Host.LoadScene(level);
			Run("wait 0.5");
		}

		static void Play(string level) {
			Open(level);
			Run(Start);
		}

		// Frames until done, at most the given seconds.
		static bool Until(Func<bool> done, float seconds) {
			// Polls every 0.1 s, so 8 seconds allows about 80 waits; done() is asked once more
			// after the loop so a condition met on the last wait still counts.
			for (float t = 0f; t < seconds && !done(); t += 0.1f) Run("wait 0.1");
			return done();
		}

		/// <summary>
		/// Either end state stops the wait; the caller then asserts which one was reached.
		/// </summary>
		static bool Ended() { return State == LevelState.Won || State == LevelState.Lost; }

		[Fact]
		public void ALevelOpensOnItsStartPanelAndStartSendsTheHeroDiggingDown() {
			Open("102");
			Assert.Equal(LevelState.Initialized, State);
			Assert.True(Visible(StartPanel));
			Assert.Equal("Level 2", Text(StartPanel + "/Text/Level Title"));
			Assert.False(Visible(Ui + "Top/Controls"));
			Assert.False(Dug(0f, -1.2f));
			Vector3 spawn = Hero.Position;
			Run("wait 0.5");
			// Until Start is tapped the hero does not move at all, even across half a second of
			// frames.
			Assert.Equal(spawn, Hero.Position);

			Run(Start, "wait 1");
			Assert.Equal(LevelState.Started, State);
			Assert.False(Visible(StartPanel));
			Assert.True(Visible(Ui + "Top/Controls"));
			Assert.True(Anim("Player/Start base/Claws").GetCurrentAnimatorStateInfo(0).IsName("Start"));
			Assert.Equal(HeroState.RUNNING, Hero.State);
			Assert.InRange(Hero.Position.y, -1.4f, -1f);
			Assert.True(Dug(0f, -1.2f));
		}

		[Fact]
		public void TheHeroSteersWithItsControlsTheAxisOrTheAccelerometer() {
			Play("102");
			Assert.True(Visible(Ui + "Bottom/Controls"));
			// A touch held on the upper left steers left: the hero's z angle ends near 300 (that
			// is, -60) and it drifts left of x -0.2; the axis at 1 then turns it to the mirror
			// angle near 60.
			Run("touch down -3 6", "wait 0.5", "touch up", "wait 0.3");
			Assert.InRange(Hero.transform.eulerAngles.z, 290f, 310f);
			Assert.True(Hero.Position.x < -0.2f);
			Run("axis Horizontal 1", "wait 1.2");
			Assert.InRange(Hero.transform.eulerAngles.z, 50f, 70f);

			// Set before the second Play, so that level reads the accelerometer preference and
			// hides the on-screen steering controls.
			PlayerPrefs.SetInt(Accelerometer, 1);
			Play("102");
			Assert.True(Hero.UseAccelero);
			Assert.False(Visible(Ui + "Bottom/Controls"));
			Run("accel -1 0 0", "wait 1");
			Assert.InRange(Hero.transform.eulerAngles.z, 290f, 310f);
		}

		[Fact]
		public void TheMotorStopsAndRestartsTheHeroFromLevel106() {
			Play("105");
			// Level 105 keeps the motor button hidden; it shows from 106 on.
			Assert.False(Visible(Ui + "Bottom/Motor"));
			Play("106");
			Assert.True(Visible(Ui + "Bottom/Motor"));
			Run("wait 0.3", "tap HUD/UI Ingame/Bottom/Motor", "wait 0.2");
			Assert.Equal(HeroState.STOPPED, Hero.State);
			// The motor button's animator is in State 2 while the hero is stopped.
			Assert.Equal(2, Anim(Ui + "Bottom/Motor/Moto button sprite").GetInteger("State"));
			float y = Hero.Position.y;
			Run("wait 0.5");
			Assert.Equal(y, Hero.Position.y, 2);
			Run("tap HUD/UI Ingame/Bottom/Motor", "wait 0.5");
			Assert.Equal(HeroState.RUNNING, Hero.State);
			// Restarted, the hero digs down more than 0.3 in half a second.
			Assert.True(Hero.Position.y < y - 0.3f);
		}

		[Fact]
		public void AFingerDigsTheTerrainAndDrainsTheBarWhichRefusesWhenEmpty() {
			Play("108");
			Run("tap HUD/UI Ingame/Bottom/Motor");
			GVDiggingBar bar = Host.Find(Ui + "Top/Digging bar").GetComponent<GVDiggingBar>();
			Assert.True(Visible(Ui + "Top/Digging bar"));
			Assert.Equal(1f, bar.Level);
			Assert.False(Dug(2f, -2f));
			// One swipe right across the terrain at y -2 digs (2, -2) and takes the bar from 1 to
			// somewhere between 0.5 and 0.9.
			Run("touch down -3.19 -2.0", "touch move 3.19 -2.0", "touch up", "wait 0.1");
			Assert.True(Dug(2f, -2f));
			Assert.InRange(bar.Level, 0.5f, 0.9f);
			// A touch that is cancelled instead of lifted leaves (-1, -1) undug.
			Run("touch down 2 -2", "touch cancel", "wait 0.1");
			Assert.False(Dug(-1f, -1f));
			// Three more full swipes drain the bar to exactly 0, not below it.
			foreach (string y in new[] { "-2.39", "-1.6", "-1.2" })
				Run("touch down -3.19 " + y, "touch move 3.19 " + y, "touch up", "wait 0.05");
			Assert.Equal(0f, bar.Level);

			Assert.False(Dug(2f, -0.8f));
			// With the bar empty a swipe digs nothing and plays the bar's "Empty blop" state
			// instead.
			Run("touch down 2 -0.8", "touch move 2.2 -0.8", "wait 0.05", "touch up");
			Assert.False(Dug(2f, -0.8f));
			Assert.True(Anim(Ui + "Top/Digging bar").GetCurrentAnimatorStateInfo(0).IsName("Empty blop"));
		}

		[Fact]
		public void ReachingTheEndWinsSavesAndUnlocksTheNextLevelInTheMenu() {
			Play("102");
			Assert.True(Until(Ended, 8f));
			Assert.Equal(LevelState.Won, State);
			Assert.Equal(HeroState.VICTORIOUS, Hero.State);
			Assert.True(Visible("Panels/Win/Panel"));
			int score = GLScores.instance.score;
			// The win panel's score and crystal texts are read after 4 more seconds and must then
			// match the final score and the player's balance.
			Run("wait 4");
			Assert.Equal(score.ToString(), Text("Panels/Win/Panel/Scores/Main Score/Score"));
			Assert.Equal(GDDataManager.ModelGame.player.currencyBalance.ToString(), Text("Panels/Win/Panel/Scores/Crystals Counter/Counter/Crystal Total"));
			Assert.True(GDDataManager.ModelGame.player.currencyBalance > 0);
			// The save is an encrypted file with that fixed name in the test's data folder; once
			// decrypted it holds the new highscore as a "highscore" key.
			string saved = Encrypter.Decrypt(File.ReadAllText(Path.Combine(dataPath, "d27ae88cddc45a5071f2a7670dcb59f6")));
			Assert.Contains("\"highscore\":" + score, saved);

			Run("tap Panels/Win/Panel/Reload", "wait 1");
			Assert.Equal(LevelState.Initialized, State);
			Assert.False(Visible("Panels/Win/Panel"));
			Assert.True(Visible(StartPanel));
			Run("tap Panels/Start/Panel/Back", "wait 1");
			Assert.Equal("Main Menu", Application.loadedLevelName);
			// Coming back from a level, the menu opens on the Inventory view (as the hard-fall
			// test asserts), so Back leads to the main view, and Play leads to the level selection
			// where 103 is now unlocked.
			Run("wait 1", "tap Menu/Views/Inventory/Back", "wait 1", "tap Menu/Views/Main/Play", "wait 3");
			Assert.True(Anim("Menu/Views/LevelSelection/Scroll/World 1/Level 103").GetBool("Unlock"));
			Run("tap Menu/Views/LevelSelection/Scroll/World 1/Level 103/Level button", "wait 1", "tap Menu/Popups/LaunchLevel/Launch", "wait 2");
			Assert.Equal("103", Application.loadedLevelName);
		}

		// Next: the next level, but the menu after the first win of a trigger level (103, 106, 109).
		[Fact]
		public void NextGoesToTheNextLevelOrToTheMenuAfterATriggerLevelsFirstWin() {
			Play("103");
			Assert.True(Until(Ended, 8f));
			Run("tap Panels/Win/Panel/Next", "wait 1");
			Assert.Equal("Main Menu", Application.loadedLevelName);
			// A second win of 103 is no longer a first win, so Next now loads 104, which waits
			// Initialized on its start panel.
			Play("103");
			Assert.True(Until(Ended, 8f));
			Assert.Equal(LevelState.Won, State);
			Run("tap Panels/Win/Panel/Next", "wait 1");
			Assert.Equal("104", Application.loadedLevelName);
			Assert.Equal(LevelState.Initialized, State);
		}

		[Fact]
		public void TheObstacleKillsTheLosePanelFollowsAfterASecondAndReloadRestartsInPlace() {
			Play("102");
			// Steering right runs the hero into the obstacle within 5 seconds.
			Run("axis Horizontal 1");
			Assert.True(Until(Ended, 5f));
			Assert.Equal(LevelState.Lost, State);
			Assert.Equal(HeroState.DEAD, Hero.State);
			Assert.True(Anim(Ui + "FX").GetBool("Explosion"));
			Run("wait 0.5");
			// Half a second after the loss the lose panel is still hidden; another 0.6 s later it
			// shows.
			Assert.False(Visible("Panels/Lose/Panel"));
			Run("wait 0.6");
			Assert.True(Visible("Panels/Lose/Panel"));

			// The axis is set back to 0 before the reload; the hero then restarts at its spawn (0,
			// -0.35) and runs again after Start.
			Run("axis Horizontal 0", "tap Panels/Lose/Panel/Reload", "wait 1");
			Assert.Equal(LevelState.Initialized, State);
			Assert.False(Visible("Panels/Lose/Panel"));
			Assert.True(Visible(StartPanel));
			Assert.Equal(new Vector3(0f, -0.35f, 0f), Hero.Position);
			Run(Start, "wait 0.5");
			Assert.Equal(HeroState.RUNNING, Hero.State);
		}

		[Fact]
		public void AHardFallKillsAndQuitReturnsToTheMenuWhereBackFromLevelSays() {
			Play("102");
			Run("axis Horizontal -1");
			Assert.True(Until(Ended, 9f));
			Assert.Equal(LevelState.Lost, State);
			Assert.True(Hero.Position.y < -5f);
			// The 1.1 s wait lets the lose panel appear, as timed in the test above, before Quit
			// is tapped.
			Run("wait 1.1", "tap Panels/Lose/Panel/Quit", "wait 1");
			Assert.Equal("Main Menu", Application.loadedLevelName);
			// The global flag tells the menu it was entered from a level, and the navigation then
			// sits on the Inventory view.
			Assert.True(GLGlobalStates.instance.BackFromLevel);
			Assert.Equal(View.Inventory, GVNavigationManager.Instance.CurrentView);
		}

		[Fact]
		public void PauseStopsPlayByItsButtonOrEscapeAndOffersResumeReloadAndQuit() {
			Play("102");
			Run("wait 0.3", "tap HUD/UI Ingame/Top/Controls/Pause");
			Assert.Equal(LevelState.Paused, State);
			Assert.True(Visible("Panels/Pause/Panel"));
			Assert.False(Visible(Ui + "Top/Controls"));
			Vector3 at = Hero.Position;
			Run("wait 0.5");
			// While paused the hero keeps its exact position; after Resume it has moved down more
			// than 0.1.
			Assert.Equal(at, Hero.Position);
			Run("tap Panels/Pause/Panel/Resume", "wait 0.3");
			Assert.Equal(LevelState.Resumed, State);
			Assert.False(Visible("Panels/Pause/Panel"));
			Assert.True(Hero.Position.y < at.y - 0.1f);

			// Escape toggles between Paused and Resumed, the same states the Pause and Resume
			// buttons give.
			Run("key Escape", "wait 0.1");
			Assert.Equal(LevelState.Paused, State);
			Run("key Escape", "wait 0.1");
			Assert.Equal(LevelState.Resumed, State);
			Run("key Escape", "wait 0.1", "tap Panels/Pause/Panel/Reload", "wait 1");
			Assert.Equal(LevelState.Initialized, State);
			Assert.True(Visible(StartPanel));
			// Quit is tapped in the same command batch as Pause, with no wait between them.
			Run(Start, "wait 0.2", "tap HUD/UI Ingame/Top/Controls/Pause", "tap Panels/Pause/Panel/Quit", "wait 1");
			Assert.Equal("Main Menu", Application.loadedLevelName);
		}

		[Fact]
		public void TheHudFollowsTheLevel() {
			Play("101");
			Assert.False(Visible(Ui + "Bottom/Controls"));
			// In level 101 the steering controls stay hidden and the hero waits until the tutorial
			// control is tapped.
			Assert.True(Until(() => Host.Find(Ui + "Tutorial control").activeInHierarchy, 2f));
			Vector3 at = Hero.Position;
			Run("wait 0.5");
			Assert.Equal(at, Hero.Position);
			Run("tap HUD/UI Ingame/Tutorial control/Buttons", "wait 0.5");
			Assert.True(Visible(Ui + "Bottom/Controls"));
			Assert.True(Hero.Position.y < at.y - 0.2f);
			// A second play of 101 within the same test shows the controls at once, and the
			// tutorial control is inactive after 1.5 s.
			Play("101");
			Assert.True(Visible(Ui + "Bottom/Controls"));
			Run("wait 1.5");
			Assert.False(Host.Find(Ui + "Tutorial control").activeSelf);

			Open("105");
			// Before level 9 the start panel shows its text and hides the free camera option; 111
			// shows the reverse.
			Assert.True(Host.Find(StartPanel + "/Text until lvl9").activeSelf);
			Assert.False(Host.Find(StartPanel + "/Free Cam").activeSelf);
			Run(Start);
			// Level 105 shows none of the motor, digging bar or crystal counter; 107 adds the
			// motor, and 108 adds the bar and the counter.
			Assert.False(Visible(Ui + "Bottom/Motor") || Visible(Ui + "Top/Digging bar") || Visible(Ui + "Top/Crystal counter"));
			Play("107");
			Assert.True(Visible(Ui + "Bottom/Motor"));
			Assert.False(Visible(Ui + "Top/Digging bar"));
			Play("108");
			Assert.True(Visible(Ui + "Top/Digging bar") && Visible(Ui + "Top/Crystal counter"));
			Open("111");
			Assert.True(Host.Find(StartPanel + "/Free Cam").activeSelf);
			Assert.False(Host.Find(StartPanel + "/Text until lvl9").activeSelf);
		}

		// 500 + 100 a larva + what is left of 1000 after 4 a second; a slower win (the motor stopped 3 s) keeps the highscore. Crystals: 10, 2 a larva,
		// 10 with every larva, 5 for a highscore.
		[Fact]
		public void TheScoreCountsLarvaeAndTimeAndAHighscoreStays() {
			Play("106");
			Assert.True(Until(Ended, 8f));
			GLScores scores = GLScores.instance;
			int first = scores.score, larvae = scores.collectedLarvas;
			// For example, 3 larvae and a timeToFinish of 5 give 1500 + 300 - 20 = 1780, so the
			// score must lie in 1778 to 1782.
			Assert.InRange(first, 1500 + 100 * larvae - 4 * scores.timeToFinish - 2, 1500 + 100 * larvae - 4 * scores.timeToFinish + 2);
			Assert.True(scores.isHighScore);
			// With 3 larvae out of 3 the reward is 10 + 6 + 10 = 26, and the first win also adds 5
			// for the highscore, giving a balance of 31.
			int reward = 10 + 2 * larvae + (larvae == scores.totalLarvas ? 10 : 0);
			Assert.Equal(reward + 5, GDDataManager.ModelGame.player.currencyBalance);

			// Start and the first motor tap go in one batch; the motor then holds the hero for 3
			// seconds before the second tap.
			Run("tap Panels/Win/Panel/Reload", "wait 1", Start, "tap HUD/UI Ingame/Bottom/Motor", "wait 3", "tap HUD/UI Ingame/Bottom/Motor");
			Assert.True(Until(Ended, 8f));
			// About 3 seconds more at 4 points a second costs about 12 points, so the second score
			// falls 8 to 16 below the first.
			Assert.InRange(scores.score, first - 16, first - 8);
			Assert.False(scores.isHighScore);
			Assert.Equal(first, GDDataManager.ModelGame.currentLevelData.highscore);
			// The second reward carries no highscore bonus, so the balance grows by the reward
			// alone.
			Assert.Equal(2 * reward + 5, GDDataManager.ModelGame.player.currencyBalance);
		}

		// Beside the terrain, above the ground (top at y -5.5): the running hero falls 0.1 s after it loses the terrain, then
		// lands back to its planned state, with a warning from 3 (0.75 of its resistance), or dies beyond 4.
		[Theory]
		[InlineData(0.5f, HeroState.RUNNING, false)]
		[InlineData(1.3f, HeroState.RUNNING, true)]
		[InlineData(2.5f, HeroState.DEAD, false)]
		public void TheHeroFallsOffTheTerrainAndItsLandingDependsOnTheImpact(float height, HeroState landed, bool warned) {
			Play("102");
			Run("wait 0.2");
			var states = new List<HeroState>();
			Hero.OnPlayerStateChanged += state => states.Add(state);
			// The hero is put height above y -5.25, beside the terrain; for example 1.3 gives y
			// -3.95.
			Hero.transform.position = new Vector3(-6f, -5.25f + height, 0f);
			Run("wait 0.05");
			Assert.Empty(states);
			Run("wait 0.1");
			Assert.Equal(new[] { HeroState.FALLING }, states);
			Run("wait 1");
			// A death is the third state change recorded, while a landing back to running is the
			// second.
			Assert.Equal(landed, states[landed == HeroState.DEAD ? 2 : 1]);
			Assert.Equal(warned, Anim(Ui + "FX").GetBool("Warning"));
		}

		// A gaster item covers the hero's gaster, which shows again when the empty item is equipped.
		[Fact]
		public void TheHeroWearsAGasterItemOverItsGaster() {
			Open("102");
			tk2dSprite gaster = Host.Find("Player/Ant/Gaster").GetComponent<tk2dSprite>();
			string bare = gaster.CurrentSprite.name;
			// The item is given to the store inventory first; EquipItem then returns true and the
			// gaster sprite becomes "empty-ig".
			Soomla.Store.StoreInventory.GiveItem("customItem.gaster.panda", 1);
			Assert.True(GLStore.MenuInstance.EquipItem("customItem.gaster.panda"));
			Assert.Equal("empty-ig", gaster.CurrentSprite.name);
			Assert.True(GLStore.MenuInstance.EquipItem("customItem.gaster.empty"));
			Assert.Equal(bare, gaster.CurrentSprite.name);
		}

		[Fact]
		public void AReloadRestoresTheStartState() {
			Open("108");
			Vector3 camera = Camera.main.transform.position;
			// After 1.2 s of play, a swipe from x -2 to 2 at y -2 digs and collects, and the
			// camera has moved.
			Run(Start, "wait 1.2", "touch down -2 -2", "touch move 2 -2", "touch up", "wait 0.3");
			GVDiggingBar bar = Host.Find(Ui + "Top/Digging bar").GetComponent<GVDiggingBar>();
			Assert.True(Dug(-1f, -2f) && Dug(0f, -1f) && bar.Level < 1f && GLScores.instance.collectedLarvas > 0);
			Assert.NotEqual(camera, Camera.main.transform.position);

			Run("tap HUD/UI Ingame/Top/Controls/Reload", "wait 1");
			Assert.Equal(LevelState.Initialized, State);
			Assert.Equal(new Vector3(0f, -0.35f, 0f), Hero.Position);
			Assert.Equal(0f, Hero.transform.eulerAngles.z);
			Assert.False(Dug(-1f, -2f) || Dug(0f, -1f));
			Assert.Equal(1f, bar.Level);
			Assert.Equal(0, GLScores.instance.collectedLarvas);
			Assert.Equal("0", Text(Ui + "Top/Controls/Score/Collected"));
			// After the reload the camera's y is back within 0.05 below where it started.
			Assert.InRange(Camera.main.transform.position.y, camera.y - 0.05f, camera.y);
			Assert.True(Visible(StartPanel));
		}
	}
}
