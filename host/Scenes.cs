// Builds the game's two scenes in code, as the scene files would, with the fields that the
// scripts reference set to values that make the game playable on a 1280 x 720 screen.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The masks below are built as 1 &lt;&lt; layer, which makes snow 256 and obstacles 512.
	/// </summary>
	public const int snowLayer = 8, obstacleLayer = 9;
	static Color white = new Color(1, 1, 1, 1), grey = new Color(0.5f, 0.5f, 0.5f, 1), green = new Color(0.2f, 0.8f, 0.2f, 1), red = new Color(0.9f, 0.2f, 0.2f, 1);

	public static void Register()
	{
		// The keys are the names passed to Engine.LoadScene; Program loads "MainMenu".
		Engine.scenes["MainMenu"] = MainMenu;
		Engine.scenes["Slope"] = Slope;
	}

	static void MainMenu()
	{
		StartGame start = Make("Main Menu", null, typeof(StartGame)).GetComponent<StartGame>();
		start.coins = Label("Coin Total", start.transform, "");
	}

	static void Slope()
	{
		Camera camera = Make("Main Camera", null, typeof(Camera), typeof(CameraController)).GetComponent<Camera>();
		// Orthographic size 25 shows 50 units of height. The camera and the snow centre both start
		// at x 14.
		camera.orthographicSize = 25;
		camera.transform.position = new Vector3(14, 0, -10);
		GameObject center = Make("Snow Center", null, typeof(SnowCenterPos));
		center.transform.position = new Vector3(14, 0, 0);

		GameObject rider = Make("Rider", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Player));
		rider.tag = "Player";
		rider.transform.position = new Vector3(0, -21, 0);
		rider.GetComponent<CircleCollider2D>().radius = 1;
		Rigidbody2D body = rider.GetComponent<Rigidbody2D>();
		Player player = rider.GetComponent<Player>();
		player.playerVisual = Make("Rider Visual", rider.transform);
		player.playerVisual.transform.rotation = Quaternion.Euler(0, 90, 0);
		player.groundParticles = Make("Snow Spray", rider.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		player.snow = 1 << snowLayer;
		player.obstacles = 1 << obstacleLayer;
		player.snowCenterPos = center;
		player.matchSlopeSpeed = 5;
		player.angleImpactUp = 2;
		player.angleImpactDown = 1.5f;
		player.fallSpeed = 2.5f;

		SnowCenterPos centerPos = center.GetComponent<SnowCenterPos>();
		centerPos.player = rider;
		centerPos.playerPadding = 1.2f;

		GameObject snow = Make("Snow", null, typeof(EdgeCollider2D), typeof(LineRenderer), typeof(SnowSlope));
		snow.layer = snowLayer;
		// No MeshRenderer is listed here. It must come from a RequireComponent on one of the
		// listed types, or this line throws.
		snow.GetComponent<MeshRenderer>().sharedMaterial = new Material(white);
		SnowSlope slope = snow.GetComponent<SnowSlope>();
		slope.playerRB = body;
		slope.line = snow.GetComponent<LineRenderer>();
		slope.snowCenterPos = center;
		slope.inputIndicator = Make("Input Indicator", null);
		slope.xInputPos = 1;
		slope.returnToDefaultSpeed = 10;

		CameraController follow = camera.GetComponent<CameraController>();
		follow.player = rider;
		follow.SnowCenterPos = center;
		follow.slope = slope;
		follow.speedToSizeRatio = 1;

		ScoreController score = Make("Score", null, typeof(ScoreController)).GetComponent<ScoreController>();
		Transform hud = score.transform;
		score.coinsCountText = Label("Coins", hud, "0");
		score.multiplierText = Label("Multiplier", hud, "1");
		score.scoreText = Label("Meter", hud, "");
		score.scoreSlider = Bar("Meter Bar", hud);
		score.totalScoreText = Label("Total Score", hud, "0");
		score.playerRB = body;
		score.maxMultiplier = 5;
		score.scoreGainSpeed = 3;
		// Both arrays hold one entry per multiplier from 0 to maxMultiplier, which is 6 entries
		// here. Scores run 500, 1000 .. 3000 and drag runs 0, 0.05 .. 0.25.
		score.scoreForMultipliers = new float[score.maxMultiplier + 1];
		score.playerDragAtMultipliers = new float[score.maxMultiplier + 1];
		for(int i = 0; i <= score.maxMultiplier; i++)
		{
			score.scoreForMultipliers[i] = 500 + 500 * i;
			score.playerDragAtMultipliers[i] = 0.05f * i;
		}
		score.backFlipIntesifierNames = new string[] { "Sloppy Flip", "Back Flip", "Clean Flip", "Perfect Flip" };

		GameObject tricks = Make("Tricks", hud, typeof(RectTransform));
		GameObject trick = Make("Trick", tricks.transform, typeof(RectTransform), typeof(Image), typeof(TrickDisplay));
		TrickDisplay display = trick.GetComponent<TrickDisplay>();
		display.rectTrans = (RectTransform)trick.transform;
		display.scoreColor = trick.GetComponent<Image>();
		display.nameText = Label("Trick Name", trick.transform, "");
		display.scoreText = Label("Trick Points", trick.transform, "");
		display.positivePoints = green;
		display.negativePoints = red;
		// This is left inactive as the template for trickDisplayPrefab, so it is not printed.
		trick.SetActive(false);
		score.trickDisplayPrefab = trick;

		ItemSpawner spawner = Make("Item Spawner", camera.transform, typeof(ItemSpawner)).GetComponent<ItemSpawner>();
		// The position is set after parenting, so with the camera at x 14 the spawner sits 48
		// units ahead of it and moves with it.
		spawner.transform.position = new Vector3(62, 0, 0);
		spawner.player = body;
		GameObject coin = Item("Coin", center, typeof(PlacedItem));
		GameObject pickup = Make("Coin Pickup", coin.transform, typeof(CircleCollider2D), typeof(Coin));
		// This is a world position on a coin prefab at the origin, so the pickup sits 1.5 above
		// the coin.
		pickup.transform.position = new Vector3(0, 1.5f, 0);
		pickup.GetComponent<CircleCollider2D>().isTrigger = true;
		pickup.GetComponent<CircleCollider2D>().radius = 1;
		pickup.GetComponent<Coin>().score = score;
		// PlacedTree must be a PlacedItem, because Item sets PlacedItem fields on it and would
		// throw on a null.
		GameObject tree = Item("Tree", center, typeof(MeshRenderer), typeof(PlacedTree));
		tree.GetComponent<MeshRenderer>().sharedMaterial = new Material(green);
		tree.GetComponent<PlacedTree>().darknessRange = 0.2f;
		tree.GetComponent<PlacedTree>().rotRange = 10;
		GameObject rock = Item("Rock", center, typeof(CircleCollider2D), typeof(PlacedItem));
		rock.layer = obstacleLayer;
		rock.GetComponent<CircleCollider2D>().radius = 1.5f;
		// Each kind waits between its minWait and maxWait, so rocks come far less often than coins
		// and trees.
		spawner.items = new ItemSpawner.SpawnItem[] { Spawn("coins", coin, 15, 40), Spawn("trees", tree, 10, 30), Spawn("rocks", rock, 150, 300) };

		PauseMenu pause = Make("Pause Menu", null, typeof(PauseMenu)).GetComponent<PauseMenu>();
		pause.musicVolume = Bar("Music Volume", pause.transform);
		pause.fxVolume = Bar("FX Volume", pause.transform);
		pause.FX = Make("FX", null, typeof(AudioSource)).GetComponent<AudioSource>();
		pause.tricks = tricks;

		NowPlaying music = Make("Music", null, typeof(AudioSource), typeof(NowPlaying)).GetComponent<NowPlaying>();
		GameObject panel = Make("Now Playing", music.transform, typeof(RectTransform));
		panel.tag = "Now Playing";
		music.rectTrans = (RectTransform)panel.transform;
		music.leftOffset = 400;
		music.rectTrans.anchoredPosition = new Vector2(-music.leftOffset, 0);
		music.uiTitle = Label("Title", panel.transform, "");
		music.uiArtist = Label("Artist", panel.transform, "");
		music.uiLiked = Label("Like", panel.transform, "<3");
		music.uiImage = Make("Cover", panel.transform, typeof(Image)).GetComponent<Image>();
		music.slider = Bar("Progress", panel.transform);
		music.muteIndicator = Label("Mute", music.transform, "Music muted").gameObject;
		music.muteIndicator.SetActive(false);
		music.notLiked = grey;
		music.liked = red;
		music.waitTime = 3;
		music.moveSpeed = 5;
		music.availableTracks = new List<NowPlaying.Track>();
		string[] titles = { "Powder Day", "Cold Front", "Last Lift" }, artists = { "The Drifts", "Mira Vale", "Northbound" };
		for(int i = 0; i < titles.Length; i++)
		{
			NowPlaying.Track track = new NowPlaying.Track();
			track.name = titles[i];
			track.artist = artists[i];
			// At 44100 samples a second the tracks last 60, 80 and 100 seconds.
			track.clip = AudioClip.Create(titles[i], 44100 * (60 + 20 * i), 2, 44100, false);
			track.image = new Sprite();
			music.availableTracks.Add(track);
		}

		EndGame end = Make("Results", null, typeof(EndGame)).GetComponent<EndGame>();
		Transform results = end.transform;
		end.scoreController = score;
		end.player = player;
		end.pause = pause;
		end.nowPlaying = music;
		end.bigScoreText = Label("Points", results, "");
		end.coinsText = Label("Run Coins", results, "");
		end.scoreFrac = Label("Score / High Score", results, "");
		end.scoreSlider = Bar("Score Bar", results);
		end.coinsSlider = Bar("Coins Bar", results);
		end.coinsSlider.value = 0.5f;
		// The image is anchored across 0.45..0.55 of the width and the full height.
		end.coinImage = (RectTransform)Make("Coin Image", results, typeof(RectTransform), typeof(Image)).transform;
		end.coinImage.anchorMin = new Vector2(0.45f, 0);
		end.coinImage.anchorMax = new Vector2(0.55f, 1);
		end.coinsSecondDoubleSliders = new Slider[] { Bar("Double Bar 1", results), Bar("Double Bar 2", results) };
		end.newHighScore = Label("New High Score", results, "New high score!").gameObject;
		end.noNewHighScore = Label("No New High Score", results, "No new high score").gameObject;
		end.coinParticles = Make("Coin Burst", results, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// These are set last because the results screen is built after the player and the score.
		player.gameOverScreen = end;
		player.score = score;
		score.gameOverScreen = end;
	}

	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		// With worldPositionStays false the new object keeps its zero local position, so it starts
		// at its parent's place.
		go.transform.SetParent(parent, false);
		return go;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	static Slider Bar(string name, Transform parent)
	{
		return Make(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
	}

	// Prefabs are inactive objects in the scene; ItemSpawner activates their copies.
	static GameObject Item(string name, GameObject center, params Type[] components)
	{
		GameObject go = Make(name, null, components);
		PlacedItem item = go.GetComponent<PlacedItem>();
		item.solids = 1 << snowLayer;
		item.snowCenterPos = center;
		item.z = 1;
		// The prefab is inactive, so it does not run itself or show on the printed screen.
		go.SetActive(false);
		return go;
	}

	static ItemSpawner.SpawnItem Spawn(string name, GameObject prefab, float minWait, float maxWait)
	{
		ItemSpawner.SpawnItem spawn = new ItemSpawner.SpawnItem();
		spawn.name = name;
		spawn.prefabs = new GameObject[] { prefab };
		spawn.minWait = minWait;
		spawn.maxWait = maxWait;
		return spawn;
	}
}
