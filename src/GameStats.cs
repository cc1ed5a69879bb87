/*
 * A persistent singleton that gives gameplay, ad and control-choice moments to Analytics.NewEvent,
 * under a fixed event name, with the method's arguments in the same order.
 */
using UnityEngine;

/// <summary>
/// Each call sends one analytics event with its values.
/// </summary>
public class GameStats : Singleton<GameStats>
{
	private void Awake()
	{
		// Keeps this object when scenes load, so later scenes can still call it.
		DontDestroyOnLoad(gameObject);
	}

	public void LevelCompleted(int level, bool aPlus, bool aPlusBefore, float timeDiff)
	{
		Analytics.NewEvent("LevelCompleted", level, aPlus, aPlusBefore, timeDiff);
	}

	public void ChallengeLevelCompleted(int level, float time, float bestTime, float easyTime, float hardTime)
	{
		Analytics.NewEvent("ChallengeLevelCompleted", level, time, bestTime, easyTime, hardTime);
	}

	public void LevelFailed(int level)
	{
		Analytics.NewEvent("LevelFailed", level);
	}

	public void AdShown()
	{
		Analytics.NewEvent("AdShown");
	}

	public void RewardedAdShown(bool larry)
	{
		Analytics.NewEvent("RewardedAdShown", larry);
	}

	public void InitialControlChoiceSend(bool swipe)
	{
		// The event names leave out the method's Send suffix, so dashboards see
		// InitialControlChoice and ControlChoiceChange.
		Analytics.NewEvent("InitialControlChoice", swipe);
	}

	public void ControlChoiceChangeSend(bool swipe)
	{
		Analytics.NewEvent("ControlChoiceChange", swipe);
	}
}
