using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the game anew: the example's scene, run by the engine stand-in's frames.
public class GameTests {
  readonly StringWriter console = new StringWriter();
  Game game;

  /// <summary>
  /// The prefs file is moved to a temporary path and deleted before launch, so the game starts with
  /// no saved high score. Console output is captured from the launch on.
  /// </summary>
  public GameTests() {
    PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
    File.Delete(PlayerPrefs.path);
    Console.SetOut(console);
    game = new Game();
  }

  /// <summary>
  /// The manager is found by tag, so the lookup follows the kept manager across restarts even after
  /// it has been renamed.
  /// </summary>
  static SIREN_gameManager_V1 Manager => GameObject.FindWithTag("GameManager").GetComponent<SIREN_gameManager_V1>();
  Rigidbody Body => game.environment.GetComponent<Rigidbody>();
  /// <summary>
  /// The camera height is measured from the tower, which itself moves.
  /// </summary>
  float CameraOffset => game.camera.position.y - game.environment.position.y;

  void Play(params string[] commands) {
    foreach (var c in commands) game.Run(c);
  }

  [Fact]
  public void LaunchKeepsTheManagerShowsTheSavedHighScoreStartsTheSdksAndLaysThreeRings() {
    // The score is saved before a second launch, which must read it.
    PlayerPrefs.SetInt("HighScore", 7);
    game = new Game();
    Assert.Equal("gameManagerDDOL", Manager.name);
    Assert.Equal(("0", "7"), (Game.Shown("scoreText"), Game.Shown("highScoreText")));
    Assert.True(FB.IsInitialized);
    foreach (var line in new[] { "Facebook: app activated", "HZVideoAd fetched", "banner shown at bottom" })
      Assert.Contains(line, console.ToString());
    Assert.Equal(new[] { -3f, -6f, -9f }, game.generator.objectPool.Select(r => r.transform.localPosition.y));
  }

  [Fact]
  public void FirstTapHidesTheOverlayAndStartsTheScoreAtZero() {
    Manager.score = 5;
    Play("tap");
    Assert.False(game.overlay.activeSelf);
    Assert.Equal("0", Game.Shown("scoreText"));
  }

  [Fact]
  public void DragsTurnTheTowerByTheirShareOfTheScreenWidthAddingUp() {
    Play("drag 200");
    // The two drags add up to 300 px, which is 5/18 of the 1080 px width, and the expected -75
    // degrees is that share of 270.
    Assert.Contains("turn -75", game.Run("drag 100"));
  }

  [Fact]
  public void BouncePushesTheTowerDownAndGravityPullsItUpToTheSpeedCap() {
    Play("bounce");
    Assert.Equal(-9f, Body.velocity.y);
    game.Frames(1);
    // One frame adds 0.5 to -9, which means an upward gravity of 30 per second squared. Two
    // seconds later the speed sits at its cap near 10.
    Assert.Equal(-8.5f, Body.velocity.y, 3);
    game.Frames(120);
    Assert.InRange(Body.velocity.magnitude, 10f, 10.5f);
  }

  [Fact]
  public void PassingALevelScoresOnceSavesTheHighScoreLowersTheCameraAndLaysARing() {
    // The second pass of the same level must not score again.
    Play("tap", "pass", "pass");
    Assert.Equal(("1", 1), (Game.Shown("scoreText"), PlayerPrefs.GetInt("HighScore")));
    Assert.Equal(-12f, game.generator.objectPool[3].transform.localPosition.y, 3);
    Play("wait 1.1");
    Assert.Equal(1.25f, CameraOffset, 3);
  }

  [Fact]
  public void RingsRisenAboveTheTopAreHiddenThenRecycledBelowTheLast() {
    // Two passes with time between them raise the first rings past the top. Ring 1 stays hidden,
    // while ring 0 returns at -15, below the -12 ring laid by the first pass.
    Play("tap", "wait 2", "pass", "wait 1", "pass");
    Assert.False(game.generator.objectPool[1].activeSelf);
    Assert.True(game.generator.objectPool[0].activeSelf);
    Assert.Equal(-15f, game.generator.objectPool[0].transform.localPosition.y, 3);
  }

  [Fact]
  public void TheFirstLevelScoresOnlyWithTheTowerAboveMinusOne() {
    // The bounce and 0.3 s of frames carry the tower below -1 before the pass, so the pass scores
    // nothing.
    Play("tap", "bounce", "wait 0.3", "pass");
    Assert.Equal("0", Game.Shown("scoreText"));
  }

  [Fact]
  public void TheHighScoreIsWrittenOnlyWhenBeaten() {
    PlayerPrefs.SetInt("HighScore", 5);
    game = new Game();
    Play("tap", "pass");
    Assert.Equal((5, "5"), (PlayerPrefs.GetInt("HighScore"), Game.Shown("highScoreText")));
  }

  [Fact]
  public void EachEnableOpensOneOfThreeGapsAndPutsDeathChunksOnlyOnSolidSegmentsAfterASecond() {
    // The seed makes the counts, and the rounding below, repeatable.
    UnityEngine.Random.InitState(1);
    var ring = game.generator.objectPool[0];
    var gaps = new[] { "...#########", "####..####..", "..##..##..##" }.ToDictionary(g => g, g => 0);
    int chunks = 0;
    for (int i = 0; i < 1000; i++) {
      // Halfway through, over a second passes, and only after that may an enable show chunks, at
      // most two of them.
      if (i == 500) Play("wait 1.1");
      ring.SetActive(false);
      ring.SetActive(true);
      var shown = Game.Ring(ring);
      int count = shown.Count(c => c == 'x');
      Assert.InRange(count, 0, i < 500 ? 0 : 2);
      chunks += count;
      // Chunks are turned back into # so each layout is counted whatever chunks it holds. A chunk
      // on a gap would form an unknown key and throw.
      gaps[shown.Replace('x', '#')]++;
    }
    // Rounding to the nearest 50 checks that the layouts come in shares near 60, 30 and 10 percent
    // of the 1000 enables.
    Assert.Equal(new[] { 600, 300, 100 }, gaps.Values.Select(n => (int)Math.Round(n / 50.0) * 50));
    Assert.NotEqual(0, chunks);
  }

