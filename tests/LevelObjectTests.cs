using System;
using UnityEngine;
using Xunit;
using Zalriro.GameData;
using Zalriro.GameLogic;
using Zalriro.GameView.HUD.Controls;
using Lib.InGame.FX;

namespace Zalriro.Tests {

	// The level's objects (LevelObjects' top comment gives their places and tap paths), played in a level built by LevelStart.
	public class LevelObjectTests : GameTest {

		const string Button = "tap Level/Standard Button/ClickableZone", RotatePan = "Level/Rotate Door/Pan", Launcher = "Level/Rail/Steam Launcher";
		const string Reload = "tap HUD/UI Ingame/Top/Controls/Reload", Rotor = "Level/Steam Rotor", SteamButton = "tap Level/Steam Button/ClickableZone";

		static GameObject Find(string path) { return Host.Find(path); }
		/// <summary>
		/// Throws if the sprite id is outside its collection, since CurrentSprite is then null.
		/// </summary>
		static string Sprite(string path) { return Find(path).GetComponent<tk2dSprite>().CurrentSprite.name; }
		static bool Active(string path) { return Find(path).activeInHierarchy; }
		static float Angle(string path) { return Find(path).transform.localEulerAngles.z; }
		static Vector3 At(string path) { return Find(path).transform.position; }
		static Animator Anim(string path) { return Find(path).GetComponent<Animator>(); }

		// Started; from 106 the motor holds the hero still, so that the objects run without the level ending.
		static void Play(string level) {
			Host.LoadScene(level);
			Run("wait 0.5", "tap Panels/Start/Panel/Start Game");
			if (level == "106") Run("tap HUD/UI Ingame/Bottom/Motor");
		}

		static bool Until(Func<bool> done, float seconds) {
			// Polls every 0.05 s and checks once more at the end, so a condition met on the last
			// frame still counts; 2 s is about 40 frames.
			for (float t = 0f; t < seconds && !done(); t += 0.05f) Run("wait 0.05");
			return done();
		}

		static void Drag(float fromY, float toY) {
			// x 4.8 is the launcher's x (see the Reload test); the move is split in two with a
			// frame between so the drag is followed step by step.
			Run($"touch down 4.8 {fromY}", $"touch move 4.8 {(fromY + toY) / 2f}", "wait 0.05", $"touch move 4.8 {toY}", "wait 0.05", "touch up", "wait 0.05");
		}

		// Another standard button opens the old slide door, closed at start.
		[Fact]
		public void TheStandardButtonTogglesTheRotateDoorAndItsLinkerFollows() {
			Play("106");
			Assert.Equal("standard-button-off", Sprite("Level/Standard Button/Sprite"));
			Run(Button, "wait 0.3");
			Assert.Equal("standard-button-on", Sprite("Level/Standard Button/Sprite"));
			Assert.Equal("door-rotate-small-pan-on", Sprite(RotatePan));
			Assert.True(Active("Level/Standard Button/Linker/ToggleAnimations") && Active("Level/Rotate Door/Linker/ToggleAnimations"));
			// 0.3 s into the turn the pan is on its way from 0 down to 270, so it reads between
			// 300 and 350.
			Assert.InRange(Angle(RotatePan), 300f, 350f);
			Assert.NotEqual(0f, Angle("Level/Standard Button/Linker/Icon"));
			Run("wait 1");
			// A precision of 1 rounds both sides to one decimal: 269.96 passes, 269.9 fails.
			Assert.Equal(270f, Angle(RotatePan), 1);
			Assert.Equal(0f, Angle("Level/Standard Button/Linker/Icon"), 1);
			Assert.False(Active("Level/Standard Button/Linker/ToggleAnimations"));

			Run(Button, "wait 1.2");
			Assert.Equal("standard-button-off", Sprite("Level/Standard Button/Sprite"));
			Assert.Equal("door-rotate-small-pan-off", Sprite(RotatePan));
			Assert.Equal(0f, Angle(RotatePan), 1);

			// The old slide door's pan starts at x 8.5 and slides to 7.3 when opened.
			Assert.Equal(8.5f, At("Level/Old Slide Door/ParentPan/Pan").x, 1);
			Run("tap Level/Old Door Button/ClickableZone", "wait 1.2");
			Assert.Equal(7.3f, At("Level/Old Slide Door/ParentPan/Pan").x, 1);
		}

