/*
 * Shows and applies the day/night setting stored in PlayerPrefs under "lighting", which defaults
 * to on. SetState updates the icon and text and switches the colour correction components.
 * SwitchState flips the stored value and then reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightingButton : MonoBehaviour
{

    public Image icon;
    public Text text;
    public Text line2;

    public Sprite onSprite;
    public Sprite offSprite;

    void OnEnable()
    {
        SetState();
    }

    void Awake()
    {
        SetState();
    }

    void SetState()
    {
        if (PlayerPrefsX.GetBool("lighting", true))
        {
            icon.sprite = onSprite;
            text.text = "DAY/NIGHT CYCLE: ON";
            line2.text = "DISABLING IMPROVES PERFORMANCE";
            
            ColorCorrectionManager.Instance.cc.enabled = true;
            // The map's colour correction stays off on the challenge and infinite mountains even
            // while the setting is on.
            if (!MapSpawner.Instance.challengeMountainActive && !MapSpawner.Instance.infiniteMountainActive)
                ColorCorrectionManager.Instance.mapCC.enabled = true;
        }
        else
        {
            icon.sprite = offSprite;
            text.text = "DAY/NIGHT CYCLE: OFF";
            line2.text = "DISABLING IMPROVES PERFORMANCE";

            ColorCorrectionManager.Instance.cc.enabled = false;
            ColorCorrectionManager.Instance.mapCC.enabled = false;
        }
    }

    public void SwitchState()
    {
        PlayerPrefsX.SetBool("lighting", !PlayerPrefsX.GetBool("lighting", true));
        SetState();
    }

}
