using Lib.GameEngine.Inputs.Interactions;
using Lib.InGame.FX;
using UnityEngine;
using Zalriro.GameLogic;
using Zalriro.GameLogic.Interactive;
using Zalriro.GameLogic.Interactive.Button;
using Zalriro.GameLogic.Interactive.Doors;
using Zalriro.GameLogic.Interactive.Steam;
using Zalriro.GameView.Interactive.Doors;
using Zalriro.InteractiveObject;

using static Zalriro.Start.SceneParts;

namespace Zalriro.Start {

	// The level's interactive objects, under "Level" (world units; LevelStart's terrain spans x -3.6..3.6, y -2.8..0).
	// On the hero's way down (x 0, from y -0.35 at 0.8/s), each met as it passes:
	//   Larva (0, -1); Activator (0, -1.1) shows Warning (1.8, -0.3) and plays its "Warning Cloud"; Help Box (0, -1.25, shows
	//   the motor); Powerup Box (0, -1.5, refills the digging bar); Laser Button (0, -1.85) holds Teleporter on while the hero
	//   is in it; Teleporter/Base/Collider (0, -2.05) sends the hero away and, 1 s later, to Teleporter/Target (1, -1.9), from
	//   where it falls on Press Button/Plateform (1, -2.2): 1 s later Slide Door (6.3, -2.3) opens; the hero digs on down to the end.
	//   Larva 2 (0, -0.75) and Larva 3 (0, -1.7) are met on the way too: 3 larvae a level, as config/worlds says.
	// Beside the terrain (a touch there reaches them; `tap PATH` touches an object's place):
	//   `tap Level/Standard Button/ClickableZone` (4.8, -0.8) opens or closes Rotate Door (6.3, -0.8).
	//   Level/Rail (x 4.8, y -5..-3): its handle, Level/Rail/Steam Launcher (4.8, -4.5), slides between y -4.5 and -3.5
	//     (`touch down 4.8 -4.5`, `touch move 4.8 -3.5`, `touch up`). It blows pooled steam to the right: at y -4.5 the steam
	//     pushes Stone (6, -4.45, on Ledge); at y -3.5 it reaches Steam Rotor/Contact Zone (7.5, -3.5): the rotor opens Rotate
	//     Door, and closes it half a second after the steam stops reaching it. Stone, pushed off Ledge against Automatic Door,
	//     falls on Level/Ground; pushed on, it stops at Level/Wall.
	//   `tap Level/Steam Button/ClickableZone` (-7, -3.3) turns Steam Launcher (-1.2, -3.8, off at start) on or off: its steam
	//     blows right below the terrain (below the hero's sensor until it falls) and carries the hero, falling from x 1, off
	//     the end zone: it dies on Ledge (a GLObstacle, also when it runs down into it) or in a hard fall (Lose).
	//   Automatic Door (8.5, -4) opens and closes by itself; Propeller (8.5, -0.8) turns; Collider Deactivator (8.5, -1.8)
	//   drops its collider; Object Deactivator (-8.5, -4.3) hides a layer-15 body that falls on it. It is over the far left of
	//   Level/Ground, above the way of the hero that steers left and, dead after its fall, slides along the Ground (the
	//   stand-in physics has no friction); no way of the hero reaches it.
	//   The older doors: Old Rotate Door (4.8, -2.3) cycles by itself; `tap Level/Old Door Button/ClickableZone` (-7, -2.3) opens
	//   or closes Old Slide Door (8.5, -2.8, closed at start).
	// The steam particle prefab is the resource "Pools/Particles/Steam" (ParticleEmitter2D's pool "Particles").
	internal static class LevelObjects {

