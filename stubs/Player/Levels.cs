// Stand-in of the Unity player's scenes: builds each level the scripts load, from code, with one
// helper (Obj) that makes an object with its components and inspector fields. Textures and clips
// are blank placeholders with names and sizes.
using System;
using System.Collections.Generic;
using UnityEngine;
using Piyo;

public static class Levels
{
	public const float kCell = 1.24f;

	static GameObject Obj(string name, Transform parent, Vector3 position, params Component[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		go.transform.localRotation = Quaternion.identity;
		foreach (var c in components) go.AddComponent(c);
		return go;
	}

	static GameObject Obj(string name, Transform parent, params Component[] components) { return Obj(name, parent, Vector3.zero, components); }

	static GameObject Prefab(GameObject go) { Engine.MakePrefab(go); return go; }

	static readonly Dictionary<string, Texture2D> s_textures = new Dictionary<string, Texture2D>();

	static Texture2D Tex(string name, int width = 256, int height = 256)
	{
		if (!s_textures.TryGetValue(name, out var t)) s_textures[name] = t = new Texture2D(width, height) { name = name };
		return t;
	}

	static Texture2D[] Texs(string prefix, int count)
	{
		var list = new Texture2D[count];
		for (int i = 0; i < count; i++) list[i] = Tex(prefix + i);
		return list;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	static Material Mat(string name) { return new Material { name = name }; }
	static Renderer Model(params string[] materials) { return new Renderer { sharedMaterials = Array.ConvertAll(materials, Mat) }; }
	static BoxCollider Box(float x, float y, float z) { return new BoxCollider { size = new Vector3(x, y, z) }; }

	public static void Build(string name)
	{
		if (name != "Tutorial") BuildSystem();
		switch (name)
		{
			case "Startup": Obj("Startup Screen", null, new StartupScreen { textureToFill = Tex("startup") }); break;
			case "Title Screen": BuildTitle(); break;
			case "Main Menu": BuildMainMenu(); break;
			case "Game":
			case "Online":
			case "Problem": BuildBoardLevel(name); break;
			case "Tutorial": Obj("Game Tutor", null, new GameTutor { jpTextures = Texs("tutor_jp", 6), enTextures = Texs("tutor_en", 6) }); break;
			case "Tsumiki": BuildTsumiki(); break;
			case "Tower Screen": BuildTower(); break;
			case "Plugin Screen": Obj("Plugin Screen", null, new PluginScreen()); break;
			default: Debug.LogError("No level named " + name); break;
		}
	}

	static GUISkin Skin(float buttonSize)
	{
		return new GUISkin
		{
			name = "skin" + buttonSize,
			customStyles = new[]
			{
				new GUIStyle { name = "OkButton", fixedWidth = buttonSize, fixedHeight = buttonSize },
				new GUIStyle { name = "CenterLabel", alignment = TextAnchor.MiddleCenter },
				new GUIStyle { name = "Indicator" },
				new GUIStyle { name = "BrickSelector" },
			},
		};
	}

	// 各レベルに共通のもの
	static void BuildSystem()
	{
		var spotlight = Prefab(Obj("Spotlight", null, new Spotlight())).GetComponent<Spotlight>();
		Obj("System", null,
			new SystemConfig { skinLowRes = Skin(64), skinMidRes = Skin(96), skinHighRes = Skin(128) },
			new AudioSource { playOnAwake = false },
			new SoundEffect
			{
				clipPlaceBlock = Clip("place_block"), clipPlacePiece = Clip("place_piece"), clipStartGame = Clip("start_game"),
				clipCancelGame = Clip("cancel_game"), clipSwitchPlayer = Clip("switch_player"), clipOpenWindow = Clip("open_window"),
				clipOkButton = Clip("ok_button"), clipCancelButton = Clip("cancel_button"), clipGameWin = Clip("game_win"),
				clipGameFailure = Clip("game_failure"), clipGameResult = Clip("game_result"), clipReward = Clip("reward"),
				clipScreenOpen = Clip("screen_open"), clipScreenClose = Clip("screen_close"),
				clipsCollision = new[] { Clip("collision_weak"), Clip("collision_strong") },
			},
			new Transition { irisMaterial = Mat("iris"), irisTexture = Tex("iris") },
			new CommonDialog(), new CommonUI(), new Lamp { spotlightPrefab = spotlight });
		Obj("BGM", null, new AudioSource { clip = Clip("bgm") }, new BGMPlayer());
		Obj("ProblemEditor", null, new ProblemEditor());
	}

	// 注視点を中心に回るカメラ: pivot の子にカメラ
	static GameObject CameraRig(float pitch, float distance, params Component[] scripts)
	{
		var pivot = Obj("Camera Pivot", null);
		pivot.transform.localRotation = Quaternion.AngleAxis(pitch, Vector3.right);
		var camera = Obj("Main Camera", pivot.transform, new Vector3(0, 0, -distance), new Camera());
		camera.tag = "MainCamera";
		foreach (var script in scripts) camera.AddComponent(script);
		return camera;
	}

	static GameObject BlockPrefab(string name)
	{
		return Prefab(Obj(name, null, Model("block")));
	}

	static void BuildTitle()
	{
		CameraRig(70, 50, new DollyCamera(), new FovAdjuster());
		Obj("Title Screen", null, new TitleScreen
		{
			texture = Tex("title_logo"), texture2 = Tex("title_credit", 512, 32),
			blockPrefab = new[] { BlockPrefab("Block Level 1"), BlockPrefab("Block Level 2"), BlockPrefab("Block Level 3") },
		});
	}

	// つかめるもの: 当たり判定と Pickable の本体、子にモデルと反応するスクリプト
	static GameObject PickableObject(string name, Transform parent, Vector3 position, Pickable pickable, MonoBehaviour model)
	{
		var go = Obj(name, parent, position, pickable, new Animation(), Box(1.1f, 1, 1.1f));
		Obj(name + " Model", go.transform, Model(name), model);
		return go;
	}

	static void BoardTools()
	{
		Obj("Picker", null, new Picker());
		Obj("Shadow", null, new Projector { enabled = false }, new Shadow { defaultShadow = Mat("shadow"), pieceShadow = Mat("piece_shadow") });
	}

	static void BuildMainMenu()
	{
		CameraRig(55, 50, new DollyCamera(), new FovAdjuster(), new Vignetting { texture = Tex("vignetting"), material = Mat("vignetting") });
		BoardTools();
		var bottom = Prefab(Obj("Cell Bottom", null, Model("cell"), Box(1.2f, 0.1f, 1.2f), new UICellBottom()));
		bottom.layer = LayerMask.NameToLayer("UI");
		var top = Obj("Cell Top", null, new SphereCollider { isTrigger = true, radius = 0.3f, center = new Vector3(0, 1, 0) }, new UICellTop());
		Obj("Top", top.transform, Model("cell_top"));
		var balloon = Obj("Cell Balloon", null, new UICellBalloon());
		Obj("Balloon", balloon.transform, Model("balloon"));
		var master = Obj("UI Master", null, new UIMaster { cellBottomPrefab = bottom.transform, cellTopPrefab = Prefab(top).transform, cellBalloonPrefab = Prefab(balloon).transform });
		var menu = Obj("Main", master.transform);
		var cursors = new Pickable[4];
		for (int i = 0; i < cursors.Length; i++)
		{
			var cursor = PickableObject("Cursor " + i, null, new Vector3(-3 + 2 * i, 0.5f, -5), new Pickable { entityType = "cursor", optionIndex = i }, new Cursor { linkStatusBar = i == 0 });
			cursors[i] = cursor.GetComponent<Pickable>();
			if (i > 0) Obj("UI Mask " + i, null, new Renderer { enabled = false, sharedMaterials = new[] { Mat("mask"), Mat("mask_frame") } }, new UIMask { optionIndex = i });
		}
		Obj("Main Menu Tutor", null, new MainMenuTutor { texture = Tex("menu_tutor", 512, 128) });
		Obj("Status Bar", null, new StatusBar { texture = Tex("status_bar", 512, 32) });
		Obj("Main Menu", null, new MainMenu { menu = menu.transform, cursors = cursors });
	}

	static void BuildBoardLevel(string name)
	{
		CameraRig(55, 50,
			new DollyCamera { disableWhenDuel = true }, new TiltCamera { enableWhenDuel = true }, new FovAdjuster(),
			new Vignetting { texture = Tex("vignetting"), material = Mat("vignetting") });
		BoardTools();
		var hidden = new Vector3(0, -20, 0);
		var indicator = Prefab(Obj("Online Player Indicator", null, new Animation(),
			new OnlinePlayerIndicator { reconnectingTextures = Texs("reconnecting", 3), thinkingTextures = Texs("thinking", 3) }));
		Obj("info_you", indicator.transform, new Renderer { enabled = false });
		var factory = Obj("Entity Factory", null, new EntityFactory { indicatorPrefab = indicator.GetComponent<OnlinePlayerIndicator>() });
		PickableObject("Block", factory.transform, hidden, new Pickable { entityType = "block" }, new Block { materials = new[] { Mat("block0"), Mat("block1"), Mat("block2"), Mat("block3") } });
		PickableObject("Piece 1", factory.transform, hidden, new Pickable { entityType = "piece" }, new Piece());
		PickableObject("Piece 2", factory.transform, hidden, new Pickable { entityType = "piece" }, new Piece());
		Obj("Cementer", null, new Cementer());
		var guide = Obj("Move Guide", null, new MoveGuide { sharedMaterial = Mat("guide"), textures = Texs("guide", 2) });
		for (int i = 0; i < 8; i++)
			Obj("Dot" + i, guide.transform, new Vector3(Direction.deltas[i].x * kCell, 0, Direction.deltas[i].y * kCell), Model("dot"));
		Obj("Clock", null, new Clock());
		for (int color = 0; color < 2; color++)
		{
			var display = Obj("Clock Display " + (color + 1), null, new ClockDisplay { color = color, textures = Texs("digit", 12) });
			foreach (var part in new[] { "Icon", "Min10", "Min1", "Colon", "Sec10", "Sec1" }) Obj(part, display.transform, Model("digit"));
		}

		var master = Obj("Game Master", null);
		if (name == "Game")
		{
			var aiIndicator = Prefab(Obj("AI Indicator", null, new AIIndicator { balloonTextures = Texs("ai_thinking", 3) }));
			Obj("info_you", aiIndicator.transform, Model("balloon"));
			master.AddComponent(new OfflineSoloMaster { aiIndicatorPrefab = aiIndicator });
			master.AddComponent(new OfflineDuelMaster());
		}
		else if (name == "Online")
		{
			master.AddComponent(new OnlineStateMachine());
			master.AddComponent(new OnlineGameMaster());
		}
		else master.AddComponent(new ProblemGameMaster());
		master.AddComponent(new PauseMenu
		{
			initialPauseTexture = Tex("pause_initial"), pauseTexture = Tex("pause"), cancelTexture = Tex("cancel"),
			restartTexture = Tex("restart"), undoTexture = Tex("undo"), recordTexture = Tex("record"),
			quitTexture = Tex("quit"), disconnectTexture = Tex("disconnect"),
		});
		master.AddComponent(new EndScreen
		{
			enabled = false, winModelPrefab = Prefab(Obj("Win", null, Model("win"))), loseModelPrefab = Prefab(Obj("Lose", null, Model("lose"))),
			buttonTexture = Tex("end_ok"),
		});
		master.AddComponent(new MoveConfirmation { okTextures = new[] { Tex("ok"), Tex("ok_flipped") }, ngTextures = new[] { Tex("ng"), Tex("ng_flipped") } });
		master.AddComponent(new RecordView());
	}

	// 報酬のテクスチャ: easy, normal, hard, expert の各 2 種と積み木 11 色 (BrickStore の種類の順)
	static Texture2D[] BlockTextures(string level) { return new[] { Tex(level + "_first"), Tex(level + "_more") }; }
	static Texture2D[] LevelTextures(string level) { return new[] { Tex(level + "_first"), Tex(level + "_more"), Tex(level + "_x3"), Tex(level + "_x6") }; }

	static Texture2D[] BrickTextures()
	{
		var list = new List<Texture2D>();
		foreach (var level in new[] { "easy", "normal", "hard", "expert" }) list.AddRange(BlockTextures(level));
		list.AddRange(Texs("tsumiki", 11));
		return list.ToArray();
	}

	static void BuildTsumiki()
	{
		var spawnPoint = new Vector3(0, 0.5f, 0);
		var camera = CameraRig(45, 14, new TsumikiCamera());
		camera.transform.parent.name = "Tilt Node";
		var brick = Prefab(Obj("Brick", null, spawnPoint, new Brick(), new Rigidbody(), Box(1, 1, 2), Model("brick")));
		brick.tag = "Brick";
		brick.layer = LayerMask.NameToLayer("Pickable");
		var selector = Prefab(Obj("Brick Selector", null, spawnPoint, new SphereCollider { isTrigger = true },
			new BrickSelector { brickPrefab = Prefab(Obj("Selector Brick", null, Model("brick"))), balloonTexture = Tex("selector_balloon") }));
		selector.layer = LayerMask.NameToLayer("Trigger");
		Obj("Slider", selector.transform);
		var shadow = Prefab(Obj("Brick Shadow", null, new Projector { material = Mat("brick_shadow") }, new BrickShadow()));
		Obj("Tsumiki", null, spawnPoint,
			new Tsumiki
			{
				startupEnglishTexture = Texs("tsumiki_intro_en", 2), startupJapaneseTexture = Texs("tsumiki_intro_jp", 2),
				prizeTexture = Tex("tsumiki_prize"), verticalIconTexture = Tex("icon_vertical"), horizontalIconTexture = Tex("icon_horizontal"),
			},
			new BrickSpawner { enabled = false, radius = 1 });
		Obj("Brick Factory", null, new BrickFactory { brickPrefab = brick.GetComponent<Brick>(), brickTextures = BrickTextures() });
		Obj("Brick Picker", null, new BrickPicker { shadowPrefab = shadow.GetComponent<BrickShadow>(), selectorPrefab = selector.GetComponent<BrickSelector>() });
		Obj("Brick Scaler", null, new BrickScaler());
		Obj("Clock", null, new Clock());
		Obj("Pause Menu", null, new PauseMenu { initialPauseTexture = Tex("pause_initial"), pauseTexture = Tex("pause"), cancelTexture = Tex("cancel"), quitTexture = Tex("quit") });
	}

	static void BuildTower()
	{
		CameraRig(20, 16, new TowerCamera());
		var dynamicBlock = Obj("Dynamic Block", null);
		Obj("Body", dynamicBlock.transform, Model("tower_block"));
		Obj("Tower", null,
			new TowerScreen(),
			new TowerBuilder
			{
				staticBlockPrefab = Prefab(Obj("Static Block", null, Model("tower_block"))), dynamicBlockPrefab = Prefab(dynamicBlock),
				loseBlockTexture = Tex("lose"), easyBlockTextures = BlockTextures("easy"), normalBlockTextures = BlockTextures("normal"),
				hardBlockTextures = BlockTextures("hard"), expertBlockTextures = BlockTextures("expert"),
			},
			new LocalAchievementView { background = Tex("achievement_background") },
			new TowerWindow
			{
				resultWindowTexture = Tex("result_window"), resultTitleWinTexture = Tex("result_win"), resultTitleLoseTexture = Tex("result_lose"),
				rewardWindowTexture = Tex("reward_window"), rewardTitleTexture = Tex("reward_title"), okButtonTexture = Tex("tower_ok"),
				leaderboardButtonTexture = Tex("leaderboard"), achievementButtonTexture = Tex("achievement"),
				altAchievementButtonTexture = Tex("local_achievement"), facebookButtonTexture = Tex("facebook"), twitterButtonTexture = Tex("twitter"),
				loseBlockTexture = Tex("lose"), easyBlockTextures = BlockTextures("easy"), normalBlockTextures = LevelTextures("normal"),
				hardBlockTextures = LevelTextures("hard"), expertBlockTextures = LevelTextures("expert"), brickTextures = Texs("tsumiki", 11),
			});
	}
}
