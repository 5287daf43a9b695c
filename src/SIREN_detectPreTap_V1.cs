/*
 * Runs the tap-to-start overlay: any mouse or touch press forwards to the game manager's PreTap
 * and hides this object. On every enable after the first, the direction icons are swapped for a
 * pulsing, fading-in "tap to continue" prompt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SIREN_detectPreTap_V1 : MonoBehaviour {

  public GameObject goLeftIcon;
  public GameObject goRightIcon;

  public Transform _tapToContinue;

  public Text tapToContinueText;

  SIREN_gameManager_V1 gameManager;

  bool firstEnable = true;

  float pingPongScale;
  float colorScale;

  void Start() {
    gameManager = GameObject.FindWithTag("GameManager").GetComponent<SIREN_gameManager_V1>();
  }

  void OnEnable() {
    if (firstEnable) {
      firstEnable = false;
    } else {
      goLeftIcon.SetActive(false);
      goRightIcon.SetActive(false);
      _tapToContinue.gameObject.SetActive(true);
    }
  }

  void Update() {
    if (Input.GetMouseButtonDown(0)) {
      gameManager.PreTap();
      gameObject.SetActive(false);
    }

    if (_tapToContinue.gameObject.activeSelf) {
      // Scale swings between 1 and 1.35 over a period of about 2.1 seconds, while alpha rises by
      // 0.5 per second and reaches full after 2 seconds.
      pingPongScale = 1f + (0.175f + Mathf.Sin(3 * Time.time) * 0.175f);
      _tapToContinue.localScale = new Vector2(pingPongScale, pingPongScale);
      colorScale = Mathf.MoveTowards(colorScale, 1f, 0.5f * Time.deltaTime);
      tapToContinueText.color = new Color(1, 1, 1, colorScale);
    }
  }
}
