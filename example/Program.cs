// The start: it does the engine's part for the game's one scene. It builds the scene in code, runs
// frames of 1/60 s and turns each command from standard input into input, contacts or time, then
// prints one status line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Hosts the game for the console and for tests. It keeps the handles that Run and Status read,
/// while all scene state lives in the engine's static lists, so each new Game resets whatever an
/// earlier one left.
/// </summary>
public class Game {
  /// <summary>
  /// One frame's length. Run's wait turns seconds into frames with it, so 1.1 s is 66 frames.
  /// </summary>
  public const float Step = 1f / 60;
  public Transform environment, camera;
  public GameObject overlay, flash;
  public SIREN_playerControls_V1 player;
  public SIREN_generationScript_V2 generator;
  // What the ball can touch; each stands for every collider of its tag.
  public Collider level, chunk, spike;

  /// <summary>
  /// LoadScene only marks "Main" as pending. The first frame then builds the scene at its end and
  /// gives Awake and OnEnable, and the second frame gives every script its Start, so the game is
  /// ready when the constructor returns.
  /// </summary>
  public Game() {
    Engine.Reset();
    Engine.AddScene("Main", Build);
    SceneManager.LoadScene("Main");
    Frames(2);
  }

  /// <summary>
  /// The tag is set before the parent and the parent before SetActive. An object that is already
  /// active gets no Awake from SetActive(true), so scripts wake only when the load enables the
  /// built roots.
  /// </summary>
  static GameObject Make(string name, Transform parent = null, bool active = true, string tag = "Untagged") {
    var g = new GameObject(name) { tag = tag };
    g.transform.parent = parent;
    g.SetActive(active);
    return g;
  }

  /// <summary>
  /// Prefab takes the object out of the scene, so Find and the frame loop never see it. The
  /// returned collider serves only as the argument of Run's pass, chunk and crash messages.
  /// </summary>
  static Collider Contact(string tag) {
    var g = Make(tag, tag: tag);
    Engine.Prefab(g);
    return g.AddComponent<BoxCollider>();
  }

  /// <summary>
  /// The engine calls this while it loads "Main", so every root made here is enabled only after the
  /// whole scene exists and all the references below are set.
  /// </summary>
  void Build() {
    Make("GameManager", tag: "GameManager").AddComponent<SIREN_gameManager_V1>();
    Make("adScript").AddComponent<SIREN_adScript_V1>();
    Make("scoreText").AddComponent<Text>();
    Make("highScoreText").AddComponent<Text>();
    flash = Make("flashText");
    flash.AddComponent<SIREN_textFlashAnimation_V1>().flashText = flash.AddComponent<Text>();

    overlay = Make("detectPreTap");
    var preTap = overlay.AddComponent<SIREN_detectPreTap_V1>();
    preTap.goLeftIcon = Make("goLeftIcon", overlay.transform);
    preTap.goRightIcon = Make("goRightIcon", overlay.transform);
    var tapToContinue = Make("tapToContinue", overlay.transform, false);
    preTap._tapToContinue = tapToContinue.transform;
    preTap.tapToContinueText = tapToContinue.AddComponent<Text>();

    var env = Make("Environment");
    environment = env.transform;
    var body = env.AddComponent<Rigidbody>();
    var cylinder = Make("cylinder", environment);
    var platform = Make("platform", environment);
    var wrapper = Make("resourcesWrapper");
    var trail = Make("trail");
    var fractured = Make("fracturedPlayer", null, false);

    camera = Make("Main Camera").transform;
    var follow = camera.gameObject.AddComponent<SIREN_cameraFollow_V1>();

    // The ring prefab has twelve segments, each with an inactive twin tagged "Death Chunk" that
    // Ring shows as x when it is active.
    var ring = Make("ring");
    var helix = ring.AddComponent<helixObstacleScript>();
    helix.children = new GameObject[12];
    helix._children = new Transform[12];
    helix.childDeathChunks = new GameObject[12];
    for (int i = 0; i < 12; i++) {
      helix.children[i] = Make("segment" + i, ring.transform);
      helix._children[i] = helix.children[i].transform;
      helix.childDeathChunks[i] = Make("deathChunk" + i, ring.transform, false, "Death Chunk");
      helix.childDeathChunks[i].AddComponent<BoxCollider>();
    }
    // The ring is taken out of the scene so that only the generator's copies appear. Instantiate
    // points each copy's arrays at that copy's own children.
    Engine.Prefab(ring);
    (level, chunk, spike) = (Contact("Add To Score"), Contact("Death Chunk"), Contact("Collision Death"));

    generator = Make("generator").AddComponent<SIREN_generationScript_V2>();
    generator._transform = generator.transform;
    generator.objectPrefab = ring;
    // Rings are laid 3 units apart going down, and the tests expect the first three at -3, -6 and
    // -9.
    generator.distanceBetween = -3;
    generator._lastObject = platform.transform;
    generator._environment = environment;

    var ball = Make("SIREN_player");
    ball.transform.position = new Vector3(0, 1, -2);
    player = ball.AddComponent<SIREN_playerControls_V1>();
    player._transform = ball.transform;
    player._environment = environment;
    player.environmentRb = body;
    player._cylinder = cylinder.transform;
    player._resourcesWrapper = wrapper.transform;
    player.cameraScript = follow;
    var death = ball.AddComponent<SIREN_collisionDeathScript_V1>();
    death._transform = ball.transform;
    death._fracturedPlayer = fractured.transform;
    death.preTapObject = overlay;
    death.effectToDisable = new[] { trail };
    death.deathPanSpeed = 2;
    death._camera = camera;
    death.deathPanTargetPos = new Vector3(0, 2, -4);
    death.deathpanTargetRotV3 = new Vector3(20, 0, 0);
    var levels = ball.AddComponent<detectNewLevelCollision>();
    levels._transform = environment;
    levels.generationScript = generator;
    levels.cameraScript = follow;
    ball.AddComponent<MeshRenderer>();
    ball.AddComponent<BoxCollider>();

    follow._camera = camera;
    follow._environment = environment;
    follow._player = ball.transform;
    follow.playerScript = player;
  }

