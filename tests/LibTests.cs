/*
 * Runs library components outside any scene: pause layers, delayed callbacks, tweens, object
 * pools, 2D terrain cells and digging, player-prefs serialization and string encryption. Each test
 * builds its components under an inactive root, and Start activates everything at once and
 * advances one host frame before the test acts. Time then moves only through Host.Wait, so every
 * timing assertion is measured in simulated seconds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lib.GameEngine.Pool;
using Lib.GameEngine.States;
using Lib.InGame.FX.Tween;
using Lib.InGame.Terrain2D;
using Lib.Utils;
using Lib.Utils.Timer;
using UnityEngine;
using Xunit;
using Zalriro.GameLogic;

namespace Zalriro.Tests {

	// The library jobs that need no scene, each on a small inactive root with the GameManager created last.
	public class LibTests : GameTest {

		/// <summary>
		/// The root starts inactive so components added beneath it do not run Awake until Start
		/// activates the root.
		/// </summary>
		static GameObject Root() {
			GameObject root = new GameObject("Scene");
			root.SetActive(false);
			return root;
		}

		/// <summary>
		/// Creates a named child object under the parent and returns the component it adds there,
		/// so a test can reach both the component and its gameObject.
		/// </summary>
		static T Child<T>(GameObject parent, string name) where T : Component {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The GameManager is added after every other child, so it is the last sibling. Activating
		/// the root wakes the whole tree together, and one host frame passes before the manager is
		/// returned.
		/// </summary>
		static GameManager Start(GameObject root) {
			GameManager manager = Child<GameManager>(root, "States");
			root.SetActive(true);
			Host.Frame();
			return manager;
		}

		[Fact]
		public void GameManagerPausesAndResumesTheBehavioursItFoundByPauseLayer() {
			GameObject root = Root();
			PausableBehaviour hero = Child<PausableBehaviour>(root, "Hero");
			Rigidbody2D body = hero.gameObject.AddComponent<Rigidbody2D>();
			ParticleSystem dust = hero.gameObject.AddComponent<ParticleSystem>();
			PausableBehaviour camera = Child<PausableBehaviour>(root, "Camera");
			camera.pauseLayer = PauseLayers.GetLayerIndex("Camera");
			GameManager manager = Start(root);
			// Created after Start and outside the root. The assertions expect the manager to leave
			// it unpaused even though its layer is paused.
			PausableBehaviour late = new GameObject("Late").AddComponent<PausableBehaviour>();
			// The velocity is set and the particles are stopped before pausing, so the resume can
			// be checked for restoring the velocity and for not restarting particles that were
			// already stopped.
			body.velocity = new Vector2(2f, 0f);
			dust.Stop();

			// The hero keeps its default pause layer, which pausing "Ingame" reaches. Its
			// Rigidbody2D turns kinematic, while the camera on its own layer is untouched.
			manager.PauseLayer(PauseLayers.GetLayerIndex("Ingame"));
			Assert.True(hero.m_paused && body.isKinematic);
			Assert.False(camera.m_paused || late.m_paused);

			// Layers are independent: "Camera" stays paused while "Ingame" resumes. The hero's
			// body regains its 2-unit x velocity, and the dust, stopped before the pause, stays
			// stopped.
			manager.PauseLayer(PauseLayers.GetLayerIndex("Camera"));
			manager.VResumeLayer(PauseLayers.GetLayerIndex("Ingame"));
			Assert.False(hero.m_paused || body.isKinematic);
			Assert.Equal(2f, body.velocity.x);
			Assert.False(dust.isPlaying);
			Assert.True(camera.m_paused);
		}

		[Fact]
		public void TimerUtilFiresADelayOnceAndNotWhilePaused() {
			GameObject root = Root();
			Child<TimerUtil>(root, "Persistent");
			GameManager manager = Start(root);
			int fired = 0;
			TimerUtil.instance.CreateDelay(0.5f, () => fired++);

			// For the 0.5 s delay, a full second spent paused counts for nothing. After resuming,
			// 0.4 s is still short and 0.6 s in total passes it. The last second shows it fires
			// only once.
			manager.PauseGame();
			Host.Wait(1f);
			Assert.Equal(0, fired);
			manager.ResumeGame();
			Host.Wait(0.4f);
			Assert.Equal(0, fired);
			Host.Wait(0.2f);
			Assert.Equal(1, fired);
			Host.Wait(1f);
			Assert.Equal(1, fired);
		}

		[Fact]
		public void TweenableBringsAValueToItsEndAndReportsCompletion() {
			GameObject root = Root();
			Tweenable tween = Child<Tweenable>(root, "Jauge");
			Start(root);
			float value = 0f;
			var completed = new List<string>();
			tween.OnTweenCompleted += completed.Add;

			// Linear tween from 0 to 10 over 1 s. Halfway, the value is near 5; the range 4..6
			// allows for frame steps. At 1.1 s it is exactly 10, the completion event has carried
			// the tween's name once, and the tween is no longer alive.
			tween.Animate("refill", v => value = v, 0f, 10f, 1f, Tweenable.Linear);
			Host.Wait(0.5f);
			Assert.InRange(value, 4f, 6f);
			Assert.Empty(completed);
			Host.Wait(0.6f);
			Assert.Equal(10f, value);
			Assert.Equal(new[] { "refill" }, completed);
			Assert.False(tween.IsTweenAlive("refill"));
		}

		[Fact]
		public void PoolManagerHandsOutAndTakesBackPooledObjects() {
			// The prefab is inactive while its pool component is set and it is registered as a
			// resource under the folder the pool loads from. typeInPool 1 is the key that
			// TakeOutFrom and GetObjects use.
			GameObject prefab = new GameObject("Steam");
			prefab.SetActive(false);
			prefab.AddComponent<PoolObjectProperties>().typeInPool = 1;
			Host.RegisterResource("Pools/Particles/Steam", prefab);
			prefab.SetActive(true);
			GameObject root = Root();
			Child<GLPool>(root, "Pool");
			Start(root);

			// Objects handed out are active and detached from the pool. One object of type 1 is
			// still listed after two take-outs. Handing one back reparents it under the pool,
			// deactivates it and brings the list to two.
			Pool pool = GLPool.instance.RegisterPool("Particles", "Pools/Particles", 2);
			Assert.True(GLPool.instance.IsPoolActive("Particles"));
			GameObject first = GLPool.instance.TakeOutFrom("Particles", 1);
			Assert.Equal("Steam#1", first.name);
			Assert.True(first.activeInHierarchy && first.transform.parent == null);
			GameObject extra = GLPool.instance.TakeOutFrom("Particles", 1);
			Assert.True(extra.activeInHierarchy && extra.transform.parent == null);
			Assert.Single(pool.GetObjects()[1]);

			GLPool.instance.AddObjectInPool("Particles", first);
			Assert.Same(pool.transform, first.transform.parent);
			Assert.False(first.activeInHierarchy);
			Assert.Equal(2, pool.GetObjects()[1].Count);
		}

		[Fact]
		public void Terrain2DBuildsCellsFromItsDataAndShipDigRemovesTerrain() {
			GameObject brick = new GameObject("Brick");
			brick.SetActive(false);
			brick.AddComponent<Border>();
			Host.RegisterResource("Terrain/Brick", brick);
			brick.SetActive(true);
			// 6 rows of 18 cells (more than the default height, 0), full (100) but for a 3x3-point hole at x 8..10, y 2..4
			// and the right edge's points x 18, y 2..4.
			var data = new StringBuilder("6;18\n");
			// 19 by 7 points (x 0..18, y 0..6) surround the 18 by 6 cells, one "x,y,value" line
			// each, after the "6;18" header.
			for (int x = 0; x <= 18; x++)
				for (int y = 0; y <= 6; y++)
					data.Append(x + "," + y + "," + ((x >= 8 && x <= 10 || x == 18) && y >= 2 && y <= 4 ? 0 : 100) + "\n");
			GameObject root = Root();
			Terrain2D terrain = Child<Terrain2D>(root, "Terrain");
			terrain.brick = brick;
			terrain.texThreshold = 6;
			terrain.terrainData = new TextAsset(data.ToString());
			Start(root);

			Transform cells = terrain.transform.Find("01 Cells Container");
			// 108 cells minus the 4 whose corner points all lie in the hole (cells x 8..9, y
			// 2..3). Edge cells touching the zero points at x 18 are still built.
			Assert.Equal(18 * 6 - 4, cells.Cast<Transform>().Count());
			// The assertions imply 0.4 units per cell: x 3.6 / 0.4 is cell 9 inside the hole, x
			// 2.8 / 0.4 is cell 7 beside it, and y 1.2 / 0.4 is row 3.
			Assert.True(terrain.IsDiggedAt(3.6f, 1.2f));
			Assert.False(terrain.IsDiggedAt(2.8f, 1.2f));

			Border border = cells.GetComponentsInChildren<Border>().First(b => b.cellX == 7 && b.cellY == 3);
			terrain.ShipDig(border.gameObject, new Vector3(2.8f, 1.2f, 0f));
			Assert.True(terrain.IsDiggedAt(2.8f, 1.2f));

			// The collider's height, 2.4, equals 6 rows of 0.4.
			Assert.Equal(2.4f, terrain.GetComponent<BoxCollider2D>().size.y, 3);
			border = cells.GetComponentsInChildren<Border>().First(b => b.cellX == 17 && b.cellY == 3);
			terrain.ShipDig(border.gameObject, new Vector3(6.8f, 1.2f, 0f));
			// Digging cell 17, at x 6.8 = 17 × 0.4, does not spread to cell 16 at x 6.4.
			Assert.False(terrain.IsDiggedAt(6.4f, 1.2f));
		}

		[Fact]
		public void PlayerPrefsSerializerAndSaveControllerRoundTripAnObject() {
			var scores = new Dictionary<string, int> { { "101", 3 }, { "102", 1 } };

			// A dictionary round-trips through a player-prefs key, and an unknown key loads as
			// null. SaveController does the same by its enum key with a typed load.
			PlayerPrefsSerializer.Save("scores", scores);
			Assert.Equal(scores, (Dictionary<string, int>)PlayerPrefsSerializer.Load("scores"));
			Assert.Null(PlayerPrefsSerializer.Load("missing"));

			SaveController.SaveAndSerialize(SaveController.PrefEnum.GAME_DATA, scores);
			Assert.Equal(scores, SaveController.LoadAndDeserialize<Dictionary<string, int>>(SaveController.PrefEnum.GAME_DATA));
		}

		[Fact]
		public void EncryptUtilsRoundTripsAString() {
			// The ciphertext must differ from the input and decrypt back to it.
			string encrypted = EncryptUtils.Encrypt("larvas=12");
			Assert.NotEqual("larvas=12", encrypted);
			Assert.Equal("larvas=12", EncryptUtils.Decrypt(encrypted));
			Assert.Equal("larvas=12", SOLLETRO.Security.Encrypter.Decrypt("AAECAwQFBgcICQoLDA0OD4rZDSGprM7+tcUxyX/eoOs=")); // an IV, then AES-256-CBC
		}
	}
}
