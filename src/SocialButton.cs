/*
 * When it awakes, sets the social button's label to Google Play Games and its icon to the Android
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButton : MonoBehaviour
{
    public Text label;
    public Image icon;
    public Sprite iOSIcon;
    public Sprite androidIcon;

    void Awake()
    {
        label.text = "GOOGLE PLAY GAMES";
        icon.sprite = androidIcon;
    }


}