		internal static void Create(GameObject level) {
			// Registered first, ahead of the launchers whose emitters draw this resource from the
			// pool.
			RegisterSteamParticle();

			// Both doors are built before the buttons and the rotor, which read linked.transform
			// and would throw on a missing object.
			GameObject rotateDoor = Door<GLRotateDoorNew, GVRotateDoor>(level, "Rotate Door", 6.3f, -0.8f, GLDoor.doorTypeEnum.LINKED).gameObject;
			GameObject slideDoor = Door<GLSlideDoorNew, GVSlideDoor>(level, "Slide Door", 6.3f, -2.3f, GLDoor.doorTypeEnum.LINKED).gameObject;
			Door<GLRotateDoorNew, GVRotateDoor>(level, "Automatic Door", 8.5f, -4f, GLDoor.doorTypeEnum.AUTOMATIC).GetComponent<GVRotateDoor>().isBigDoor = true;

			GameObject teleporter = Place(level, "Teleporter", 0f, -2.05f);
			Linker(teleporter);
			Box(Place(Place(teleporter, "Base", 0f, 0f, ""), "Collider", 0f, 0f), 0.4f, 0.2f, true).gameObject.AddComponent<CollisionTransmitter>();
			// The local (1, 0.15) under the teleporter at (0, -2.05) puts the target at world (1,
			// -1.9).
			GameObject target = Place(teleporter, "Target", 1f, 0.15f, "");
			teleporter.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
				.AddState("Idle").AddState("Tp-action", a => a.GetBool("Action"), 0.5f, "Idle");
			Teleporter tp = teleporter.AddComponent<Teleporter>();
			// Both fields point at the same Target object.
			tp.target = tp.targetComponent = target;
			tp.teleportationDelay = 1f;

			Button<StandardButton>(level, "Standard Button", 4.8f, -0.8f, rotateDoor, null);
			Place(level, "Standard Button/Sprite", 0f, 0f, "");
			Box(Place(level, "Standard Button/ClickableZone", 0f, 0f), 0.8f, 0.8f, true).gameObject.AddComponent<Clickable>();

			GameObject press = Button<PressButton>(level, "Press Button", 1f, -2.3f, slideDoor, "");
			press.AddComponent<Animator>();
			// The local y 0.05 under the button's y -2.3 gives -2.25, so the top of the 0.1-high
			// box is at -2.2, under the target's x 1.
			GameObject plateform = Place(press, "Plateform", 0f, 0.05f, "");
			Box(plateform, 0.6f, 0.1f, false);
			plateform.AddComponent<CollisionTransmitter>();

			// A 0.4-high trigger centred at -1.85 spans y -2.05..-1.65 and reaches down to the
			// teleporter.
			Box(Button<LaserButton>(level, "Laser Button", 0f, -1.85f, teleporter, ""), 0.6f, 0.4f, true);

			GameObject rail = Place(level, "Rail", 4.8f, -4f);
			GLRail glRail = rail.AddComponent<GLRail>();
			// The rail sits at y -4, so A is at -5 and B at -3; the handle starts at -4.5.
			glRail._a = Place(rail, "A", 0f, -1f).transform;
			glRail._b = Place(rail, "B", 0f, 1f).transform;
			glRail._rail = Place(rail, "Rail", 0f, 0f).transform;
			glRail._rail.gameObject.AddComponent<tk2dTiledSprite>();
			GVSteamLauncher launcher = Launcher(rail, "Steam Launcher", 0f, -0.5f, true);
			launcher._draggable = true;
			glRail._draggable = launcher.transform;
			Box(launcher.gameObject, 0.6f, 0.6f, true);
			launcher.gameObject.AddComponent<Clickable>();

			// It has the same name as the rail's launcher but hangs under Level, so its path stays
			// Level/Steam Launcher.
			GVSteamLauncher fallSteam = Launcher(level, "Steam Launcher", -1.2f, -3.8f, false);
			// A non-null sprite argument makes Place add the tk2dSprite that GetComponent fetches
			// here; with null it would return null.
			fallSteam._bellow = Place(fallSteam.gameObject, "Bellow", 0f, -0.3f, "").GetComponent<tk2dSprite>();
			Button<StandardButton>(level, "Steam Button", -7f, -3.3f, fallSteam.gameObject, null);
			Place(level, "Steam Button/Sprite", 0f, 0f, "");
			Box(Place(level, "Steam Button/ClickableZone", 0f, 0f), 0.8f, 0.8f, true).gameObject.AddComponent<Clickable>();

			// Linked to the same door as Standard Button, so either one can move Rotate Door.
			GameObject rotor = Button<SteamRotor>(level, "Steam Rotor", 7.5f, -3.5f, rotateDoor, "");
			Box(Place(rotor, "Contact Zone", 0f, 0f), 0.4f, 0.8f, false).gameObject.AddComponent<SteamRotorContact>();

			GameObject stone = Place(level, "Stone", 6f, -4.45f);
			// The 0.4 box centred at -4.45 has its bottom at -4.65, the top of Ledge (-4.75 +
			// 0.1), so Stone starts resting on it.
			Box(stone, 0.4f, 0.4f, false);
			stone.AddComponent<Rigidbody2D>();
			stone.AddComponent<GLStone>();
			// The 2-wide Ledge spans x 5.5..7.5.
			Box(Place(level, "Ledge", 6.5f, -4.75f), 2f, 0.2f, false).gameObject.AddComponent<GLObstacle>();

			GameObject warning = Place(level, "Warning", 1.8f, -0.3f);
			Place(warning, "Warning Cloud", 0f, 0f).AddComponent<tk2dSpriteAnimator>();
			// Warning must exist before this line, since the activator keeps a reference to it.
			Box(Place(level, "Activator", 0f, -1.1f), 0.6f, 0.1f, true).gameObject.AddComponent<ObjectActivator>().objectToActivate = warning;
			Box(Place(level, "Object Deactivator", -8.5f, -4.3f), 1.4f, 0.2f, false).gameObject.AddComponent<ObjectDeactivator>();
			Box(Place(level, "Collider Deactivator", 8.5f, -1.8f), 0.5f, 0.5f, false).gameObject.AddComponent<ColliderDeactivator>();
			Place(level, "Propeller", 8.5f, -0.8f).AddComponent<Propeller>().rotationSpeed = 90f;

			RotateDoor oldRotate = OldDoor<RotateDoor>(level, "Old Rotate Door", 4.8f, -2.3f, "Pan", GeneralDoor.initStateEnum.AUTOMATIC);
			// Opens the other way from the newer rotate doors, which use 90.
			oldRotate.openAngle = -90f;
			// The nested pan path makes ParentPan at the door's place, and the collider goes on
			// Pan.
			SlideDoor oldSlide = OldDoor<SlideDoor>(level, "Old Slide Door", 8.5f, -2.8f, "ParentPan/Pan", GeneralDoor.initStateEnum.CLOSE);
			oldSlide.panOffset = -1.2f;
			Button<StandardButton>(level, "Old Door Button", -7f, -2.3f, oldSlide.gameObject, null);
			Place(level, "Old Door Button/Sprite", 0f, 0f, "");
			Box(Place(level, "Old Door Button/ClickableZone", 0f, 0f), 0.8f, 0.8f, true).gameObject.AddComponent<Clickable>();

			Collectable<GLLarva>(level, "Larva", -1f);
			Collectable<GLLarva>(level, "Larva 2", -0.75f);
			Collectable<GLLarva>(level, "Larva 3", -1.7f);
			Collectable<GLHelpBox>(level, "Help Box", -1.25f).message = GLConstants.HELP_MOTOR;
			Collectable<GLPowerupBox>(level, "Powerup Box", -1.5f).bonusToConsume = GLConstants.BONUS_REFILLBAR;
		}

