/*
 * Persists across scene loads as the single game manager, holding the score, the saved high score
 * and the pre-tap state. Start marks it DontDestroyOnLoad and renames it. When scene 0 loads
 * again, it destroys that scene's fresh GameManager object, shows an ad and re-binds to the new UI
 * through PseudoStart. PreTap starts a run on the first tap after binding and reloads the scene on
 * any later tap, and GameOver reactivates the pre-tap detector. It also initializes the Facebook
 * SDK and stops time while that SDK hides the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class SIREN_gameManager_V1 : MonoBehaviour {

  public int score;

  Text scoreText;
  Text highScoreText;

  GameObject preTapObject;

  public bool preTap = true;
  bool firstPreTap = true;

  void OnLevelWasLoaded(int level) {
    if (level == 0 && name == "gameManagerDDOL") {
      DestroyImmediate(GameObject.Find("GameManager"));
      if(Heyzap.HZVideoAd.IsAvailable()) {
          Heyzap.HZVideoAd.Show();
      } else {
          Heyzap.HZInterstitialAd.Show();
      }
      PseudoStart();
    }
  }

  void Start() {
    DontDestroyOnLoad(gameObject);
    name = "gameManagerDDOL";
    PseudoStart();

    Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
    Heyzap.HZVideoAd.Fetch();
    var bannerOptions = new Heyzap.HZBannerShowOptions();
    bannerOptions.Position = "bottom";
    Heyzap.HZBannerAd.ShowWithOptions(bannerOptions);
  }

  void PseudoStart() {
    preTap = true;
    // Text references are looked up by object name on each call, since the previous scene's
    // objects are gone after a reload.
    scoreText = GameObject.Find("scoreText").GetComponent<Text>();
    highScoreText = GameObject.Find("highScoreText").GetComponent<Text>();

    scoreText.text = "" + score;
    highScoreText.text = "" + PlayerPrefs.GetInt("HighScore");

    firstPreTap = true;
    preTapObject = GameObject.Find("detectPreTap");
  }

  public void PreTap() {
    if (firstPreTap) {
      // Setting -1 and then incrementing shows 0 through the same update path that refreshes the
      // score text.
      score = -1;
      AddToScore();
      firstPreTap = false;
    } else {
      SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    preTap = false;
  }

  public void AddToScore() {
    score++;
    scoreText.text = "" + score;

    if (score > PlayerPrefs.GetInt("HighScore")) {
      PlayerPrefs.SetInt("HighScore", score);
      highScoreText.text = "" + score;
    }
  }

  public void GameOver() {
    preTapObject.SetActive(true);
  }

  // Awake function from Unity's MonoBehavior
  void Awake ()
    {
        if (!FB.IsInitialized) {
            FB.Init(InitCallback, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback ()
    {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity (bool isGameShown)
    {
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

}
