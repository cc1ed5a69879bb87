/*
 * Fills a level info panel for one of four modes, checked in order: challenge mountain, daily
 * race, endless and regular levels. Each branch sets the title and chooses which time and
 * best-distance texts are visible. Completion flags, target times and best distances come from
 * ProgressManager, LevelLoader and GM.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour {

    public Image goldIcon;
    public Image hardIcon;
    public Text number;
    public Text time;

    public Sprite regular;
    public Color regularColour;
    public Sprite hard;
    public Color hardColour;
    public Color goldColour;

    public Text timeHard;
    public Text endlessBest;

    public void ShowLevel(int num)
    {
        if (MapSpawner.Instance.challengeMountainActive)
        {
            // The challenge name is sized relative to the screen through a rich-text size tag, so
            // on a 1080-pixel-high screen it gets size 54 under the 128-point number.
            int textSize = Screen.height / 20;

            number.fontSize = 128;
            // num is 0-based, so level 0 is shown as 1.
            number.text = (num + 1).ToString() + "\n" + "<size=" + textSize + ">" + "\"" + LevelLoader.Instance.HardLevelName(num).ToUpper() + "\"</size>";
            // A completed target shows COMPLETE; otherwise its time is shown with two decimals.
            if (ProgressManager.Instance.IsChallengeEasyComplete(num))
                time.text = "COMPLETE";
            else
                time.text = LevelLoader.Instance.ChallengeTimeEasy(num).ToString("F2");

            time.gameObject.SetActive(true);

            timeHard.gameObject.SetActive(true);
            endlessBest.gameObject.SetActive(false);

            if (ProgressManager.Instance.IsChallengeHardComplete(num))
                timeHard.text = "COMPLETE";
            else
                timeHard.text = LevelLoader.Instance.ChallengeTimeGold(num).ToString("F2");

            goldIcon.sprite = GM.Instance.challengeNode;
            hardIcon.sprite = GM.Instance.challengeNode;
        }
        else if (GM.Instance.dailyChallengeMode)
        {
            number.fontSize = 128;
            number.text = "DAILY RACE";

            time.gameObject.SetActive(true);
            timeHard.gameObject.SetActive(false);
            endlessBest.gameObject.SetActive(false);

            time.text = GM.Instance.timeRequired.ToString("F2");
            goldIcon.sprite = regular;
        }
        else if (GM.Instance.timeExtensionMode)
        {
            time.gameObject.SetActive(false);
            timeHard.gameObject.SetActive(false);
            endlessBest.gameObject.SetActive(true);

            // Endless titles use size 90 rather than 128, and no level number is shown.
            number.fontSize = 90;

            if (GM.Instance.timeExtensionHardMode)
            {
                number.text = "HARDCORE ENDLESS";
                endlessBest.text = "Best:\n" + ProgressManager.Instance.endlessHardBestDistance + "m";
            }
            else
            {
                number.text = "ENDLESS MODE";
                endlessBest.text = "Best:\n" + ProgressManager.Instance.endlessBestDistance + "m";
            }
        }
        else
        {
            number.fontSize = 128;
            number.text = (num + 1).ToString();

            time.gameObject.SetActive(true);
            timeHard.gameObject.SetActive(false);
            endlessBest.gameObject.SetActive(false);

            // A true entry for this level replaces the target time with COMPLETE.
            if (ProgressManager.Instance.APlusArray[num])
                time.text = "COMPLETE";
            else
                time.text = GM.Instance.timeRequired.ToString("F2");

            if (LevelLoader.Instance.IsHardLevel(num))
                goldIcon.sprite = hard;
            else
                goldIcon.sprite = regular;
        }
    }

}
