/*
 * These tests share one static engine, so the assembly attribute turns off parallel runs, and Load
 * resets the shared state first: it destroys every object, restores time, touch, UI pointer and
 * music volume, then loads the scene and runs one frame. The helpers find components, turn seconds
 * into frames at 60 per second, read the snow height by a downward raycast, and work back the
 * touch height from the input indicator. Each test then waits frames or calls scripts directly and
 * checks positions, speeds, UI text and saved prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads its scene through host/Scenes.cs and drives the scripts in src/ with frames,
// touches and the buttons' methods, as the host does.
public class GameTests
{
	/// <summary>
	/// Registers the scenes once, before any test can call Engine.LoadScene.
	/// </summary>
	static GameTests() { Scenes.Register(); }

	// Items are spawned at random, so they stay off unless a test is about them.
	static void Load(string scene, bool items = false)
	{
		// Iterates a snapshot, so destroying objects cannot disturb the loop over Engine.objects.
		foreach(GameObject go in Engine.objects.ToArray())
			Object.Destroy(go);
		// Earlier tests leave these altered: pausing drops timeScale below 0.5, and a UI test sets
		// pointerOverUI.
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		Input.touching = false;
		EventSystem.current.pointerOverUI = false;
		// VolumesAreSavedOnResumeAndReadByTheNextScene saves 0.3, so each test restarts from 0.75.
		PlayerPrefs.SetFloat("music_volume", 0.75f);
		Engine.LoadScene(scene);
		// Only the Slope scene is searched for an ItemSpawner; turning it off keeps random items
		// out of the tests.
		if(scene == "Slope")
			Find<ItemSpawner>().gameObject.SetActive(items);
		Engine.Frame();
	}

	static T Find<T>() where T : Component { return Program.Find<T>(); }
	/// <summary>
	/// Truncates to whole frames: 1.5 s gives 90 frames and 0.5 s gives 30.
	/// </summary>
	static void Wait(float seconds) { Engine.Frames((int)(seconds * 60)); }
	/// <summary>
	/// Looks the player up on every read, so a reload or restart never leaves a stale body.
	/// </summary>
	static Rigidbody2D Body { get { return Find<Player>().GetComponent<Rigidbody2D>(); } }

	static float GroundUnder(Vector3 at)
	{
		// The ray starts 100 units above and reaches 1000 down, hitting only the snow layer; a
		// miss returns the default point, so y is 0.
		return Physics2D.Raycast(new Vector2(at.x, at.y + 100), Vector2.down, 1000, 1 << Scenes.snowLayer).point.y;
	}

	// The touch height that the newest slope point was made from.
	static float SlopeInput()
	{
		SnowSlope slope = Find<SnowSlope>();
		// Inverts indicator y = centre y + 30 × input − 25: an indicator 2 units above the centre
		// gives (2 + 25) / 30 = 0.9.
		return (slope.inputIndicator.transform.position.y - slope.snowCenterPos.transform.position.y + 25) / 30;
	}

	// A copy of an item prefab placed in front of the rider, as ItemSpawner places it.
	static GameObject Place(string prefab, float ahead)
	{
		// First throws if no inactive object has that name; the copy goes ahead along x only.
		GameObject copy = Object.Instantiate(Engine.objects.First(go => go.name == prefab && !go.activeSelf), Find<Player>().transform.position + Vector3.right * ahead, Quaternion.identity);
		// The source is inactive, so the copy has to be switched on.
		copy.SetActive(true);
		return copy;
	}

	[Fact]
	public void MainMenuShowsSavedCoinsRemovesOldMusicAndPlays()
	{
		Load("Slope");
		// Written on the slope, so the main menu has to read 7 when it loads.
		PlayerPref.Create(pKey.Coins, pType.Int).i = 7;
		Find<PauseMenu>().MainMenu();
		Wait(0.1f);
		Assert.Equal("7", Find<StartGame>().coins.text);
		Assert.Null(Find<NowPlaying>());
		Program.Run("play");
		Assert.Equal("Slope", Engine.sceneName);
		Assert.NotNull(Find<Player>());
	}

	[Fact]
	public void RiderIsPushedSpeedsUpDownhillAndStaysOnTheSnow()
	{
		Load("Slope");
		// The single frame in Load has already pushed the rider to 30, checked to one decimal
		// place.
		Assert.Equal(30, Body.velocity.magnitude, 1);
		Wait(2);
		Player player = Find<Player>();
		// The extra 0.01 allows float error at the speed cap.
		Assert.InRange(Body.velocity.magnitude, 31, player.maxSpeed + 0.01f);
		Assert.True(player.onGround && player.transform.position.y >= GroundUnder(player.transform.position) - 0.01f);
	}

	[Fact]
	public void RiderIsLiftedOutOfTheSnowCappedAndStoppedBySharpBend()
	{
		Load("Slope");
		// Swaps the generated slope for flat ground from −1000 to 1000 that then climbs 30 units
		// within 10, a bend steep enough to stop the rider.
		Time.timeScale = 0;
		Find<SnowSlope>().gameObject.SetActive(false);
		GameObject ground = new GameObject("Ground", typeof(EdgeCollider2D));
		ground.layer = Scenes.snowLayer;
		ground.GetComponent<EdgeCollider2D>().points = new Vector2[] { new Vector2(-1000, 0), new Vector2(1000, 0), new Vector2(1010, 30) };
		Transform rider = Find<Player>().transform;
		// Half a unit under the ground and at 200, above the cap: one frame must lift the rider to
		// y 0 and cut the speed to maxSpeed.
		rider.position = new Vector3(0, -0.5f, 0);
		Body.velocity = new Vector2(200, 0);
		Engine.Frame();
		Assert.Equal(0, rider.position.y, 3);
		Assert.Equal(Find<Player>().maxSpeed, Body.velocity.magnitude, 2);
		// 0.03 short of the bend at x 1000, so the next frame meets the steep segment and the
		// rider must come to a halt.
		rider.position = new Vector3(999.97f, 0, 0);
		Engine.Frame();
		Assert.Equal(0, Body.velocity.magnitude, 3);
	}

	[Fact]
	public void TouchRaisesNewSlopePointsAndMeshAndLineFollow()
	{
		Load("Slope");
		Wait(1);
		Program.Run("hold", "0.9");
		Wait(1.5f);
		Assert.True(SlopeInput() > 0.8f);
		SnowSlope slope = Find<SnowSlope>();
		Vector2[] points = slope.GetComponent<EdgeCollider2D>().points;
		// n points make n − 1 segments of four vertices each, so 11 points give 40 vertices; the
		// line holds one position per point.
		Assert.Equal((points.Length - 1) * 4, slope.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(points.Length, slope.line.positions.Length);
	}

	[Fact]
	public void TouchOverUiIsIgnoredInputDriftsBackAndPointsBehindGo()
	{
		Load("Slope");
		EventSystem.current.pointerOverUI = true;
		Program.Run("hold", "0.9");
		Wait(1);
		// The hold is ignored while the pointer is over UI, so the input stays low; once cleared,
		// the same hold lifts it.
		Assert.True(SlopeInput() < 0.3f);
		EventSystem.current.pointerOverUI = false;
		Wait(1);
		Assert.True(SlopeInput() > 0.8f);
		Program.Run("release");
		Wait(4);
		// After release the input drifts back into 0.35–0.5 rather than to 0.
		Assert.InRange(SlopeInput(), 0.35f, 0.5f);
		Vector2[] points = Find<SnowSlope>().GetComponent<EdgeCollider2D>().points;
		// Points behind are dropped: the first one lies no more than 20 units left of the screen's
		// left edge and is not ahead of the rider.
		Assert.InRange(points[0].x, Camera.main.ScreenToWorldPoint(Vector3.zero).x - 20, Find<Player>().transform.position.x);
	}

	[Fact]
	public void CameraFollowsSnowCentreAheadAndDownhillRisesWithRiderAndZooms()
	{
		Load("Slope");
		Wait(3);
		Transform camera = Camera.main.transform, center = Find<SnowCenterPos>().transform, rider = Find<Player>().transform;
		// After 3 s downhill the snow centre is ahead of and more than 20 below the rider.
		Assert.True(center.position.x > rider.position.x && center.position.y < -20);
		Assert.InRange(camera.position.x - center.position.x, -5, 5);
		Assert.InRange(camera.position.y - center.position.y, -5, 5);
		Assert.True(Camera.main.orthographicSize > 30);
		// Lifting the rider 100 units must pull the camera above the centre within 12 frames.
		rider.position += Vector3.up * 100;
		Wait(0.2f);
		Assert.True(camera.position.y > center.position.y + 20);
	}

	[Fact]
	public void ItemsSitOnTheSnowTreesGetOwnShadeAndItemsWithoutSnowGo()
	{
		Load("Slope", true);
		Wait(4);
		// Stops spawning, then runs one frame, so the list below holds only items already placed.
		Find<ItemSpawner>().gameObject.SetActive(false);
		Engine.Frame();
		List<PlacedItem> items = Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<PlacedItem>()).Where(item => item != null).ToList();
		List<PlacedItem> trees = items.Where(item => item is PlacedTree).ToList();
		PlacedItem coin = items.Last(item => item.gameObject.name == "Coin");
		Assert.All(trees.Concat(new[] { coin }), item => Assert.Equal(GroundUnder(item.transform.position), item.transform.position.y, 3));
		// Each tree has its own material, so the number of distinct materials equals the number of
		// trees.
		Assert.Equal(trees.Count, trees.Select(tree => tree.GetComponent<MeshRenderer>().material).Distinct().Count());
		// x −5000 has no snow below it: the tree must go within 6 frames, while the coin lingers
		// and is gone 3 s later; a destroyed component compares equal to null.
		trees[0].transform.position = coin.transform.position = new Vector3(-5000, 0, 0);
		Wait(0.1f);
		Assert.True(trees[0] == null && coin != null);
		Wait(3);
		Assert.True(coin == null);
	}

	[Fact]
	public void RidingThroughCoinPicksItUpAndCountsIt()
	{
		Load("Slope");
		Wait(0.5f);
		// Placed 12 units ahead on the path, so 4 s of riding must collect it exactly once.
		Place("Coin", 12);
		Wait(4);
		ScoreController score = Find<ScoreController>();
		Assert.Equal(1, score.coins);
		Assert.Equal("1", score.coinsCountText.text);
		Assert.Null(Object.FindObjectOfType<Coin>());
	}

	[Fact]
	public void RampAndReleaseFlipTheRider()
	{
		Load("Slope");
		Wait(2);
		Program.Run("hold", "0.9");
		Wait(0.8f);
		Program.Run("release");
		ScoreController score = Find<ScoreController>();
		// Waits at most 300 frames, 5 s, for the first trick; either a flip or a bad landing
		// passes.
		for(int i = 0; i < 300 && score.tricks.Count == 0; i++)
			Engine.Frame();
		Assert.Matches("Flip|Bad landing", score.tricks[0].trickName);
	}

	[Fact]
	public void FlipLandingsScoreByUprightnessDoubleFlipsTenTimesBadOnesLose()
	{
		Load("Slope");
		ScoreController score = Find<ScoreController>();
		score.LandFlip(Vector3.up, Vector3.up, 300);
		// Upright (0.6, 0.8) has a dot of 0.8 with up and scores 733, where a full match scores
		// 1000.
		score.LandFlip(new Vector3(0.6f, 0.8f, 0), Vector3.up, 300);
		score.LandFlip(Vector3.up, Vector3.up, 400);
		score.LandFlip(Vector3.down, Vector3.up, 300);
		Assert.Equal(new[] { "Perfect Flip", "Clean Flip", "! DOUBLE FLIP !", "Bad landing" }, score.tricks.Select(t => t.trickName));
		Assert.Equal(new[] { 1000, 733, 10000, -2500 }, score.tricks.Select(t => t.points));
		// 1000 + 733 + 10000 = 11733, so the −2500 of the bad landing is not taken off totalScore.
		Assert.Equal(11733, score.totalScore);
	}

	[Fact]
	public void RockMetFromAboveScoresAndHeadOnEndsTheRun()
	{
		Load("Slope");
		Wait(1);
		GameObject rock = Place("Rock", 0);
		Engine.Frame();
		// Dropping from 1.4 units above the rock at 5 down counts as landing on top.
		Find<Player>().transform.position = rock.transform.position + Vector3.up * 1.4f;
		Body.velocity = new Vector2(0, -5);
		Engine.Frame();
		Assert.Equal("Rock Jump", Find<ScoreController>().tricks[0].trickName);
		Body.velocity = new Vector2(30, 0);
		// The rock is 40 ahead at speed 30, about 1.3 s away, so the head-on hit must end the run
		// within 2.5 s.
		Place("Rock", 40);
		Wait(2.5f);
		Assert.True(Find<EndGame>().gameObject.activeSelf);
	}

	[Fact]
	public void RockJumpCoolsDownAndHeadOnEndsTheRun()
	{
		Load("Slope");
		ScoreController score = Find<ScoreController>();
		score.RockJump(Vector3.up, Vector3.up);
		// Inside the cooldown both this jump and the head-on hit below do nothing: one trick, run
		// not over.
		score.RockJump(Vector3.up, Vector3.up);
		score.RockJump(Vector3.up, Vector3.left);
		Assert.Single(score.tricks);
		Assert.False(Find<EndGame>().gameObject.activeSelf);
		// After 1.1 s the cooldown is over, so the head-on hit ends the run.
		Wait(1.1f);
		score.RockJump(Vector3.up, Vector3.left);
		Assert.True(Find<EndGame>().gameObject.activeSelf);
	}

	[Fact]
	public void MeterFillsFromFirstThresholdRaisesAndLowersMultiplierAndDrag()
	{
		Load("Slope");
		ScoreController score = Find<ScoreController>();
		// Before any score the meter already counts towards the threshold at index 1.
		Assert.EndsWith(" / " + score.scoreForMultipliers[1], score.scoreText.text);
		score.AddScore(1200);
		Wait(3);
		Assert.Equal("2", score.multiplierText.text);
		Assert.EndsWith(" / " + score.scoreForMultipliers[2], score.scoreText.text);
		Assert.Equal(score.playerDragAtMultipliers[2], score.playerRB.drag);
		// Losing 400 drops the multiplier and drag back a step, but the total stays at 1200.
		score.AddScore(-400);
		Wait(3);
		Assert.Equal("1", score.multiplierText.text);
		Assert.Equal(score.playerDragAtMultipliers[1], score.playerRB.drag);
		Assert.Equal("1200", score.totalScoreText.text);
	}

	[Fact]
	public void TricksShowOneAtATimeColouredBySignAndLeaveSoonerWhenQueued()
	{
		Load("Slope");
		ScoreController score = Find<ScoreController>();
		score.AddTrick("Rock Jump", 1000);
		score.AddTrick("Bad landing", -500);
		Wait(0.1f);
		TrickDisplay first = score.tricks[0], second = score.tricks[1];
		Assert.True(first.gameObject.activeSelf && !second.gameObject.activeSelf);
		Assert.Equal("Rock Jump", first.nameText.text);
		// Shows the points times the multiplier, here 1.
		Assert.Equal("1000 x 1", first.scoreText.text);
		Assert.Equal(first.positivePoints, first.scoreColor.color);
		Wait(1.5f);
		// Within 1.5 s the first display is destroyed and the queued second one appears.
		Assert.True(first == null && second.gameObject.activeSelf);
		Assert.Equal(second.negativePoints, second.scoreColor.color);
	}

	[Fact]
	public void SlowRiderEndsRunOnceSavingCoinsAndHighScoreAndDoublesCoinsOnce()
	{
		Load("Slope");
		PlayerPref coins = PlayerPref.Create(pKey.Coins, pType.Int), highScore = PlayerPref.Create(pKey.Highscore, pType.Int);
		// Resetting the high score makes 700 a new high score.
		highScore.i = 0;
		int saved = coins.i;
		ScoreController score = Find<ScoreController>();
		EndGame end = Find<EndGame>();
		float coinWidth = end.coinImage.anchorMax.x - end.coinImage.anchorMin.x;
		score.coins = 3;
		score.AddScore(700);
		// Stopping the rider ends the run within 0.5 s, saving the 3 coins once.
		Body.velocity = Vector2.zero;
		Wait(0.5f);
		Assert.True(end.gameObject.activeSelf && Body.velocity.magnitude < 2);
		Assert.Equal("700 Points", end.bigScoreText.text);
		Assert.Equal(saved + 3, coins.i);
		Assert.Equal(700, highScore.i);
		Assert.True(end.newHighScore.activeSelf && !end.noNewHighScore.activeSelf);
		Program.Run("double");
		// The second press must do nothing: 3 coins become 6, not 12.
		Program.Run("double");
		Wait(4);
		Assert.Equal(saved + 6, coins.i);
		Assert.Equal("6", end.coinsText.text);
		// Doubling must not resize the coin image, to 3 decimals.
		Assert.Equal(coinWidth, end.coinImage.anchorMax.x - end.coinImage.anchorMin.x, 3);
		Assert.True(end.coinParticles.particleCount > 0 && end.coinsSlider.value >= end.maxCoinSliderValue);
	}

	[Fact]
	public void ScoreUnderHighScoreShowsFractionAndKeepsHighScore()
	{
		Load("Slope");
		PlayerPref.Create(pKey.Highscore, pType.Int).i = 4000;
		Find<ScoreController>().AddScore(1000);
		EndGame end = Find<EndGame>();
		end.GameOver();
		Assert.Equal("1000 / 4000", end.scoreFrac.text);
		// 1000 / 4000 gives 0.25 on the slider.
		Assert.Equal(0.25f, end.scoreSlider.value);
		// Reads the raw key to check the lower score did not overwrite it.
		Assert.Equal(4000, PlayerPrefs.GetInt("highscore"));
		Assert.True(end.noNewHighScore.activeSelf && !end.newHighScore.activeSelf);
	}

	[Fact]
	public void PauseShowsMenuAndMusicSlowsTimeAndResumeHidesMenu()
	{
		Load("Slope");
		Wait(5);
		PauseMenu menu = Find<PauseMenu>();
		RectTransform panel = Find<NowPlaying>().rectTrans;
		// After 5 s the track panel has slid out to −400 or further.
		Assert.True(panel.anchoredPosition.x <= -400);
		Program.Run("pause");
		Wait(1);
		Assert.True(menu.gameObject.activeSelf && !menu.tricks.activeSelf);
		// One second after pausing, time has slowed below half speed and the panel is back at 0.
		Assert.True(Time.timeScale < 0.5f && panel.anchoredPosition.x == 0);
		Program.Run("resume");
		// Resume restores full speed at once, without waiting frames.
		Assert.Equal(1, Time.timeScale);
		Assert.True(!menu.gameObject.activeSelf && menu.tricks.activeSelf);
		Program.Run("pause");
		Program.Run("menu");
		Assert.Equal("MainMenu", Engine.sceneName);
	}

	[Fact]
	public void VolumesAreSavedOnResumeAndReadByTheNextScene()
	{
		Load("Slope");
		Program.Run("pause");
		Program.Run("music", "0.3");
		Program.Run("fx", "0.6");
		Program.Run("resume");
		// Load set 0.75, so 0.3 can only come from the save on resume.
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("music_volume"));
		Program.Run("pause");
		Program.Run("restart");
		// The restarted scene reads both volumes back.
		Assert.Equal(0.6f, Find<PauseMenu>().FX.volume);
		Assert.Equal(0.3f, Find<NowPlaying>().GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void TrackShowsInPanelThatSlidesInAndOutAndButtonsWork()
	{
		Load("Slope");
		Wait(1);
		NowPlaying music = Find<NowPlaying>();
		Assert.True(music.GetComponent<AudioSource>().isPlaying && music.slider.value > 0);
		Assert.Equal(music.trackPlaying.name, music.uiTitle.text);
		Assert.Equal("by " + music.trackPlaying.artist, music.uiArtist.text);
		Assert.Same(music.trackPlaying.image, music.uiImage.sprite);
		Assert.Equal(0, music.rectTrans.anchoredPosition.x);
		Wait(4);
		// By 5 s the panel has moved past its left offset.
		Assert.True(music.rectTrans.anchoredPosition.x <= -music.leftOffset);
		string title = music.uiTitle.text;
		Program.Run("next");
		Wait(1);
		Assert.NotEqual(title, music.uiTitle.text);
		// A new track slides the panel back in.
		Assert.Equal(0, music.rectTrans.anchoredPosition.x);
		Program.Run("hide");
		Wait(1);
		Assert.True(music.rectTrans.anchoredPosition.x <= -music.leftOffset);
		Program.Run("like");
		Assert.Equal(music.trackPlaying.liked ? music.liked : music.notLiked, music.uiLiked.color);
	}

	[Fact]
	public void TracksPlayOnceBeforeRepeatsMuteLikesPerTrackAndOnePlayerAfterRestart()
	{
		Load("Slope");
		NowPlaying music = Find<NowPlaying>();
		List<string> played = new List<string> { music.trackPlaying.name };
		music.PlayRandomNext();
		played.Add(music.trackPlaying.name);
		music.PlayRandomNext();
		played.Add(music.trackPlaying.name);
		// Holds only if the available tracks are exactly these three names, none repeated.
		Assert.Equal(music.availableTracks.Select(t => t.name).OrderBy(n => n), played.OrderBy(n => n));
		string name = music.trackPlaying.name;
		bool[] liked = music.availableTracks.Select(t => t.liked).ToArray();
		music.ToggleLikeTrack();
		// Only the playing track's liked flag flips.
		Assert.Equal(liked.Select((like, i) => music.availableTracks[i].name == name ? !like : like), music.availableTracks.Select(t => t.liked));
		music.GetComponent<AudioSource>().volume = 0.01f;
		music.PlayRandomNext();
		Wait(1);
		// At volume 0.01 the next track does not play and the mute indicator shows.
		Assert.True(!music.GetComponent<AudioSource>().isPlaying && music.muteIndicator.activeSelf);
		Find<PauseMenu>().Restart();
		Wait(0.1f);
		// After the restart exactly one NowPlaying exists, the same instance, so it survives the
		// reload.
		Assert.Same(music, Engine.objects.Select(go => go.GetComponent<NowPlaying>()).Single(n => n != null));
	}

	[Fact]
	public void SavedValueIsOneIntPerKey()
	{
		PlayerPref coins = PlayerPref.Create(pKey.Coins, pType.Int);
		coins.i = 42;
		// The pref writes straight to PlayerPrefs under "coins", and a second Create reads the
		// same value.
		Assert.Equal(42, PlayerPrefs.GetInt("coins"));
		Assert.Equal(42, PlayerPref.Create(pKey.Coins, pType.Int).i);
		// Reading a float from an Int pref throws.
		Assert.Throws<System.ArgumentException>(() => coins.f);
	}
}
