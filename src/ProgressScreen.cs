/*
 * Fills the progress screen's labels from ProgressManager each time SetupProgress is called: rank,
 * cleared and gold level counts, challenge counts out of a fixed 40, unlocked items out of the
 * total, and both endless bests. Once endingCompleted is set, one extra level is added to both
 * level counts. Each endless best is shown only when its mode is unlocked, and LOCKED otherwise.
 */
using UnityEngine.UI;
using UnityEngine;

public class ProgressScreen : Singleton<ProgressScreen> {
	
	public Text rank;
	public Text blueNormal;
	public Text goldNormal;
	public Text goldChallenge;
	public Text redChallenge;
	public Text gear;
	public Text endless;
	public Text hardcore;
	
	public void SetupProgress()
	{
		int additionalLevel = 0;
		if (Singleton<ProgressManager>.Instance.endingCompleted)
			additionalLevel = 1;
		
		rank.text = "LEVEL " + Singleton<ProgressManager>.Instance.GetRank();
		blueNormal.text = (Singleton<ProgressManager>.Instance.currentHighestLevel + additionalLevel).ToString();
		goldNormal.text = (Singleton<ProgressManager>.Instance.aPlusCount + Singleton<ProgressManager>.Instance.aPlusDiamondCount + additionalLevel).ToString();
		goldChallenge.text = Singleton<ProgressManager>.Instance.challengeEasyCount.ToString() + "/40";
		redChallenge.text = Singleton<ProgressManager>.Instance.challengeGoldCount.ToString() + "/40";
		gear.text = Singleton<ProgressManager>.Instance.GearNumUnlocked().ToString()
			+ "/" + Singleton<ProgressManager>.Instance.GearNumTotal().ToString();
		
		if(Singleton<ProgressManager>.Instance.IsEndlessMountainUnlocked ())
			endless.text = Singleton<ProgressManager>.Instance.endlessBestDistance + "m";
		else
			endless.text = "LOCKED";
		if(Singleton<ProgressManager>.Instance.IsEndlessHardUnlocked ())
			hardcore.text = Singleton<ProgressManager>.Instance.endlessHardBestDistance + "m";
		else
			hardcore.text = "LOCKED";
	}
}