		// Triggered while moving, a door turns back; an automatic door cycles alone; Reload closes them all.
		[Fact]
		public void DoorsRewindWhenTriggeredMovingCycleWhenAutomaticAndReloadClosed() {
			Play("106");
			// The second tap comes 0.5 s into the opening, while the door is still moving.
			Run(Button, "wait 0.5", Button, "wait 0.1");
			float back = Angle(RotatePan);
			Assert.InRange(back, 300f, 350f);
			Assert.Equal("standard-button-off", Sprite("Level/Standard Button/Sprite"));
			Assert.Equal("door-rotate-small-pan-off", Sprite(RotatePan));
			Run("wait 0.1");
			// A growing angle means the pan is turning back up toward 360, that is closed.
			Assert.True(Angle(RotatePan) > back);
			Run("wait 0.6");
			Assert.Equal(0f, Angle(RotatePan), 1);

			// The automatic door opens and closes alone, with no tap.
			Assert.True(Until(() => Sprite("Level/Automatic Door/Pan") == "door-rotate-large-pan-on", 2f));
			Assert.True(Until(() => Sprite("Level/Automatic Door/Pan") == "door-rotate-large-pan-off", 4f));
			Run(Button, "wait 1.2");
			Assert.Equal(270f, Angle(RotatePan), 1);
			// Reload must close both the opened rotate door and the cycling automatic door.
			Run(Reload, "wait 0.5");
			Assert.Equal(LevelState.Initialized, GLLevelStates.instance.CurrentState);
			Assert.Equal(0f, Angle(RotatePan), 1);
			Assert.Equal(0f, Angle("Level/Automatic Door/Pan"), 1);
			Assert.Equal("standard-button-off", Sprite("Level/Standard Button/Sprite"));
		}

		// The laser holds the teleporter on while the hero is in it; the teleported hero lands on the press button, which opens
		// the slide door a second later.
		[Fact]
		public void TheHeroHoldsTheLaserTeleportsAndLandsOnThePressButton() {
			Play("102");
			Assert.True(Until(() => Sprite("Level/Laser Button") == "laser-button-base-on", 2f));
			Assert.True(Anim("Level/Teleporter").GetBool("Running"));
			Assert.Equal("teleporter-on", Sprite("Level/Teleporter/Base"));
			Assert.True(Until(() => GLHero.instance.Teleporting, 1f));
			// While teleporting the hero is parked at (500, 500), away from the level.
			Assert.Equal(new Vector3(500f, 500f, 0f), GLHero.instance.Position);
			Run("wait 0.2");
			Assert.Equal("laser-button-base-off", Sprite("Level/Laser Button"));
			Assert.Equal("teleporter-off", Sprite("Level/Teleporter/Target"));
			Assert.Equal(new Vector3(500f, 500f, 0f), GLHero.instance.Position);

			Assert.True(Until(() => !GLHero.instance.Teleporting, 1f));
			// Landed from the teleporter's target at x 1, a little above y -2, on the press
			// button.
			Assert.Equal(1f, GLHero.instance.Position.x, 2);
			Assert.InRange(GLHero.instance.Position.y, -2f, -1.8f);
			Assert.True(Until(() => Anim("Level/Press Button").GetBool("Pressed"), 0.5f));
			Assert.Equal("door-slide-small-pan-off", Sprite("Level/Slide Door/Pan"));
			Run("wait 1.1");
			Assert.Equal("press-button-base-on", Sprite("Level/Press Button"));
			Assert.Equal("door-slide-small-pan-on", Sprite("Level/Slide Door/Pan"));
			Assert.True(At("Level/Slide Door/Pan").x < 6.2f);

			// Back above it, the sensor (a child of the hero) alone in the teleporter: it goes again.
			GLHero.instance.transform.position = new Vector3(0f, -1.6f, 0f);
			Run("wait 0.05");
			Assert.True(GLHero.instance.Teleporting);
		}

		// The rail's launcher blows pooled steam that pushes the stone; dragged up, its steam turns the rotor, which opens the
		// rotate door, and closes it when the steam no longer reaches it; the stone, pushed off the ledge, rests on the ground.
		[Fact]
		public void SteamFromTheRailLauncherPushesTheStoneAndTurnsTheRotor() {
			Play("106");
			Run("wait 1");
			Particle2D[] steam = UnityEngine.Object.FindObjectsOfType<Particle2D>();
			Assert.NotEmpty(steam);
			Assert.All(steam, p => Assert.StartsWith("Steam#", p.name));
			// Each of the 30 particles is either live steam or in the pool list checked here.
			Assert.Equal(30, GLPool.instance.GetPool("Particles").GetObjects()[1].Count + steam.Length);
			Assert.Equal("steam-launcher-drag-on", Sprite(Launcher));
			Assert.True(At("Level/Stone").x > 6.3f);
			Assert.Equal("steam-captor-off", Sprite(Rotor));

			Drag(-4.5f, -3.5f);
			// The launcher follows the drag up to y -3.5.
			Assert.Equal(-3.5f, At(Launcher).y, 2);
			// Only the raised launcher's steam reaches the rotor.
			Assert.True(Until(() => Sprite(Rotor) == "steam-captor-on", 1.5f));
			Assert.Equal("door-rotate-small-pan-on", Sprite(RotatePan));
			Drag(-3.5f, -4.5f);
			Assert.True(Until(() => Sprite(Rotor) == "steam-captor-off", 1.5f));
			Assert.Equal("door-rotate-small-pan-off", Sprite(RotatePan));
			Run("wait 3");
			// The stone ends on the ground at y -5.3.
			Assert.Equal(-5.3f, At("Level/Stone").y, 1);
		}