  public void Frames(int count) {
    for (int i = 0; i < count; i++) Engine.Frame(Step);
  }

  /// <summary>
  /// Input is set before the frame runs, so that frame's GetMouseButtonDown sees the press, and
  /// EndFrame then records the button as held.
  /// </summary>
  void Pointer(bool down, float x, float y) {
    Input.button = down;
    Input.mousePosition = new Vector3(x, y, 0);
    Frames(1);
  }

  // Press and release at a screen point; a drag moves dx pixels in a frame between the two.
  public void Touch(float x, float y, float dx = 0) {
    Pointer(true, x, y);
    // A zero dx skips the move frame, so a tap takes two frames and a drag takes three.
    if (dx != 0) Pointer(true, x + dx, y);
    Pointer(false, x + dx, y);
  }

  /// <summary>
  /// Runs one command and answers with the status line. An unknown command gets only the
  /// unknown-command text, and so does a line of spaces, which has no first word.
  /// </summary>
  public string Run(string line) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Invariant culture keeps "1.5" a number on any machine locale. A missing or malformed
    // argument throws.
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    switch (words.FirstOrDefault()) {
      case "tap": Touch(540, 960); break;
      case "drag": Touch(540, 960, Number(1)); break;
      // Seconds are rounded to whole frames: 0.3 s becomes 18 frames, and less than half a frame
      // runs none.
      case "wait": Frames((int)MathF.Round(Number(1) / Step)); break;
      // The contact commands call the ball's handlers directly, with the matching prefab collider
      // or an empty Collision, and run no frame.
      case "pass": player.gameObject.SendMessage("OnTriggerEnter", level); break;
      case "bounce": player.gameObject.SendMessage("OnCollisionEnter", new Collision()); break;
      case "chunk": player.gameObject.SendMessage("OnTriggerEnter", chunk); break;
      case "crash": player.gameObject.SendMessage("OnTriggerEnter", spike); break;
      // R is held for one frame, so GetKeyDown is true once, then released for one frame so that a
      // later r counts again.
      case "r": Input.keys.Add(KeyCode.R); Frames(1); Input.keys.Clear(); Frames(1); break;
      case "click": Touch(Number(1), Number(2)); break;
      case "reward": GameObject.Find("adScriptDDOL").GetComponent<SIREN_adScript_V1>().ShowIncentivizedAd(); break;
      default: return "unknown command: " + line;
    }
    return Status();
  }

  /// <summary>
  /// Lists only the active pool rings, in pool order.
  /// </summary>
  public string Status() {
    var rings = generator.objectPool.Where(g => g.activeSelf).Select(Ring);
    // A turn θ about Y gives y = sin(θ/2) and w = cos(θ/2), so Atan2 yields θ/2 in radians and
    // 360/π converts that to θ in degrees. For example, y = sin(-37.5°) gives turn -75.
    float turn = 360 / MathF.PI * MathF.Atan2(environment.rotation.y, environment.rotation.w);
    return FormattableString.Invariant(
      $"score {Shown("scoreText")} | high {Shown("highScoreText")} | alive {player.alive} | tower {environment.position.y:0.00} turn {turn:0} | camera {camera.position.y:0.00} | overlay {overlay.activeSelf} | flash {flash.activeSelf} | rings {string.Join(" ", rings)}");
  }

  // The text that a named object shows.
  public static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

  // A ring's segments: # solid, . gap, x death chunk.
  public static string Ring(GameObject ring) {
    var h = ring.GetComponent<helixObstacleScript>();
    // The death chunk is checked first, so x shows even where the segment is also active.
    return string.Concat(Enumerable.Range(0, 12).Select(i => h.childDeathChunks[i].activeSelf ? 'x' : h.children[i].activeSelf ? '#' : '.'));
  }

  /// <summary>
  /// Prints the launch status, then one status for each non-blank input line until standard input
  /// ends.
  /// </summary>
  public static void Main() {
    var game = new Game();
    Console.WriteLine(game.Status());
    for (string line; (line = Console.ReadLine()) != null;)
      if (line.Trim() != "") Console.WriteLine(game.Run(line));
  }
}
