/*
 * Handles the player's death when it enters a trigger tagged "Collision Death". It swaps the
 * player for a fractured copy at the same pose, disables the listed effect objects, hides the
 * player's mesh and collider, and shows the pre-tap prompt. It also starts a camera pan, which
 * LateUpdate runs each frame. The pan eases the camera from its local pose at death toward that
 * pose shifted by deathPanTargetPos and turned by deathpanTargetRotV3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SIREN_collisionDeathScript_V1 : MonoBehaviour {

  public Transform _transform;

  public Transform _fracturedPlayer;

  public GameObject preTapObject;

  public GameObject[] effectToDisable;

  public float deathPanSpeed;

  bool deathCameraPan;

  Vector3 cameraDeathPos;
  Quaternion cameraDeathRot;

  public Transform _camera;

  public Vector3 deathPanTargetPos;
  public Vector3 deathpanTargetRotV3;

  Quaternion deathpanTargetRot;

  void OnTriggerEnter(Collider other) {
    if (other.tag == "Add To Score") {

    }
    else if (other.tag == "Collision Death") {
      // The start pose is captured once, so the pan target stays fixed while the camera moves.
      cameraDeathPos = _camera.localPosition;
      cameraDeathRot = _camera.localRotation;
      deathpanTargetRot = Quaternion.Euler(deathpanTargetRotV3);
      deathCameraPan = true;

      _fracturedPlayer.localPosition = _transform.position;
      _fracturedPlayer.localRotation = _transform.rotation;

      StopMovingObjects();
      _fracturedPlayer.gameObject.SetActive(true);
      MakePlayerInvisible();
      preTapObject.SetActive(true);
    }
  }

  void MakePlayerInvisible() {
    GetComponent<MeshRenderer>().enabled = false;
    GetComponent<BoxCollider>().enabled = false;
  }

  void StopMovingObjects() {
    for (int i = 0; i < effectToDisable.Length; i ++) {
      effectToDisable[i].SetActive(false);
    }
  }

  void LateUpdate() {
    if (deathCameraPan) {
      // Lerp with a per-frame factor closes a fixed share of the remaining gap each frame; a
      // factor of 1 or more (for example speed 60 at 60 fps) snaps straight to the target.
      _camera.localPosition = Vector3.Lerp(_camera.localPosition, new Vector3(cameraDeathPos.x + deathPanTargetPos.x, cameraDeathPos.y + deathPanTargetPos.y, cameraDeathPos.z + deathPanTargetPos.z), deathPanSpeed * Time.deltaTime);
      _camera.localRotation = Quaternion.Lerp(_camera.localRotation, cameraDeathRot * deathpanTargetRot, deathPanSpeed * Time.deltaTime);
    }
  }
}
