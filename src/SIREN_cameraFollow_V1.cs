/*
 * While the player lives, keeps the camera tilted above the environment and eases its height
 * toward a target that drops 3 units per level, moving at 10 units per second.
 */
using UnityEngine;

public class SIREN_cameraFollow_V1 : MonoBehaviour {

    public Transform _camera;
    public Transform _environment;
    public Transform _player;
    public SIREN_playerControls_V1 playerScript;
    private float yPos;
    private float newYPos;

	private void LateUpdate()
    {
        if (playerScript.alive == true)
        {
            _camera.rotation = Quaternion.Euler(22.5F, 0F, 0F);
            newYPos = Mathf.MoveTowards(newYPos, yPos, 10F * Time.deltaTime);
            _camera.position = new Vector3(0F, _environment.position.y + 4.25F + newYPos, -10F );
        }
	}

    public void AddToY()
    {
        yPos -= 3F;
    }
}
