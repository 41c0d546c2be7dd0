/*
 * Plays the main menu through taps, the Escape key and timed waits, then checks the loaded game
 * model, localization, settings and their prefs, level selection, the return from a level, and how
 * a save file merges with the world definitions. Tests that need progress call SaveWith101Won
 * before StartMenu, so the encrypted save is already in the data folder when the menu loads it.
 * Host.Reset followed by StartMenu shows what a fresh start keeps.
 */
using System.IO;
using System.Linq;
using Lib.GameEngine.States;
using Lib.Localization;
using SOLLETRO.Data;
using UnityEngine;
using Xunit;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Zalriro.GameView.Menu;

namespace Zalriro.Tests {

	// The "Main Menu" scene through MenuStart, played with taps, keys and frames.
	public class MenuTests : GameTest {

		/// <summary>
		/// File name of the save in the data folder. It is used both to write the save and to check
		/// that Reset deletes it.
		/// </summary>
		const string SAVE = "d27ae88cddc45a5071f2a7670dcb59f6";
		const string L101 = "Menu/Views/LevelSelection/Scroll/World 1/Level 101";

		static GameObject At(string path) { return Host.Find(path); }
		static string TextAt(string path) { return At(path).GetComponent<tk2dTextMesh>().text; }
		static Animator AnimatorAt(string path) { return At(path).GetComponent<Animator>(); }
		static bool Visible(string popup) { return AnimatorAt("Menu/Popups/" + popup).GetBool("Visible"); }
		/// <summary>
		/// Checks the current state on layer 0 of the root Menu animator, which the navigation
		/// drives.
		/// </summary>
		static bool NavIn(string state) { return AnimatorAt("Menu").GetCurrentAnimatorStateInfo(0).IsName(state); }
		static ModelGame Game { get { return GDDataManager.ModelGame; } }

		static void StartMenu() {
			Host.LoadScene("Main Menu");
			Run("wait 1");
		}

		// A save file as the game writes it (encrypted JSON), with level 101 won and its larvae.
		void SaveWith101Won(int totalLarvas = 3) {
			// Level "199" is included so the merge test can show an id unknown to the world
			// definition being dropped. totalLarvas lets it show the definition's count replacing
			// a saved one.
			Level won = new Level("101") { succeed = true, freshUnlocked = false, larvasCollected = 3, highscoreLarvasCollected = 3, totalLarvas = totalLarvas };
			ModelGame game = new ModelGame { worlds = new[] { new World(1) { levels = new[] { new Level("199"), won } } } };
			new SaveJob { ObjectToSave = game, Path = Path.Combine(dataPath, SAVE) }.Start();
		}

		[Fact]
		public void StartLoadsANewGameAndTheStorePlaysMusicAndShowsMain() {
			StartMenu();
			// A new game has 63 levels in world 1 and 40 in world 2, plus 23 custom items.
			Assert.Equal(new[] { 63, 40 }, Game.worlds.Select(w => w.levels.Length));
			Assert.Equal(23, Game.customItems.Count);
			Assert.Equal("1.00", TextAt("Menu/Views/Shop/Paid/Crystals pack 1/Texts/Price"));
			Assert.True(At("Menu/Audio/Musics").GetComponent<AudioSource>().isPlaying);
			Assert.True(NavIn("Main idle pose"));
			Assert.Equal("Play", TextAt("Menu/Views/Main/Play/Label"));
		}