		// Steam: a dynamic body on layer 27 (what SteamRotorContact counts) that pushes what its trigger touches.
		static void RegisterSteamParticle() {
			GameObject go = new GameObject("Steam") { layer = (int)ObjectLayer.LAYER_POWER };
			// Kept inactive while it is built, so Unity holds back the components' Awake and
			// OnEnable until every field below is set.
			go.SetActive(false);
			go.AddComponent<tk2dSprite>();
			go.AddComponent<MeshRenderer>();
			// Without gravity the steam only moves by the emitter's force.
			go.AddComponent<Rigidbody2D>().gravityScale = 0f;
			Particle2D particle = go.AddComponent<Particle2D>();
			particle.typeInPool = 1;
			particle._collisionCollider = Box(go, 0.2f, 0.2f, false);
			// This trigger is twice the width of the solid box, so it touches bodies before the
			// solid collider meets them.
			particle._triggerCollider = Box(go, 0.4f, 0.4f, true);
			Host.RegisterResource("Pools/Particles/Steam", go);
			go.SetActive(true);
		}

		// A launcher blowing pooled steam to the right from its "Emitter"; its view shows it on or off.
		static GVSteamLauncher Launcher(GameObject parent, string name, float x, float y, bool activeAtStart) {
			GameObject go = Place(parent, name, x, y, "");
			Linker(go);
			// The emitter point is 0.5 to the launcher's right, the side the steam blows to.
			Place(go, "Emitter", 0.5f, 0f);
			ParticleEmitter2D emitter = go.AddComponent<ParticleEmitter2D>();
			emitter.m_lifetime = new Vector2(1.5f, 2f);
			emitter.m_maxScaleAt = new Vector2(0.3f, 0.5f);
			emitter.m_force = new Vector2(140f, 160f);
			go.AddComponent<GLSteamLauncher>().m_activeAtStart = activeAtStart;
			return go.AddComponent<GVSteamLauncher>();
		}

