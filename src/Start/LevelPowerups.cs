using Lib.GameEngine.States;
using UnityEngine;
using Zalriro.GameLogic;
using Zalriro.GameView;
using Zalriro.GameView.HUD.Powerups;
using Zalriro.GameView.Misc;
using static Zalriro.Start.SceneParts;

namespace Zalriro.Start {

	// What the powerups need in a level built by LevelStart: their views' Animators and animation events, the toolbox items,
	// the prices (GLStoreChecker), the tutorials. Levels 112 to 115 bring in freeze, shield, toolbox and pheromone: their
	// powerup box gives it and GVTutorialPowerup shows it (111: the free cam); elsewhere the box refills the digging bar.
	//   The toolbox tray HUD/Powerups/Toolbox: a 2 x 2 trigger at (-5.5, -1) beside the terrain, holding 2 planks (kinematic) at
	//   (-6, -1) and 2 blocks (dynamic) at (-5, -1). A dragged item rides 0.6 above the finger and stays where it is let go over
	//   dug ground (the air over the surface: `touch down -6 -1`, `touch move -2 -0.9`, `touch up`), else it goes back. While
	//   placed it is on layer 21 (GUI), which the terrain (layer 9) ignores.
	//   The pheromone path: a finger drawn from the hero (115, held at its box: `touch down 0 -1.1`, `touch move -1 -2`,
	//   `touch up`), then HUD/Powerups/Pheromon/Confirm. The hero's Bubble stays upright and waits random delays.
	//   The free cam: a finger on HUD/UI Ingame/Left/Preview bar/Indicator at (-3, 10) drags the camera from y 13.25 (the
	//   start) to y 6.75 (the bottom of the terrain); Release starts the level.
	internal static class LevelPowerups {

		static readonly string[] Brought = { "112", "113", "114", "115" };

		internal static void Create(string levelId, GameObject logic, GameObject camera, GameObject level, GameObject hero, GameObject hud, GameObject panels, GameObject popups) {
			logic.AddComponent<GLStoreChecker>();
			camera.GetComponent<GLCamera>().pauseLayer = PauseLayers.GetLayerIndex("Camera");
			Physics2D.IgnoreLayerCollision(21, 9);

			int brought = System.Array.IndexOf(Brought, levelId);
			if (brought >= 0 || levelId == "111") {
				GameObject tutorial = Child(hud, "UI Ingame/Tutorial powerup");
				Anim(tutorial, new RuntimeAnimatorController().AddState("Idle").AddState("Launch", a => a.GetBool("Launch"), 3f, "Idle"));
				tutorial.AddComponent<GVTutorialPowerup>().bonusType = brought >= 0 ? (GVTutorialPowerup.PowerupType)brought : GVTutorialPowerup.PowerupType.FREECAM;
			}
			if (brought >= 0)
				level.transform.Find("Powerup Box").GetComponent<GLPowerupBox>().bonusToConsume = brought;
			Child(panels, "Premium/Panel/Loading").SetActive(false);
			Child(panels, "Lose/Panel/Facebook/Connected/Text Friend").GetComponent<tk2dTextMeshLocalized>().m_localizedKey = "level.lose.friend";
			Child(panels, "Lose/Panel/Facebook/Connected/Text First").GetComponent<tk2dTextMeshLocalized>().m_localizedKey = "level.lose.first";
			GameObject intro = Child(panels, "Start/Panel/Preview intro");
			intro.AddComponent<GVTutorialPreview>()._animator = Anim(intro, new RuntimeAnimatorController().AddState("Idle").AddState("Preview", a => a.GetBool("Preview")));

			hero.transform.Find("Powerups/Shield").GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
				.AddState("Off").AddState("Switch off", a => a.GetBool("Shield Off"), 0.5f, "Off").AddState("On", a => a.GetBool("Shield On"));
			GameObject bubble = Place(hero, "Bubble", 0f, 0.5f);
			Anim(bubble, new RuntimeAnimatorController().AddState("Wait", null, 2f, "Bubble").AddState("Bubble", null, 1f, "Wait")
				.AddBehaviour(new StateMachineEvents()));
			bubble.AddComponent<GVBubbleDelay>();
			bubble.AddComponent<GVFixRotation>();

			foreach (string view in new[] { "Hourglass", "Pheromon", "Toolbox" })
				Child(hud, "Powerups/" + view).GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
					.AddState("Hidden", a => a.GetBool("Hide")).AddState("Show", a => a.GetBool("Show"), 0.5f, "Shown").AddState("Shown");
			GameObject toolbox = Place(hud, "Powerups/Toolbox", -5.5f, -1f);
			Box(toolbox, 2f, 2f, true);
			Place(toolbox, "Items/Type 1", -0.5f, 0f);
			Place(toolbox, "Items/Type 2", 0.5f, 0f);
			GVToolbox items = toolbox.GetComponent<GVToolbox>();
			items.disabled = Prefab("Disabled", "toolbox-disabled");
			items.type1 = ToolboxItem("Plank", 0.8f, 0.2f, true);
			items.numberOfType1 = 2;
			items.type2 = ToolboxItem("Block", 0.3f, 0.3f, false);
			items.numberOfType2 = 2;

			foreach (Transform button in Child(hud, "UI Ingame/Bottom/Board/Powerups").transform) {
				button.Find("Greymask").gameObject.SetActive(false);
				button.Find("Cooldown").gameObject.SetActive(false);
			}
			GameObject preview = Child(hud, "UI Ingame/Left/Preview bar");
			preview.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("Hidden")
				.AddState("Appear", a => a.GetBool("Appear"), 0.5f, "Shown").AddState("Shown")
				.AddState("Disappear", a => a.GetBool("Disappear"), 0.5f, "Hidden")
				.AddBehaviour(new ClipEvents { state = "Appear", message = "OnShowPreviewBarEnded" })
				.AddBehaviour(new ClipEvents { state = "Disappear", message = "OnHidePreviewBarEnded" });
			Box(Child(preview, "Indicator"), 1f, 1f, true);
			Child(popups, "Powerup star").GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
				.AddState("Idle").AddState("Bonus", a => a.GetBool("Bonus"), 2f, "Idle").AddBehaviour(new ClipEvents { state = "Bonus", child = "Bonus" });
		}

		// A registered prefab (an asset out of the scene; its copies are active), made once.
		static GameObject Prefab(string name, string sprite, System.Action<GameObject> build = null) {
			GameObject go = (GameObject)Resources.Load("Prefabs/Toolbox/" + name);
			if (go != null) return go;
			go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<MeshRenderer>();
			Sprite(go, "", sprite);
			if (build != null) build(go);
			Host.RegisterResource("Prefabs/Toolbox/" + name, go);
			go.SetActive(true);
			return go;
		}

		static Transform ToolboxItem(string name, float width, float height, bool kinematic) {
			return Prefab(name, "toolbox-" + name.ToLowerInvariant(), go => {
				go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
				Box(go, width, height, false);
				go.AddComponent<GLToolboxItem>();
			}).transform;
		}

		// A clip's active curve and closing event: while its state plays, the child it animates is shown; when the state ends,
		// the child is hidden again and the event's message goes to the animator's object.
		sealed class ClipEvents : StateMachineBehaviour {
			public string state, child, message;

			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
				if (stateInfo.IsName(state) && child != null) animator.transform.Find(child).gameObject.SetActive(true);
			}

			public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
				if (!stateInfo.IsName(state)) return;
				if (child != null) animator.transform.Find(child).gameObject.SetActive(false);
				if (message != null) animator.gameObject.SendMessage(message);
			}
		}
	}
}
