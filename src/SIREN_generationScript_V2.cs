/*
 * Builds a vertical course of prefab copies, each placed distanceBetween above the last one,
 * stored in objectPool and parented to _environment. Start places three copies. RecycleObject
 * reuses the first inactive pool entry, giving it a random yaw and moving it above _lastObject. If
 * the scan reaches the last entry without finding an inactive one, it instantiates a new copy
 * instead. Active entries passed over during the scan are deactivated once their world y exceeds
 * 7.5, so later calls can reuse them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SIREN_generationScript_V2 : MonoBehaviour {


  public Transform _transform;

  public GameObject objectPrefab;

  public float distanceBetween;

  public List<GameObject> objectPool = new List<GameObject>();

  public Transform _lastObject;

  public Transform _environment;

  void Start() {
    InitializeCourse();
  }

  public void InitializeCourse() {
    for (int i = 0; i < 3; i++) {
      PlaceNewObject();
    }
  }

  public void RecycleObject() {
    for (int i = 0; i < objectPool.Count; i ++) {
      if (!objectPool[i].activeSelf) {
        // X and z are zero in the parent's space, so recycled pieces stay centered in
        // _environment.
        _transform.localPosition = new Vector3(0, _lastObject.localPosition.y + distanceBetween, 0);

        objectPool[i].transform.localPosition = _transform.localPosition;
        objectPool[i].transform.rotation = new Quaternion(objectPool[i].transform.rotation.x, Random.rotation.y, objectPool[i].transform.rotation.z, objectPool[i].transform.rotation.w);
        objectPool[i].SetActive(true);

        _lastObject = objectPool[i].transform;

        break;
      } else if (objectPool.Count - 1 == i) {

        PlaceNewObject();
        break;
      }

      if (objectPool[i].transform.position.y > 7.5f) {
        objectPool[i].SetActive(false);
      }
    }

  }

  void PlaceNewObject() {

    _transform.localPosition = new Vector3(_environment.position.x, _lastObject.position.y + distanceBetween, _environment.position.z);

    GameObject newObject = Instantiate(objectPrefab, _transform.localPosition, new Quaternion(objectPrefab.transform.rotation.x, Random.rotation.y, objectPrefab.transform.rotation.z, objectPrefab.transform.rotation.w));

    objectPool.Add(newObject);
    newObject.transform.parent = _environment;

    _lastObject = newObject.transform;
  }

}
