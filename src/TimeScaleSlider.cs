/*
 * Maps a five-position slider onto Time.timeScale and a static pause flag, and turns camera
 * movement off from mouse press to release on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScaleSlider : MonoBehaviour//ползунок управления скоростью в игре
{
    private Slider slider;

    private CamController cc;

    public GameObject pause;

    public static bool isPause;

    private void Start()
    {
        cc = FindObjectOfType<CamController>();
    }

    public void onValueChanged()
    {
        // Looked up on first use, so onValueChanged works even if it fires before Start.
        if (slider == null)
        {
            slider = GetComponent<Slider>();
        }
        // Positions 0 to 4 give time scales 0, 0.5, 1, 2 and 3. Only position 0 sets isPause and
        // shows the pause object; any other value changes nothing.
        switch ((int)slider.value)
        {
            case 0:
                Time.timeScale = 0f;
                isPause = true;
                pause.SetActive(true);
                break;
            case 1:
                Time.timeScale = 0.5f;
                isPause = false;
                pause.SetActive(false);
                break;
            case 2:
                Time.timeScale = 1f;
                isPause = false;
                pause.SetActive(false);
                break;
            case 3:
                Time.timeScale = 2f;
                isPause = false;
                pause.SetActive(false);
                break;
            case 4:
                Time.timeScale = 3f;
                isPause = false;
                pause.SetActive(false);
                break;
        }
    }

    private void OnMouseDown()
    {
        cc.canMoveCam = false;
    }

    private void OnMouseUp()
    {
        cc.canMoveCam = true;
    }
}