		[Fact]
		public void AFlagChangesTheLanguageNowAndAtTheNextStart() {
			StartMenu();
			Run("tap Menu/Views/Main/Top Panel/Settings/Button", "tap Menu/Views/Main/Top Panel/Settings/Language/Button", "wait 1");
			Assert.True(Visible("Languages"));
			// Captured before any language change, so the object kept is the one German's slider
			// rebuild leaves behind.
			tk2dTextMesh wig = At("Menu/Views/Inventory/Slider/Head items/Wig/Label").GetComponent<tk2dTextMesh>();
			Run("tap Menu/Popups/Languages/Flags/German", "wait 1");
			Run("tap Menu/Popups/Languages/Flags/French", "wait 1");
			Assert.Equal("Jouer", TextAt("Menu/Views/Main/Play/Label"));
			Assert.Equal("Son activé", TextAt("Menu/Popups/Settings/Sound/Label"));
			Assert.Equal("flag-french", At("Menu/Views/Main/Top Panel/Settings/Language/Button/Flag/Selected flag").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("flag-white-outline", At("Menu/Popups/Languages/Flags/French/Flag bg").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("Perücke", wig.text); // its item went when German rebuilt the slider: French leaves it alone
			// After a reset and a new start, French is still the current language, so the choice
			// is stored, not only applied.
			Host.Reset(dataPath);
			StartMenu();
			Assert.Equal("french", Localize.instance.CurrentLanguage);
			Assert.Equal("Boutique", TextAt("Menu/Views/Main/Shop/Label"));
		}

		[Fact]
		public void SettingsToggleSoundMusicAndControlsAndResetOnlyOnConfirm() {
			SaveWith101Won();
			StartMenu();
			Run("tap Menu/Views/Main/Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Sound", "tap Menu/Popups/Settings/Music",
				"tap Menu/Popups/Settings/Accelero", "wait 1");
			Assert.Equal("Sound off", TextAt("Menu/Popups/Settings/Sound/Label"));
			Assert.Equal("Music off", TextAt("Menu/Popups/Settings/Music/Label"));
			Assert.Equal("Tilt control", TextAt("Menu/Popups/Settings/Accelero/Label"));
			// Music off sets the music source's volume to 0 rather than stopping it.
			Assert.Equal(0f, At("Menu/Audio/Musics").GetComponent<AudioSource>().volume);
			Assert.Equal(1, PlayerPrefs.GetInt("c680737ea68271e63d7f9b8f08dfb4bb"));
			Run("tap Menu/Popups/Settings/Credits", "wait 1");
			Assert.True(Visible("Credits"));
			Assert.False(Visible("Settings"));
			Run("tap Menu/Popups/Credits/Close", "tap Menu/Views/Main/Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Reset", "wait 1");
			Assert.Equal("Reset the game?", TextAt("Menu/Popups/Confirm/Text"));
			Run("tap Menu/Popups/Confirm/Close", "wait 1");
			Assert.False(Visible("Confirm"));
			Assert.True(File.Exists(Path.Combine(dataPath, SAVE)));
			// Only Confirm deletes the save file and this pref. Closing the Confirm popup leaves
			// the file in place.
			Run("tap Menu/Views/Main/Top Panel/Settings/Settings", "tap Menu/Popups/Settings/Reset", "tap Menu/Popups/Confirm/Confirm", "wait 1");
			Assert.False(File.Exists(Path.Combine(dataPath, SAVE)));
			Assert.False(PlayerPrefs.HasKey("c680737ea68271e63d7f9b8f08dfb4bb"));
		}

		[Fact]
		public void LevelSelectionShowsTheSavedLevelsAndLaunchesOne() {
			SaveWith101Won();
			StartMenu();
			Run("tap Menu/Views/Main/Play", "wait 2");
			Assert.True(NavIn("Play"));
			// Level 101 holds 3 of 3 larvae, so its third larva sprite is complete. Winning 101
			// sets "Unlock" on 102 only, not on 103.
			Assert.Equal("larva-complete", At(L101 + "/Level button/Button bg/Score/Larvas/03 larva").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.True(AnimatorAt(L101).GetBool("Unlocked"));
			Assert.True(AnimatorAt("Menu/Views/LevelSelection/Scroll/World 1/Level 102").GetBool("Unlock"));
			Assert.False(AnimatorAt("Menu/Views/LevelSelection/Scroll/World 1/Level 103").GetBool("Unlock"));
			Assert.Equal("3", TextAt("Menu/Views/LevelSelection/Larva counter/Collected"));
			Run("tap " + L101 + "/Level button", "wait 1");
			Assert.True(Visible("LaunchLevel"));
			Assert.Equal("Level 1", TextAt("Menu/Popups/LaunchLevel/Title"));
			Assert.Equal("3/3", TextAt("Menu/Popups/LaunchLevel/Saved"));
			Run("tap Menu/Popups/LaunchLevel/Close", "tap Menu/Views/LevelSelection/Back", "wait 1");
			Assert.Equal(View.Main, GVNavigationManager.Instance.CurrentView);
			Assert.True(NavIn("Main idle pose"));
			Run("tap Menu/Views/Main/Play", "tap " + L101 + "/Level button", "tap Menu/Popups/LaunchLevel/Launch");
			Assert.True(AnimatorAt("Menu/Transition").GetBool("Level launched"));
			Run("wait 1");
			// Either the level scene "101" loaded, or the host logged that it could not be loaded.
			Assert.True(Application.loadedLevelName == "101" || Logged("Scene '101' couldn't be loaded"));
		}

		[Fact]
		public void EscapeClosesThePopupThenGoesToMainThenAsksToQuit() {
			StartMenu();
			// Escape first closes the open popup, then leaves Play for Main, then asks to quit.
			// Closing the quit popup does not quit; confirming it does.
			Run("tap Menu/Views/Main/Top Panel/Settings/Settings", "wait 1", "key Escape", "wait 1");
			Assert.False(Visible("Settings"));
			Run("tap Menu/Views/Main/Play", "key Escape", "wait 1");
			Assert.Equal(View.Main, GVNavigationManager.Instance.CurrentView);
			Run("key Escape", "wait 1");
			Assert.Equal("Quit the game?", TextAt("Menu/Popups/Confirm/Text"));
			Run("tap Menu/Popups/Confirm/Close", "wait 1");
			Assert.False(Visible("Confirm"));
			Assert.False(Logged("Quit"));
			Run("key Escape", "wait 1", "tap Menu/Popups/Confirm/Confirm");
			Assert.True(Logged("Quit"));
		}

		[Fact]
		public void BackFromALevelTheMenuOpensOnTheLevelSelection() {
			SaveWith101Won();
			StartMenu();
			GameObject kept = Object.FindObjectOfType<PersistentObject>().gameObject;
			// With this flag set, reloading the menu scene opens on the level selection, and the
			// persistent object and its single Localize carry over unchanged.
			GLGlobalStates.instance.BackFromLevel = true; // as a level scene's GLGlobalStates sets it
			Application.LoadLevel("Main Menu");
			Run("wait 2");
			Assert.Equal(View.Inventory, GVNavigationManager.Instance.CurrentView);
			Assert.True(NavIn("Play"));
			Assert.True(AnimatorAt("Menu/Views/LevelSelection/Scroll/World 1/Level 102").GetBool("Unlock"));
			Run("key Escape", "wait 1", "tap Menu/Views/Main/Inventory", "wait 1");
			Assert.True(NavIn("Inventory"));
			Assert.True(AnimatorAt("Menu/Transition").GetBool("Fade out"));
			Assert.Same(kept, Object.FindObjectOfType<PersistentObject>().gameObject);
			Assert.Single(Object.FindObjectsOfType<Localize>());
			Assert.Equal("Play", TextAt("Menu/Views/Main/Play/Label"));
		}

		[Fact]
		public void TheSaveFileIsMergedWithTheWorldsDefinition() {
			// The saved totalLarvas of 99 gives way to the definition's 3, and the saved-only
			// level "199" disappears. Bonus levels are numbered 1 to 3, and level 160 is number
			// 60.
			SaveWith101Won(99);
			StartMenu();
			Level[] levels = Game.worlds[0].levels;
			Assert.Equal("101", levels[0].levelId);
			Assert.True(levels[0].succeed);
			Assert.Equal(3, levels[0].totalLarvas);
			Assert.DoesNotContain(levels, l => l.levelId == "199");
			Assert.Equal(1, levels.Single(l => l.levelId == "103").bonusTrigger);
			Assert.Equal(new[] { 1, 2, 3 }, levels.Where(l => l.IsBonus).Select(l => l.number));
			Assert.Equal(60, levels.Single(l => l.levelId == "160").number);
			Assert.Equal(2, Game.worlds[1].number);
		}

		// A level scene stands in here by its name only: its GameManager's Awake runs the data layer's VAwake.
		[Theory]
		[InlineData("201", "202")]
		[InlineData("160", null)]
		[InlineData("106X", null)]
		public void TheNextLevelFollowsInItsWorldAndListUntilTheLastOne(string level, string next) {
			// World 1 has 63 levels, 3 of them bonus, so 160 (number 60) is its last regular level
			// and has no next one. Bonus level 106X has no next level either, while 201 leads to
			// 202.
			StartMenu();
			// The registered scene only adds a disabled GameManager under the loaded level's name,
			// enough for currentLevelData and nextLevelData to be set.
			Host.RegisterScene(level, () => new GameObject("Game manager").AddComponent<GameManager>().enabled = false);
			Application.LoadLevel(level);
			Run("wait 0.1");
			Assert.Equal(level, Game.currentLevelData.levelId);
			Assert.Equal(next, Game.nextLevelData?.levelId);
		}
	}
}
