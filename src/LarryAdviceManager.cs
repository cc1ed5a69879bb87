/*
 * Drives an advice screen that hands out one adviceDatabase entry at a time, gated by a
 * 21600-second cooldown and a ready rewarded ad. SetupLarryScreen picks the opening text from the
 * stored advice counter. AdviceButtonPressed clears the text and requests the rewarded ad, while
 * StartAdvice plays the entry at the counter and advances it. TextBoxCoroutine types each line,
 * and the shared forceCompleteText and nextChat flags, which ScreenTapped sets, skip the typing or
 * release a waiting line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

[System.Serializable]
public class LarryAdvice
{
	public List<string> aliveAdvice;
	public List<string> deadAdvice;
}

public class LarryAdviceManager : Singleton<LarryAdviceManager> 
{
	/// <summary>
	/// Cooldown in seconds between entries; 21600 s is six hours.
	/// </summary>
	const int ADVICE_TIME = 21600;
	const string prefAdviceTime = "lastAdviceTime";

	public Text nameText;
	public Image portraitImage;
	public Sprite aliveImage;
	public Sprite deadImage;
	public Text chatText;
	public Button button;
	public GameObject adviceButtonText;
	public GameObject doneButtonText;
	public GameObject adviceGhostText;

	bool forceCompleteText = false;
	bool nextChat = false;
	/// <summary>
	/// Set by a background tap after the first entry, letting AdviceCoroutine go on to the opener
	/// for the second.
	/// </summary>
	bool nextChatFirst = false;
	bool secondAdviceStarted = false;
	public List<LarryAdvice> adviceDatabase;
	public List<string> openers;
	public List<string> thinkingLines;


	bool givingAdvice = false;
	bool chattering = false;

	int lastAdviceTime;
	bool opened = false;

	/// <summary>
	/// Seconds left before IsReady may ask for another rewarded ad, limiting requests to one per
	/// five seconds.
	/// </summary>
	float cacheRewardedTimer = 0;

	void Awake()
	{
		lastAdviceTime = PlayerPrefs.GetInt(prefAdviceTime);
	}

	public void SetupLarryScreen()
	{
		// opened records that the screen was seen while advice was ready, which turns off
		// IsFlashing.
		if (IsReady())
		{
			opened = true;
		}
		Singleton<AdManager>.Instance.CacheAd(true);
	
		if (PlayerPrefsX.GetBool("LarryAlive", true))
		{
			nameText.text = "LARRY";
			portraitImage.sprite = aliveImage;
		}
		else
		{
			nameText.text = "GHOST OF LARRY";
			portraitImage.sprite = deadImage;
		}

		// A counter of 0 means a first visit, so the first entry plays at once and the cooldown is
		// not started.
		int larryCounter = PlayerPrefs.GetInt("larryAdviceCounter", 0);
		if (larryCounter == 0)
		{
			StartAdvice(false);
		}
		else
		{
			if (larryCounter < adviceDatabase.Count)
			{
				if (IsReady())
				{
					StartCoroutine(TextBoxCoroutine(openers[UnityEngine.Random.Range(0, openers.Count)], true));
					SetButtonStart();
                }
				else
				{
					// Example: last advice at 1000 and now 20000 give 1000+21600-20000 = 2600 s,
					// shown as "00h:43m"; the value is clamped at zero.
					int timeToAdvice = lastAdviceTime + ADVICE_TIME - GetCurrTime();
					timeToAdvice = Mathf.Max(timeToAdvice, 0);
					TimeSpan t = TimeSpan.FromSeconds(timeToAdvice);
					string answer = string.Format("{0:D2}h:{1:D2}m", t.Hours, t.Minutes);

					StartCoroutine(TextBoxCoroutine(thinkingLines[UnityEngine.Random.Range(0, thinkingLines.Count)] + "\n\n" + answer + " remaining", true));
					SetButtonThinking();
                }
			}
			else
			{
				// The counter has passed the last entry, so no further advice is offered.
				StartCoroutine(TextBoxCoroutine("Sorry, I'm working on my memoir, you are going to have to use your own initiative for a while.", true));
				SetButtonThinking();
			}
		}
		// With the counter at 1, the follow-up text is already on screen, so BackgroundPressed can
		// close the screen normally.
		if (larryCounter == 1)
		{
			secondAdviceStarted = true;
		}
	}

	/// <summary>
	/// Plays the entry at the counter, using deadAdvice when the character is dead and that list is
	/// not empty. The counter must be below adviceDatabase.Count, otherwise the list index throws.
	/// </summary>
	public void StartAdvice(bool setTime = true)
	{
		int larryCounter = PlayerPrefs.GetInt("larryAdviceCounter", 0);

		if (PlayerPrefsX.GetBool("LarryAlive", true))
		{
			StartCoroutine(AdviceCoroutine(adviceDatabase[larryCounter].aliveAdvice));
		}
		else
		{
			if (adviceDatabase[larryCounter].deadAdvice.Count > 0)
			{
				StartCoroutine(AdviceCoroutine(adviceDatabase[larryCounter].deadAdvice));
			}
			else
			{
				StartCoroutine(AdviceCoroutine(adviceDatabase[larryCounter].aliveAdvice));
			}
		}

		// With setTime false, lastAdviceTime keeps its stored value.
		if (setTime)
		{
			PlayerPrefs.SetInt(prefAdviceTime, GetCurrTime());
			lastAdviceTime = GetCurrTime();
		}
		
		PlayerPrefs.SetInt("larryAdviceCounter", larryCounter + 1);

		SetButtonDisabled();
		opened = false;
	}

	public void AdviceButtonPressed()
	{
		if (givingAdvice)
		{
			ScreenTapped();
		}
		else
		{
			CancelText();
			PreAdviceSetup();
			Singleton<AdManager>.Instance.DisplayRewarded();
		}
	}
	
	void PreAdviceSetup()
	{
		SetButtonThinking();

		chatText.text = String.Empty;
	}


	public void BackgroundPressed()
	{
		if (chattering)
		{
			ScreenTapped();
		}
		else
		{
			// Right after the first entry, a background tap releases AdviceCoroutine to show the
			// next opener instead of closing the screen.
			if (PlayerPrefs.GetInt("larryAdviceCounter") == 1 && !secondAdviceStarted)
			{
				nextChatFirst = true;
			}
			else
			{
				CancelText();
				Singleton<SceneManager>.Instance.HideLarry();
				Singleton<SoundManager>.Instance.ButtonBack();
			}
		}
	}

	void CancelText()
	{
		// StopAllCoroutines ends typing mid-line, so chattering is reset here by hand.
		StopAllCoroutines();
		chattering = false;
		Singleton<SoundManager>.Instance.StopChatting();
	}

	IEnumerator AdviceCoroutine(List<string> advice)
	{
		givingAdvice = true;
		for(int i = 0; i < advice.Count; ++i)
		{
			yield return StartCoroutine(TextBoxCoroutine(advice[i], (i == advice.Count - 1)));
		}
		givingAdvice = false;

		// StartAdvice has already raised the counter, so 1 means the first entry just finished.
		if (PlayerPrefs.GetInt("larryAdviceCounter", 0) == 1)
		{
			while(!nextChatFirst)
			{
				yield return 0;
			}
			StartCoroutine(TextBoxCoroutine(openers[UnityEngine.Random.Range(0, openers.Count)], true));
			SetButtonStart();
			secondAdviceStarted = true;
		}
	}

	IEnumerator TextBoxCoroutine(string s, bool isLastLine)
	{
		chattering = true;
		// The untyped rest of the line stays in the text inside a transparent colour tag, so the
		// layout does not shift as characters appear.
		string startTag = "<color=#00000000>";
		string endTag = "</color>";
		chatText.text = string.Empty;

		bool didForceComplete = false;
		Singleton<SoundManager>.Instance.StartChatting(17);

		for (int i = 1;i<=s.Length;++i)
		{
			if (!forceCompleteText)
			{
				yield return StartCoroutine(Auto.Wait(0.02f));
			}
			else
			{
				didForceComplete = true;
				forceCompleteText = false;
				nextChat = false;
				// A tap jumps i to the full length, so the next assignment shows the whole line
				// and the loop ends.
				i = s.Length;
			}
			// Example: "Hi!" at i = 2 shows "Hi" plus a transparent "!".
			chatText.text = s.Substring(0, i) + startTag + s.Substring(i) + endTag;
		}
		Singleton<SoundManager>.Instance.StopChatting();
		// Clearing the flags after the pause drops taps made while typing, so they do not also
		// skip the wait for the next line.
		if (!didForceComplete)
		{
			yield return StartCoroutine(Auto.Wait(0.25f));
			forceCompleteText = false;
			nextChat = false;
		}

		// Lines other than the last wait for a tap; the last line returns at once.
		while (!nextChat && !isLastLine)
		{
			yield return null;
		}

		forceCompleteText = false;
		nextChat = false;
		Debug.Log("Chattering finished");
		chattering = false;
	}

	public void ScreenTapped()
	{
		forceCompleteText = true;
		nextChat = true;
	}

	void SetButtonThinking()
	{
		button.interactable = false;
		adviceButtonText.SetActive(false);
		adviceGhostText.SetActive(false);
		doneButtonText.SetActive(true);
	}

	void SetButtonStart()
	{
		button.gameObject.SetActive(true);
		button.interactable = true;
		// With removeAds set, the ghost label replaces the ad label.
		if (Singleton<IapManager>.Instance.removeAds)
		{
			adviceGhostText.SetActive(true);
			adviceButtonText.SetActive(false);
		}
		else
		{
			adviceGhostText.SetActive(false);
			adviceButtonText.SetActive(true);
		}
		doneButtonText.SetActive(false);
	}

	void SetButtonDisabled()
	{
		button.gameObject.SetActive(false);
	}

	public int GetCurrTime()
	{
		// Seconds since the Unix epoch in UTC, truncated to int.
		DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
	}

	public bool IsReady()
	{
		// The timer only drains by the frame time of each call, so it counts down only while
		// IsReady is being called.
		cacheRewardedTimer -= Time.deltaTime;
		if (GetCurrTime() >= lastAdviceTime + ADVICE_TIME
		    && !Singleton<AdManager>.Instance.IsRewardedReady()
		    && cacheRewardedTimer < 0)
		{
			Singleton<AdManager>.Instance.CacheRewarded();
			cacheRewardedTimer = 5;
		}

		if (PlayerPrefs.GetInt("larryAdviceCounter", 0) >= adviceDatabase.Count)
		{
			return false;
		}
		return (GetCurrTime() >= lastAdviceTime + ADVICE_TIME && Singleton<AdManager>.Instance.IsRewardedReady());
	}

	public bool IsFlashing()
	{
		// True while advice is ready and the screen has not been opened since it became ready.
		return (IsReady() && !opened);
	}
}
