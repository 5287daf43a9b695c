/*
 * When the player passes a ring level, this recycles a ring, lowers the camera target and adds a
 * point, but only once per level crossed.
 */
using UnityEngine;

public class detectNewLevelCollision : MonoBehaviour
{
	public Transform _transform;
	public SIREN_generationScript_V2 generationScript;
	public SIREN_cameraFollow_V1 cameraScript;
	private SIREN_gameManager_V1 gameManager;
	private float lastY = -3F; // To prevent hitting collider multiple times in a row when player bounces up
	private void Start()
	{
		gameManager = GameObject.FindWithTag("GameManager").GetComponent<SIREN_gameManager_V1>();
	}

	private void OnTriggerEnter(Collider other)
	{
		// The y value must exceed the last scored height by more than 2, so a bounce back through
		// the same trigger is ignored; the first pass needs y above -1.
		if (_transform.localPosition.y > (lastY + 2F))
		{
			lastY = Mathf.Round(_transform.localPosition.y);
			generationScript.RecycleObject();
			cameraScript.AddToY();
			gameManager.AddToScore();
		}
	}
}