		// A standard button turns the launcher below the terrain on and off; its steam blows the hero, falling from the
		// teleporter's target (x 1), off the end zone to its death.
		[Fact]
		public void TheSteamButtonTurnsTheLauncherAndItsSteamPushesTheFallingHero() {
			Play("102");
			Run(SteamButton, "wait 0.1");
			Assert.Equal("standard-button-on", Sprite("Level/Steam Button/Sprite"));
			Assert.Equal("steam-launcher-on", Sprite("Level/Steam Launcher"));
			Assert.Equal("bellow-on", Sprite("Level/Steam Launcher/Bellow"));
			// Starting from x 1, only the steam can carry the falling hero past x 1.25.
			Assert.True(Until(() => GLHero.instance.Position.x is > 1.25f and < 5f, 4f));
			Assert.Equal(HeroState.FALLING, GLHero.instance.State);
			Run(SteamButton, "wait 0.1");
			Assert.Equal("standard-button-off", Sprite("Level/Steam Button/Sprite"));
			Assert.Equal("steam-launcher-off", Sprite("Level/Steam Launcher"));
			// Even with the steam off, the pushed hero still falls to its death.
			Assert.True(Until(() => GLLevelStates.instance.CurrentState == LevelState.Lost, 4f));
		}

		[Fact]
		public void ActivatorPropellerStoneAndRailRunAndReloadPutsThemBack() {
			Play("102");
			Assert.False(Active("Level/Warning"));
			// The collider deactivator starts with its collider off.
			Assert.False(Find("Level/Collider Deactivator").GetComponent<Collider2D>().enabled);
			Vector3 stone = At("Level/Stone");
			// A half-unit drag up is enough to start the activator, propeller, stone and rail.
			Drag(-4.5f, -4f);
			Run("wait 1");
			Assert.True(Active("Level/Warning"));
			Assert.True(Find("Level/Warning/Warning Cloud").GetComponent<tk2dSpriteAnimator>().Playing);
			Assert.NotEqual(0f, Angle("Level/Propeller"));
			Assert.NotEqual(stone, At("Level/Stone"));
			Assert.False(Active("Level/Larva"));

			Run(Reload, "wait 0.5");
			Assert.False(Active("Level/Warning"));
			// Reload puts the stone back within 0.01 of where it started.
			Assert.True((At("Level/Stone") - stone).magnitude < 0.01f);
			// and the launcher back at its start, (4.8, -4.5).
			Assert.Equal(new Vector2(4.8f, -4.5f), (Vector2)At(Launcher));
			Assert.True(Active("Level/Larva") && Active("Level/Help Box") && Active("Level/Powerup Box"));
			Assert.False(Anim("Level/Teleporter").GetBool("Running"));
		}

		// A layer-15 body falling on the object deactivator is hidden.
		[Fact]
		public void TheObjectDeactivatorHidesTheHeroLandingOnIt() {
			Play("106");
			// Just above the object deactivator, so the hero falls onto it.
			GLHero.instance.transform.position = new Vector3(-8.5f, -3.9f, 0f);
			Assert.True(Until(() => !GLHero.instance.gameObject.activeSelf, 1f));
		}

		// The 3 larvae (as config/worlds says) count once (HUD, score, save); the help box shows the motor (hidden before 106);
		// the powerup box refills the bar.
		[Fact]
		public void CollectablesAreCollectedAndCounted() {
			Play("102");
			// The total shown comes from the level's 3 larvae.
			Assert.Equal("3", Find("HUD/UI Ingame/Top/Controls/Score/Total").GetComponent<tk2dTextMesh>().text);
			Assert.False(Anim("HUD/UI Ingame/Bottom/Motor").GetBool("Visible"));
			Assert.True(Until(() => !Active("Level/Help Box"), 2f));
			Assert.False(Active("Level/Larva"));
			// Two larvae are collected by the time the help box is gone; the third follows before
			// the win.
			Assert.Equal(2, GLScores.instance.collectedLarvas);
			Assert.Equal("2", Find("HUD/UI Ingame/Top/Controls/Score/Collected").GetComponent<tk2dTextMesh>().text);
			Assert.True(Anim("HUD/UI Ingame/Bottom/Motor").GetBool("Visible"));
			Assert.True(Until(() => GLLevelStates.instance.CurrentState == LevelState.Won, 6f));
			// The saved larva highscore is 3, the count at the win.
			Assert.Equal(3, GDDataManager.ModelGame.currentLevelData.highscoreLarvasCollected);

			Play("108");
			GVDiggingBar bar = Find("HUD/UI Ingame/Top/Digging bar").GetComponent<GVDiggingBar>();
			// A swipe across the terrain at y -2 costs the bar more than a tenth.
			Run("touch down -3.19 -2.0", "touch move 3.19 -2.0", "touch up", "wait 0.1");
			Assert.True(bar.Level < 0.9f);
			Assert.True(Until(() => !Active("Level/Powerup Box"), 2f));
			Run("wait 0.3");
			// The powerup refills the bar exactly to 1, not by a fixed amount.
			Assert.Equal(1f, bar.Level);
		}
	}
}