		// A door closed at start that opens and closes in 1 s; an automatic one waits 1 s open and 1 s closed.
		static T Door<T, TView>(GameObject level, string name, float x, float y, GLDoor.doorTypeEnum type) where T : GLDoor where TView : Component {
			GameObject go = Place(level, name, x, y);
			Linker(go);
			Box(Place(go, "Pan", 0f, 0f, ""), 1.2f, 0.2f, false);
			T door = go.AddComponent<T>();
			door.m_doorType = type;
			door.m_initState = GLDoor.initStateEnum.CLOSE;
			// One chained assignment sets all four values to 1 s.
			door.m_openSpeed = door.m_closeSpeed = door.m_openDelay = door.m_closeDelay = 1f;
			if (door is GLRotateDoorNew rotate) rotate.m_angle = 90f;
			// An offset of -1.2 equals the pan's 1.2 width, so the pan slides by its full length.
			if (door is GLSlideDoorNew slide) slide.m_panOffset = -1.2f;
			go.AddComponent<TView>();
			return door;
		}

		/// <summary>
		/// Built like Door for the older GeneralDoor types; the caller picks the pan path, and the
		/// delay is 2 s.
		/// </summary>
		static T OldDoor<T>(GameObject level, string name, float x, float y, string pan, GeneralDoor.initStateEnum state) where T : GeneralDoor {
			GameObject go = Place(level, name, x, y);
			Linker(go);
			Box(Place(go, pan, 0f, 0f, ""), 1.2f, 0.2f, false);
			T door = go.AddComponent<T>();
			door.initStateDoor = state;
			door.openSpeed = door.closeSpeed = 1f;
			door.delay = 2f;
			return door;
		}

		/// <summary>
		/// linked must be non-null; a null sprite leaves the root without a tk2dSprite.
		/// </summary>
		static GameObject Button<T>(GameObject level, string name, float x, float y, GameObject linked, string sprite) where T : GeneralButton {
			GameObject go = Place(level, name, x, y, sprite);
			Linker(go);
			go.AddComponent<T>().m_linkedObject = linked.transform;
			return go;
		}

		/// <summary>
		/// Always at x 0, on the hero's way down; a 0.3 x 0.2 trigger.
		/// </summary>
		static T Collectable<T>(GameObject level, string name, float y) where T : GLLevelCollectable {
			GameObject go = Place(level, name, 0f, y, "");
			Box(go, 0.3f, 0.2f, true);
			return go.AddComponent<T>();
		}

		// What GeneralButton and TriggeredObject find: the linker's halo animations and its rotating icon.
		static void Linker(GameObject go) {
			// This makes ToggleAnimation1 to ToggleAnimation3.
			for (int i = 1; i <= 3; i++)
				Place(go, "Linker/ToggleAnimations/ToggleAnimation" + i, 0f, 0f, "").AddComponent<tk2dSpriteAnimator>();
			Place(go, "Linker/Icon", 0f, 0f, "");
		}

		// The object at a path under parent (missing parents made at their parent's place), at a local position, with a sprite if named.
		static GameObject Place(GameObject parent, string path, float x, float y, string sprite = null) {
			GameObject go = SceneParts.Place(parent, path, x, y);
			// Only null skips the sprite; every other string adds a tk2dSprite.
			if (sprite != null) go.AddComponent<tk2dSprite>().SetSprite(sprite);
			return go;
		}

	}
}
