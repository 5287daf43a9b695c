/*
 * Steers the game by horizontal drag. While alive, the drag distance as a fraction of screen
 * width, added to the total from earlier drags, rotates the environment rigidbody by 270 degrees
 * per full screen width. Gravity is set upward, the environment's speed is capped at 10 in
 * FixedUpdate, and any collision sets its velocity to 9 downward. Entering a "Death Chunk" trigger
 * ends play once, making the environment kinematic and calling the game manager's GameOver. R
 * reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SIREN_playerControls_V1 : MonoBehaviour {

  public bool alive = true;
  int dir;

  public Transform _transform;
  public Transform _environment;
  public Rigidbody environmentRb;

  float maxSpeed = 10;

  float firstXPos;
  float xFingerDistScreenPercent;
  float compoundingPercent;

  public Transform _cylinder;

  public Transform _resourcesWrapper;

  public SIREN_cameraFollow_V1 cameraScript;

  public bool loadDeathChunks;

  SIREN_gameManager_V1 gameManager;

  IEnumerator WaitTilLoadDeathChunks() {
    yield return new WaitForSeconds(1f);
      loadDeathChunks = true;
  }

  void Update() {
    if (alive) {
      if (Input.GetMouseButtonDown(0)) {
        firstXPos = Input.mousePosition.x;
        xFingerDistScreenPercent = 0;
      } else if (Input.GetMouseButtonUp(0)) {
        compoundingPercent += xFingerDistScreenPercent;
      } else if (Input.GetMouseButton(0)) {
        // For example, dragging from x 800 to 400 on an 800-wide screen gives 0.5, a 135 degree
        // turn; releasing adds that to compoundingPercent, so the next drag starts from there.
        xFingerDistScreenPercent = (firstXPos - Input.mousePosition.x) / Screen.width;
        environmentRb.MoveRotation(Quaternion.Euler(0, (xFingerDistScreenPercent + compoundingPercent) * 270, 0));
      }
    }

    if (Input.GetKeyDown(KeyCode.R)) {
      SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    _resourcesWrapper.localPosition = new Vector3(_environment.localPosition.x, _resourcesWrapper.localPosition.y, _environment.localPosition.z);
  }

  void FixedUpdate() {
    if (environmentRb.velocity.magnitude > maxSpeed) {
      environmentRb.velocity = environmentRb.velocity.normalized * maxSpeed;
    }
  }

  void Start() {
    Physics.gravity = new Vector3(0, 30, 0);
    gameManager = GameObject.FindWithTag("GameManager").GetComponent<SIREN_gameManager_V1>();
    StartCoroutine(WaitTilLoadDeathChunks());
  }

  void OnCollisionEnter(Collision col) {
    environmentRb.velocity = Vector3.up * -6 * 1.5f;
  }

  void OnTriggerEnter(Collider other) {
    if (other.tag == "Death Chunk") {
      if (alive) {
        alive = false;
        environmentRb.isKinematic = true;
        gameManager.GameOver();
      }
    }
  }

  IEnumerator RestartGame() {
    yield return new WaitForSeconds(1f);
    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
  }
}
