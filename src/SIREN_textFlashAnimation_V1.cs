/*
 * Plays a flash each time the object is enabled. The font grows from 0 toward 512, and once it
 * passes 192 the alpha eases toward zero with a factor eight times the growth factor. The object
 * disables itself when alpha reaches 0.05 or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class SIREN_textFlashAnimation_V1 : MonoBehaviour {

  public Text flashText;

  float colorScale = 1;
  float speed = 1;

  void OnEnable() {
    colorScale = 1;
    flashText.fontSize = 0;
    flashText.color = new Color(0.1f, 0.1f, 0.2f, 1f);
  }

  // Update is called once per frame
  void Update () {
    flashText.fontSize = (int)Mathf.Round(Mathf.Lerp(flashText.fontSize, 512, speed/2 * Time.deltaTime));

    if (flashText.fontSize > 192) {
      colorScale = Mathf.Lerp(colorScale, 0, speed * 4 * Time.deltaTime);
      flashText.color = new Color(0.1f, 0.1f, 0.2f, colorScale);

      if (colorScale <= 0.05f) {
        gameObject.SetActive(false);
      }
    }
  }
}