  [Fact]
  public void DeathChunkCapAndOddsRiseWithTheScoreFromTheThirdEnableOnAndStay() {
    var helix = game.generator.objectPool[0].GetComponent<helixObstacleScript>();
    // Reads the ring's private cap and odds after each enable.
    object Field(string name) => typeof(helixObstacleScript).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helix);
    (int, float) Enable(int score) {
      Manager.score = score;
      helix.gameObject.SetActive(false);
      helix.gameObject.SetActive(true);
      return ((int)Field("maxDeathChunks"), (float)Field("chanceOfDeathChunk"));
    }
    // The expected pairs show the cap reaching 3 only at the third enable, and neither value
    // falling when the score later drops.
    Assert.Equal((2, 0.125f), Enable(160));
    Assert.Equal((2, 0.1875f), Enable(120));
    Assert.Equal((3, 0.1875f), Enable(60));
    Assert.Equal((3, 0.25f), Enable(150));
    Assert.Equal((3, 0.25f), Enable(0));
  }

  [Fact]
  public void CameraTiltsAndEasesTowardItsTargetOnlyWhileTheBallLives() {
    // sin(11.25°) is the x of a 22.5° turn about X, so the camera starts tilted by 22.5 degrees.
    Assert.Equal(MathF.Sin(22.5f * MathF.PI / 360), game.camera.rotation.x, 5);
    Play("tap", "pass");
    game.Frames(1);
    // One frame after the pass, the offset is 4.25 less 10/60, which is one frame's move at 10
    // units a second.
    Assert.Equal(4.25f - 10f / 60, CameraOffset, 3);
    Play("chunk");
    var held = game.camera.position;
    game.Frames(30);
    Assert.Equal(held, game.camera.position);
  }

  [Fact]
  public void DeathChunkKillsFreezesTheTowerAndFadesInTapToContinue() {
    Play("tap", "chunk", "wait 1");
    Assert.False(game.player.alive);
    Assert.True(Body.isKinematic && game.overlay.activeSelf);
    // Find skips inactive objects, so both icons must be hidden.
    Assert.Null(GameObject.Find("goLeftIcon") ?? GameObject.Find("goRightIcon"));
    var tapToContinue = GameObject.Find("tapToContinue");
    Assert.Equal(0.5f, tapToContinue.GetComponent<Text>().color.a, 3);
    Assert.NotEqual(1f, tapToContinue.transform.localScale.x);
  }

  [Fact]
  public void CrashShowsTheFracturedBallHidesTheBallStopsEffectsAndPansTheCamera() {
    Play("tap", "crash");
    var ball = game.player.gameObject;
    // The fractured ball takes the ball's exact place.
    Assert.Equal(ball.transform.position, GameObject.Find("fracturedPlayer").transform.position);
    Assert.False(ball.GetComponent<MeshRenderer>().enabled || ball.GetComponent<BoxCollider>().enabled);
    Assert.Null(GameObject.Find("trail"));
    Assert.True(game.overlay.activeSelf);
    game.Frames(1);
    // One frame of the death pan already moves the camera past -10 in z.
    Assert.True(game.camera.position.z < -10);
  }

  [Fact]
  public void RestartKeepsTheManagerAndAdsShowsAVideoThenAnInterstitialAndStartsAgainAtZero() {
    Play("tap", "pass", "chunk");
    var (manager, environment) = (Manager, game.environment);
    Play("tap");
    Assert.Same(manager, Manager);
    Assert.NotSame(environment, game.environment);
    // After the restart, no active object keeps the names GameManager or adScript, while Manager
    // still finds the kept manager by its tag.
    Assert.Null(GameObject.Find("GameManager") ?? GameObject.Find("adScript"));
    // The last score stays shown after the restart until the next tap sets it to 0.
    Assert.Equal("1", Game.Shown("scoreText"));
    // The video and the interstitial must appear as consecutive console lines.
    Assert.Contains("HZVideoAd shown\nHeyzap: HZInterstitialAd shown", console.ToString());
    Play("tap");
    Assert.Equal("0", Game.Shown("scoreText"));
    environment = game.environment;
    // The r key restarts the game too.
    Play("r");
    Assert.NotSame(environment, game.environment);
  }

  [Fact]
  public void AdButtonsShowTheirAdsAndAMissingRewardedAdIsSaidSo() {
    // Clicks count y from the bottom, so 1088, 832 and 576 land on GUI rects at top-based y 832,
    // 1088 and 1344. Showing an ad uses it up, so the reward that follows finds none.
    Play("click 540 1088", "click 540 832", "click 540 576", "reward");
    foreach (var line in new[] { "HZInterstitialAd shown", "HZVideoAd shown", "HZIncentivizedAd shown", "Incentivized ad is unavailable." })
      Assert.Contains(line, console.ToString());
  }

  [Fact]
  public void FlashTextGrowsFadesOncePast192AndHides() {
    var text = game.flash.GetComponent<Text>();
    // 30 frames is half a second, so the later checks come at 1.25 and 2.25 seconds.
    game.Frames(30);
    Assert.True(text.fontSize is > 0 and <= 192 && text.color.a == 1);
    game.Frames(45);
    Assert.True(text.fontSize > 192 && text.color.a < 1);
    game.Frames(60);
    Assert.False(game.flash.activeSelf);
  }
}
