/*
 * Picks and plays the story, yeti, billboard and ad events that run between levels. PlayEvent is
 * called once per level: it resets storm strength and start flags, then has the per-character
 * check methods compare the current level with fixed level numbers and offer candidates to
 * CheckAndAddEvent, which keeps the one with the lowest priority value. The winner runs as one of
 * three coroutines; each clears Player.canStart and sets cantReallyStart while it runs, then
 * restores both and normally calls GM.ConversationComplete. Dialogue lines carry five-character
 * tags that TextBoxCoroutine strips and acts on, and the shared chatBranch field, set by the check
 * methods and the UI button handlers, decides which "[BRn]" lines are shown. ScreenTapped drives
 * the nextChat and forceCompleteText flags that TextBoxCoroutine polls, and timeSinceAd, which
 * counts race time only, gates the ad events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterEventManager : Singleton<CharacterEventManager> {
	public GameObject chatWindow;
	public Text chatText;
	public Text charName;
	public Image charPortrait;
	public GameObject rateButtons;
	public GameObject continueButton;
	public GameObject removeAdButtons;
	public GameObject endlessButtons;
	public GameObject larryPhoneAnim;
	public Billboard billboard;
    public Blimp blimp;
	/// <summary>
	/// The Check methods pick entries from these lists by fixed index, so reordering a list in the
	/// inspector changes which event plays at which level.
	/// </summary>
	public List<CharacterEvent> pathMakerEvents;
	public List<CharacterEvent> garyPineEvents;
	public List<CharacterEvent> ChuckEvents;
	public List<CharacterEvent> AngelaWolfeEvents;
	public List<CharacterEvent> SerenityEvents;
	public List<CharacterEvent> BarbaraEvents;
	public List<CharacterEvent> DeveloperEvents;
	public List<CharacterEvent> BrianChanEvents;
	public List<CharacterEvent> YetiEvents;
	public List<CharacterEvent> AdEvents;
    public List<CharacterEvent> AdSkipEvents;
	/// <summary>
	/// Indexed by (int)CharacterEnum everywhere, so its order must match the enum.
	/// </summary>
	public Character[] characterDefs;
	public GameObject shareButton;

	/// <summary>
	/// Best candidate found so far during one PlayEvent call; it is cleared before the checks and
	/// again after the chosen coroutine starts.
	/// </summary>
	private CharacterEvent nextEvent;
	/// <summary>
	/// Read by TextBoxCoroutine for the speaker's charEnum and altEnum, and by ShareConversation to
	/// pick the share text.
	/// </summary>
	[HideInInspector] public CharacterEvent currentEvent;
	/// <summary>
	/// Set by ScreenTapped; TextBoxCoroutine stays on a finished line until this is true.
	/// </summary>
	private bool nextChat;
	/// <summary>
	/// Set by ScreenTapped or ShareConversation; while typing, it makes TextBoxCoroutine jump
	/// straight to the full line.
	/// </summary>
	private bool forceCompleteText;
	/// <summary>
	/// While true, CharacterEventCoroutine ends without restoring the start flags or calling
	/// ConversationComplete, leaving that to the caller (BillboardEvent); PlayEvent also returns it
	/// for the final levels.
	/// </summary>
	[HideInInspector] public bool isGravestoneMoment;
	/// <summary>
	/// Holds a five-character "[BRn]" tag; only branch lines starting with this exact tag are
	/// shown. Empty means no branch line matches.
	/// </summary>
	private string chatBranch = string.Empty;
	/// <summary>
	/// Starts at 50, so on a fresh session the 100-second ad threshold in CheckAdEvents is reached
	/// after 50 seconds of racing.
	/// </summary>
	private float timeSinceAd = 50.0f;
	/// <summary>
	/// Persisted, so the level-144 endless unlock event is offered at most once across sessions.
	/// </summary>
	private bool seenEndlessUnlock;
    

	void Awake() {
		seenEndlessUnlock = PlayerPrefsX.GetBool("seenEndlessUnlock", false);
	}

	/// <summary>
	/// Adds fixed-step seconds only while a race is running, so time spent in menus, dialogue or
	/// ads does not count toward the ad thresholds.
	/// </summary>
	void FixedUpdate() {
		if (Singleton<GM>.Instance.raceStarted && !Singleton<GM>.Instance.raceComplete) {
			timeSinceAd += Time.fixedDeltaTime;
		}
	}

	/// <summary>
	/// Returns true when an event coroutine was started and false when nothing was chosen. From
	/// level 840 on, control passes to EndingManager and the return value is isGravestoneMoment.
	/// </summary>
	public bool PlayEvent(bool nextLevel) {
		if (Singleton<GM>.Instance.currentLevel >= 840) {
			Singleton<EndingManager>.Instance.StartFinalLevel(nextLevel);
			return isGravestoneMoment;
		} else {
			// Storm strength is set only outside challenge mountain and time extension mode:
			// levels 353–372 pass Helper2D.Map of the level with the ranges 353–372 and 0.01–1,
			// level 373 gets 0.01, and any other level gets 0.
			if (!Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<GM>.Instance.timeExtensionMode) {
				if (Singleton<GM>.Instance.currentLevel > 352 && Singleton<GM>.Instance.currentLevel < 373) {
					Singleton<Player>.Instance.StartStorm(Helper2D.Map(Singleton<GM>.Instance.currentLevel, 353, 372, 0.01f, 1));
				} else if (Singleton<GM>.Instance.currentLevel == 373) {
					Singleton<Player>.Instance.StartStorm(0.01f);
				} else {
					Singleton<Player>.Instance.StartStorm(0);
				}
			}

			// Lets the player start by default; an event coroutine clears these again if one is
			// chosen below.
			Singleton<Player>.Instance.cantReallyStart = false;
			Singleton<Player>.Instance.canStart = true;

			nextEvent = null;
			currentEvent = null;

			// Reseeds from the wall clock, e.g. 123 ms and 45 s give 12345. This affects the
			// Random.Range calls in CheckAdEvents and RoarCoroutine.
			UnityEngine.Random.seed = DateTime.Now.Millisecond * 100 + DateTime.Now.Second;

			// Story events are offered only when the player is at or past their highest level,
			// i.e. not on a replay, and not in challenge mountain or time extension mode. All nine
			// checks run; on equal priority the earliest offer wins, so this call order settles
			// ties.
			if (Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel && !Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<GM>.Instance.timeExtensionMode) {
				CheckPathMakerEvents();
				CheckGaryPineEvents();
				CheckChuckEvents();
				CheckAngelaWolfeEvents();
				CheckSerenityEvents();
				CheckBarbaraEvents();
				CheckDeveloperEvents();
				CheckBrianChanEvents();
				CheckYetiEvents();
			}

			if (!Singleton<MapSpawner>.Instance.challengeMountainActive) {
                // Moves the blimp far out of view outside challenge mountain; BillboardEvent
                // places it again when it is needed.
                blimp.transform.position = new Vector2(100, 100);
			}

			// Runs last and also on replays and in the special modes, so an ad event competes with
			// any story event only through priority and loses ties.
			CheckAdEvents();

			chatText.text = string.Empty;
			chatWindow.SetActive(false);

			// Yeti events and the billboard are not dialogue and have their own coroutines; every
			// other character goes through the chat flow.
			if (nextEvent != null) {
				if (nextEvent.charEnum == CharacterEnum.Yeti) {
					StartCoroutine(YetiEventCoroutine(nextEvent));
				} else if (nextEvent.charEnum == CharacterEnum.Billboard) {
					StartCoroutine(BillboardEvent());
				} else {
					StartCoroutine(CharacterEventCoroutine(nextEvent));
				}

                nextEvent = null;

				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Brings the AI character on screen, plays each line of e.chatList through TextBoxCoroutine in
	/// order, then runs the exit move chosen by e.endType.
	/// </summary>
	public IEnumerator CharacterEventCoroutine(CharacterEvent e) {
		currentEvent = e;

		Singleton<Player>.Instance.canStart = false;
		Singleton<Player>.Instance.cantReallyStart = true;

		if (e.charEnum == CharacterEnum.Larry) {
			// Asks AdManager to cache an ad with the argument false as soon as this character's
			// event begins.
			Singleton<AdManager>.Instance.CacheAd(false);
		}

		// skiToPlayer walks in only when the AI is at least half the camera's visible width away
		// from the player; otherwise the conversation starts where the AI stands. The walk-in
		// polls PlayerAI.stopSkiing once per frame.
		if (e.startType == SkiMode.skiToPlayer) {
			// Player needs to be near AI still
			if (Vector2.Distance(Singleton<PlayerAI>.Instance.transform.position, Singleton<Player>.Instance.transform.position) < Helper2D.OrthographicBounds(Camera.main).size.x / 2) {
			} else {
				Singleton<PlayerAI>.Instance.SkiToPlayer(characterDefs[(int)e.charEnum], false);
				while (!Singleton<PlayerAI>.Instance.stopSkiing) {
					yield return null;
				}
			}
		} else if (e.startType == SkiMode.existWithObject) {
			Singleton<PlayerAI>.Instance.ExistWithObject(characterDefs[(int)e.charEnum], true);
		} else if (e.startType == SkiMode.existWithoutObject) {
			Singleton<PlayerAI>.Instance.ExistWithObject(characterDefs[(int)e.charEnum], false);
		}

		// A 0.8 s pause before the first line.
		yield return StartCoroutine(Auto.Wait(0.8f));

		for (int i = 0; i < e.chatList.Length; i++) {
			// Now check if it’s the big branchy one where the player adds a new rating for the game
			if (e.chatList[i].Substring(0, 5).Equals("[Ror]")) {
				if (Singleton<ProgressManager>.Instance.ratingOpen) {
					e.chatList[i] = "[Rat]" + e.chatList[i].Substring(5, e.chatList[i].Length - 5);
				} else if (!Singleton<IapManager>.Instance.removeAds) {
					e.chatList[i] = "[Rad]Can you support us to remove the ads from the game?";
					e.chatList[i + 1] = "[BR1]No worries, you can always remove ads via the menu.";
					e.chatList[i + 2] = "[BR2]Thank you so much, Larry won’t be happy... I can’t wait to tell him.";
				} else {
					e.chatList[i] = "Have a good time on the slopes.";
				}
			}

			// Check if it’s the final step of the ratings branch
			if (e.chatList[i].Substring(0, 5).Equals("[Rat]")) {
				chatBranch = string.Empty;
			}

			// Check if it’s the final step of the ad support branch
			if (e.chatList[i].Substring(0, 5).Equals("[Rad]")) {
				chatBranch = string.Empty;
			}

			// A line is shown if it is neither a branch line nor a "[Rat]" line, if its tag equals
			// chatBranch, or if it is a "[Rat]" line while rating is open. Example: with
			// chatBranch "[BR2]", "[BR2]Thanks" plays and "[BR1]No worries" is skipped. Each line
			// is tested only after the previous one finishes, so a button pressed during a prompt
			// decides the lines that follow.
			if ((!e.chatList[i].Substring(0, 3).Equals("[BR") && !e.chatList[i].Substring(0, 5).Equals("[Rat]")) || e.chatList[i].Substring(0, 5).Equals(chatBranch) || (e.chatList[i].Substring(0, 5).Equals("[Rat]") && Singleton<ProgressManager>.Instance.ratingOpen)) {
				yield return StartCoroutine(TextBoxCoroutine(e.chatList[i]));
			}
		}

		// Clears the branch so it cannot carry over into the next conversation.
		chatBranch = string.Empty;

		if (e.endType == SkiMode.skiOffRight) {
			Singleton<PlayerAI>.Instance.SkiOffRight();
			yield return StartCoroutine(Auto.Wait(0.1f));
		} else if (e.endType == SkiMode.skiThroughLevel) {
			Singleton<PlayerAI>.Instance.SkiThroughLevel();
			yield return StartCoroutine(Auto.Wait(1.5f));
		} else if (e.endType == SkiMode.eatenByYeti) {
			Singleton<PlayerAI>.Instance.EatenByYeti();
            yield return StartCoroutine(RoarCoroutine());
		}

		// Ordinary conversations hand control back here. ConversationComplete is called only while
		// GM.currentGoalAttempts is below 2.
		if (!isGravestoneMoment) {
			Singleton<Player>.Instance.cantReallyStart = false;
			Singleton<Player>.Instance.canStart = true;

            if (Singleton<GM>.Instance.currentGoalAttempts < 2) {
			    Singleton<GM>.Instance.ConversationComplete();
			}
		}
	}

	/// <summary>
	/// Shows one line in the chat window with a typewriter effect, then waits for a tap. Tags are
	/// tested in a fixed order, each on the first five characters left after the previous strips,
	/// so tags stack only in that order; "[BR2][Ads][Alt]Hi" drops the branch tag, shows an ad,
	/// uses the alt speaker and types "Hi".
	/// </summary>
	private IEnumerator TextBoxCoroutine(string s) {
		// The untyped rest of the line is drawn fully transparent, so the whole line keeps its
		// final layout and word wrap does not shift while characters appear.
		var startTag = "<color=#00000000>";
		var endTag = "</color>";

		chatText.text = string.Empty;

		bool rateAfterText = false;
        bool removeAdAfterText = false;
		bool didForceComplete = false;
        bool endlessAfterText = false;

		// Any "[BRn]" prefix is five characters and is removed whatever n is; the branch choice
		// was already made by the caller.
		if (s.Substring(0, 3).Equals("[BR")) {
			s = s.Substring(5, s.Length - 5);
		}

		// Check if it needs a rating button after the text appears
		if (s.Substring(0, 5).Equals("[Rat]")) {
			rateAfterText = true;
			s = s.Substring(5, s.Length - 5);
		}

		// Check if it needs the remove ads buttons after the text appears
		if (s.Substring(0, 5).Equals("[Rad]")) {
			Singleton<IapManager>.Instance.CheckStoreConnection();
            removeAdAfterText = true;
            s = s.Substring(5, s.Length - 5);
		}

		// Check if it needs to show an advert first
		if (s.Substring(0, 5).Equals("[Ads]")) {
			Singleton<AdManager>.Instance.DisplayAd(false);
			while (Singleton<AdManager>.Instance.adShowing) {
				yield return 0;
			}
            timeSinceAd = 0;
			s = s.Substring(5, s.Length - 5);
		}

		// Check if it needs to tell the player about google play services
		if (s.Substring(0, 5).Equals("[Gmc]")) {
            // Replaces the whole line with fixed text; no later tag check matches its first five
            // characters.
            s = "I’ve already collected 25 red skulls and hold all the times on the Google Play leaderboards.";
		}

		// Check if it needs to show an advert first
		if (s.Substring(0, 5).Equals("[Adc]")) {
			Singleton<AdManager>.Instance.DisplayAd(true);
			while (Singleton<AdManager>.Instance.adShowing) {
				yield return 0;
			}
            timeSinceAd = 0;
			s = s.Substring(5, s.Length - 5);
		}

		// Check if we should allow players to skip the level
		if (s.Substring(0, 5).Equals("[Slb]")) {
			Singleton<GM>.Instance.EnableSkipLevelButton(true);
			s = s.Substring(5, s.Length - 5);
		}

		// Plays the phone animation for 3.4 s before this line's text.
		if (s.Substring(0, 5).Equals("[Pho]")) {
			yield return StartCoroutine(LarryPhoneCoroutine());
			s = s.Substring(5, s.Length - 5);
		}

		// Dresses the on-screen AI in the hat, body and gear of the event's altEnum character.
		if (s.Substring(0, 5).Equals("[Gea]")) {
			s = s.Substring(5, s.Length - 5);
			Singleton<PlayerAI>.Instance.SetHat(characterDefs[(int)currentEvent.altEnum].hat);
			Singleton<PlayerAI>.Instance.SetBody(characterDefs[(int)currentEvent.altEnum].body);
			Singleton<PlayerAI>.Instance.SetGear(characterDefs[(int)currentEvent.altEnum].gear);
		}

        // Endless-mode buttons appear after the text, and achievement 24 is progressed to 100.
        if (s.Substring(0, 5).Equals("[End]")) {
			endlessAfterText = true;
			s = s.Substring(5, s.Length - 5);
            Singleton<SocialManager>.Instance.ProgressAchievement(24, 100f);
		}

		// Chooses the speaker's portrait, name and voice. "[Rip]" uses YouWithTail; "[Alt]" uses
		// altEnum, and a doubled "[Alt][Alt]" shows the Yeti portrait with altEnum's name and
		// voice; "[Hel]" first waits for HeliEvent and then uses altEnum. Otherwise the event's
		// own character speaks.
		if (s.Substring(0, 5).Equals("[Rip]")) {
			s = s.Substring(5, s.Length - 5);
			charPortrait.sprite = characterDefs[(int)CharacterEnum.YouWithTail].portrait;
			Singleton<SoundManager>.Instance.StartChatting((int)CharacterEnum.YouWithTail);
			charName.text = characterDefs[(int)CharacterEnum.YouWithTail].name;
		} else if (s.Substring(0, 5).Equals("[Alt]")) {
			s = s.Substring(5, s.Length - 5);
			if (s.Substring(0, 5).Equals("[Alt]")) {
				s = s.Substring(5, s.Length - 5);
				charPortrait.sprite = characterDefs[(int)CharacterEnum.Yeti].portrait;
			} else {
				charPortrait.sprite = characterDefs[(int)currentEvent.altEnum].portrait;
			}
			Singleton<SoundManager>.Instance.StartChatting((int)currentEvent.altEnum);
			charName.text = characterDefs[(int)currentEvent.altEnum].name;
		} else if (s.Substring(0, 5).Equals("[Hel]")) {
			yield return StartCoroutine(HeliEvent());
			s = s.Substring(5, s.Length - 5);
			Singleton<SoundManager>.Instance.StartChatting((int)currentEvent.altEnum);
			charName.text = characterDefs[(int)currentEvent.altEnum].name;
			charPortrait.sprite = characterDefs[(int)currentEvent.altEnum].portrait;
		} else if (currentEvent.charEnum == CharacterEnum.Dylan && Singleton<ProgressManager>.Instance.yourFirstDevIsTim) {
			Singleton<SoundManager>.Instance.StartChatting((int)CharacterEnum.Dylan);
			charName.text = characterDefs[(int)CharacterEnum.Dylan].name;
			charPortrait.sprite = characterDefs[(int)CharacterEnum.Dylan].portrait;
		} else if (currentEvent.charEnum == CharacterEnum.Tim && Singleton<ProgressManager>.Instance.yourFirstDevIsTim) {
			Singleton<SoundManager>.Instance.StartChatting((int)CharacterEnum.Tim);
			charName.text = characterDefs[(int)CharacterEnum.Tim].name;
			charPortrait.sprite = characterDefs[(int)CharacterEnum.Tim].portrait;
		} else {
			Singleton<SoundManager>.Instance.StartChatting((int)currentEvent.charEnum);
			charName.text = characterDefs[(int)currentEvent.charEnum].name;
			charPortrait.sprite = characterDefs[(int)currentEvent.charEnum].portrait;
		}

		// Starts the dialogue sound and shows the window only after the speaker is set, so the
		// previous speaker's portrait is not shown for this line.
		Singleton<SoundManager>.Instance.StartDialogue();

		chatWindow.SetActive(true);

		// One character every 0.02 s, so a 50-character line takes about 1 s. A tap sets i to the
		// full length, and nextChat is cleared so the same tap that completes the text does not
		// also dismiss it.
		for (int i = 1; i <= s.Length; i++) {
			if (!forceCompleteText) {
				yield return StartCoroutine(Auto.Wait(0.02f));
			} else {
				didForceComplete = true;
				forceCompleteText = false;
				nextChat = false;
				i = s.Length;
			}

			// Everything before index i is visible and the rest is wrapped in the transparent
			// color tag.
			chatText.text = s.Substring(0, i) + startTag + s.Substring(i) + endTag;
		}

		Singleton<SoundManager>.Instance.StopChatting();

		// The option buttons appear only after the full line is shown.
		if (rateAfterText) {
			ShowRatingOptions();
		}

		if (endlessAfterText) {
			ShowEndlessOptions();
		}

        if (removeAdAfterText) {
            ShowRemoveAdButtonsOptions();
        }

		// After natural typing, a tap during the last character's wait or the 0.25 s that follows
		// is discarded, so the line cannot be dismissed the moment it completes.
		if (!didForceComplete) {
			yield return StartCoroutine(Auto.Wait(0.25f));
			forceCompleteText = false;
			nextChat = false;
		}

		// Waits for ScreenTapped, which the button handlers also call to move on.
		while (!nextChat) {
			yield return null;
		}

		forceCompleteText = false;
		nextChat = false;

		chatWindow.SetActive(false);
	}

	/// <summary>
	/// The AI skis off before the helicopter flies in and drops; the "[Hel]" line waits for both.
	/// </summary>
	private IEnumerator HeliEvent() {
		Singleton<PlayerAI>.Instance.SkiOffRight();
		yield return StartCoroutine(Singleton<Helicopter>.Instance.FlyInAndDrop());
	}

	/// <summary>
	/// Maps e.eventNumber to a mix of deer corpse, roar and helicopter fly-over, run in that order.
	/// Example: event 7 creates the corpse at the player's position plus (6, -40) and then roars.
	/// Event numbers outside 0–13 do nothing but still restore the start flags and call
	/// ConversationComplete.
	/// </summary>
	private IEnumerator YetiEventCoroutine(CharacterEvent e) {
		currentEvent = e;

		Singleton<Player>.Instance.canStart = false;
		Singleton<Player>.Instance.cantReallyStart = true;

		bool roar = false;
		bool corpse = false;
		bool heliCross = false;
		bool heliStartOnLeft = false;
		Vector3 pos = Vector3.zero;

		// Events 1 and 3 cross from the left; events 2 and 4 cross with heliStartOnLeft false.
		if (e.eventNumber == 0) {
			roar = true;
		} else if (e.eventNumber == 1) {
			heliCross = true;
			heliStartOnLeft = true;
		} else if (e.eventNumber == 2) {
			heliCross = true;
		} else if (e.eventNumber == 3) {
			heliCross = true;
			heliStartOnLeft = true;
		} else if (e.eventNumber == 4) {
			heliCross = true;
		} else if (e.eventNumber == 5) {
			corpse = true;
			pos = new Vector3(3, -70, 0);
		} else if (e.eventNumber == 6) {
			corpse = true;
			pos = new Vector3(3, -42, 0);
		} else if (e.eventNumber == 7) {
			roar = true;
			corpse = true;
			pos = new Vector3(6, -40, 0);
		} else if (e.eventNumber == 8) {
			roar = true;
			corpse = true;
			pos = new Vector3(3, -60, 0);
		} else if (e.eventNumber == 9) {
			roar = true;
		} else if (e.eventNumber == 10) {
			roar = true;
			corpse = true;
			pos = new Vector3(6, -30, 0);
		} else if (e.eventNumber == 11) {
			roar = true;
			corpse = true;
			pos = new Vector3(20, -41, 0);
		} else if (e.eventNumber == 12) {
			roar = true;
			corpse = true;
			pos = new Vector3(2, -53, 0);
		} else if (e.eventNumber == 13) {
			roar = true;
			corpse = true;
			pos = new Vector3(18, -89, 0);
		}

		if (corpse) {
			// The corpse position is relative to the player at the moment the event starts.
			Singleton<CorpseDeer>.Instance.Create(Singleton<Player>.Instance.transform.position + pos);
		}

		if (roar) {
            yield return StartCoroutine(RoarCoroutine());
		}

		if (heliCross) {
			yield return StartCoroutine(Singleton<Helicopter>.Instance.FlyOver(heliStartOnLeft));
		}

		Singleton<Player>.Instance.cantReallyStart = false;
		Singleton<Player>.Instance.canStart = true;

		Singleton<GM>.Instance.ConversationComplete();
	}

	/// <summary>
	/// Sets up the ad prop for the mode (blimp on challenge mountain, billboard elsewhere), shows
	/// an interstitial ad with a camera move if one is allowed and ready, then always resets
	/// timeSinceAd and calls ConversationComplete.
	/// </summary>
	private IEnumerator BillboardEvent() {
		Singleton<Player>.Instance.canStart = false;
		Singleton<Player>.Instance.cantReallyStart = true;

		if (Singleton<MapSpawner>.Instance.challengeMountainActive) {
            // The first blimp slides in over 4 s with a foghorn; later, a blimp more than 10 units
            // from the level start slides in over 2 s; otherwise it is placed at its entry
            // position without moving.
            if (Singleton<ProgressManager>.Instance.firstBlimpAd) {
				Debug.Log("Blimp first");
                blimp.AssignSprite();
                blimp.transform.position = Singleton<GM>.Instance.currentLevelStartPoint + new Vector3(-16, 14.3f, 0);

				Singleton<SoundManager>.Instance.FogHorn();

                yield return StartCoroutine(Auto.MoveTo(blimp.transform, Singleton<GM>.Instance.currentLevelStartPoint + new Vector3(-2.9f, 14.3f, 0), 4, EaseType.SineOut));

			} else if (Vector2.Distance(blimp.transform.position, Singleton<GM>.Instance.currentLevelStartPoint) > 10) {
				blimp.AssignSprite();
                blimp.transform.position = Singleton<GM>.Instance.currentLevelStartPoint + new Vector3(-16, 14.3f, 0);

                yield return StartCoroutine(Auto.MoveTo(blimp.transform, Singleton<GM>.Instance.currentLevelStartPoint + new Vector3(-2.9f, 14.3f, 0), 2, EaseType.SineOut));
			} else {
				blimp.AssignSprite();
                blimp.transform.position = Singleton<GM>.Instance.currentLevelStartPoint + new Vector3(-16, 14.3f, 0);
			}
		} else {
			// Recycles left-side trees from the head of leftTreeList while their y is above player
			// y minus 23, and also removes them from birdTreeList. It stops at the first tree at
			// or below that height, and the recycled prefix is then removed from the list in one
			// call.
			var i = 0;

			for (i = 0; i < Singleton<ProcGen>.Instance.leftTreeList.Count; i++) {
				if (Singleton<ProcGen>.Instance.leftTreeList[i].transform.position.y > Singleton<Player>.Instance.transform.position.y - 23) {
					if (Singleton<ProcGen>.Instance.birdTreeList.Contains(Singleton<ProcGen>.Instance.leftTreeList[i])) {
						Singleton<ProcGen>.Instance.birdTreeList.Remove(Singleton<ProcGen>.Instance.leftTreeList[i]);
					}

					Singleton<ProcGen>.Instance.leftTreeList[i].Recycle<Obstacle>();
				} else {
					break;
				}
			}

			Singleton<ProcGen>.Instance.leftTreeList.RemoveRange(0, Mathf.Max(i, 0));

			billboard.AssignSprite();
			// The billboard goes at the player's position plus (-5, -10).
			billboard.transform.position = Singleton<Player>.Instance.transform.position + new Vector3(-5, -10, 0);
		}

		// With ads removed or no ad ready, the prop is placed but nothing is shown and the event
		// ends at once; timeSinceAd is still reset below.
		if (!Singleton<IapManager>.Instance.removeAds && Singleton<AdManager>.Instance.IsAdReady()) {
			yield return StartCoroutine(Auto.Wait(0.3f));

			// Wait until camera not transitioning
			while (Singleton<CameraRig>.Instance.IsTransitioning()) {
				yield return 0;
			}

			if (!Singleton<MapSpawner>.Instance.challengeMountainActive) {
				yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToTransform(billboard.transform, 0.5f));
			} else {
				// IF THIS IS THE BLIMP FIRST TIME
                if (Singleton<ProgressManager>.Instance.firstBlimpAd) {
					// For the first blimp ad, AdEvents[2] plays as a nested conversation with
					// isGravestoneMoment set, so it neither restores the start flags nor calls
					// ConversationComplete before the ad. The firstBlimpAd flag is cleared and
					// persisted only after that conversation.
					yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToPosition(blimp.transform.position - new Vector3(1.0f, 11.0f, 0), 1.2f));

					chatText.text = string.Empty;
					chatWindow.SetActive(false);

					isGravestoneMoment = true;
					yield return StartCoroutine(CharacterEventCoroutine(AdEvents[2]));
					isGravestoneMoment = false;

					yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToTransform(blimp.transform, 0.8f));

					Singleton<ProgressManager>.Instance.firstBlimpAd = false;
					PlayerPrefsX.SetBool("firstBlimpAd", false);
				} else {
					yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToTransform(blimp.transform, 1.2f));
				}
			}

			// Zooms in to 8 for the ad and back to 14 afterwards, then returns the camera to its
			// target (0.5 s, or 1.2 s on challenge mountain).
			yield return StartCoroutine(Singleton<CameraRig>.Instance.ZoomTo(8.0f, 0.5f));

			Singleton<AdManager>.Instance.DisplayAd(false);
			while (Singleton<AdManager>.Instance.adShowing) {
				yield return 0;
			}

			yield return StartCoroutine(Singleton<CameraRig>.Instance.ZoomTo(14.0f, 0.5f));
			
			if (!Singleton<MapSpawner>.Instance.challengeMountainActive) {
				yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToTarget(0.5f));
			} else {
				yield return StartCoroutine(Singleton<CameraRig>.Instance.MoveToTarget(1.2f));
			}
		}

        timeSinceAd = 0;

		Singleton<Player>.Instance.canStart = true;
		Singleton<Player>.Instance.cantReallyStart = false;

		Singleton<GM>.Instance.ConversationComplete();
	}

	/// <summary>
	/// Levels 1–3, each gated by its EPathMakerArray flag. Level 2 offers index 1 in swipe mode and
	/// index 2 otherwise, both gated by flag 1.
	/// </summary>
	public void CheckPathMakerEvents() {
		if (Singleton<GM>.Instance.currentLevel == 1 && !Singleton<ProgressManager>.Instance.EPathMakerArray[0]) {
			CheckAndAddEvent(pathMakerEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 2 && !Singleton<ProgressManager>.Instance.EPathMakerArray[1] && Singleton<GM>.Instance.swipeMode) {
			CheckAndAddEvent(pathMakerEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 2 && !Singleton<ProgressManager>.Instance.EPathMakerArray[1] && !Singleton<GM>.Instance.swipeMode) {
			CheckAndAddEvent(pathMakerEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 3 && !Singleton<ProgressManager>.Instance.EPathMakerArray[3]) {
			CheckAndAddEvent(pathMakerEvents[3]);
		}
	}

	/// <summary>
	/// One event per level. The level-144 endless event is also gated by seenEndlessUnlock, and
	/// that flag is saved when the event is offered, before priority picks the winner.
	/// </summary>
	public void CheckGaryPineEvents() {
		if (Singleton<GM>.Instance.currentLevel == 4) {
			CheckAndAddEvent(garyPineEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 5) {
			CheckAndAddEvent(garyPineEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 7) {
			CheckAndAddEvent(garyPineEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 10) {
			CheckAndAddEvent(garyPineEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 16) {
			CheckAndAddEvent(garyPineEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 33) {
			CheckAndAddEvent(garyPineEvents[5]);
		} else if (Singleton<GM>.Instance.currentLevel == 320) {
			CheckAndAddEvent(garyPineEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 462) {
			CheckAndAddEvent(garyPineEvents[7]);
		} else if (Singleton<GM>.Instance.currentLevel == 585) {
			CheckAndAddEvent(garyPineEvents[8]);
		} else if (Singleton<GM>.Instance.currentLevel == 144 && !seenEndlessUnlock) {
			CheckAndAddEvent(garyPineEvents[9]);
			seenEndlessUnlock = true;
			PlayerPrefsX.SetBool("seenEndlessUnlock", true);
		}
	}

	/// <summary>
	/// Three separate chains. List indices do not follow level order (571, 660 and 795 use indices
	/// 10–12, and 485 uses 5), so a new entry needs both its level and its index placed here.
	/// </summary>
	private void CheckChuckEvents() {
		if (Singleton<GM>.Instance.currentLevel == 22) {
			CheckAndAddEvent(ChuckEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 28) {
			CheckAndAddEvent(ChuckEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 84) {
			CheckAndAddEvent(ChuckEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 163) {
			CheckAndAddEvent(ChuckEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 406) {
			CheckAndAddEvent(ChuckEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 571) {
			CheckAndAddEvent(ChuckEvents[10]);
		} else if (Singleton<GM>.Instance.currentLevel == 660) {
			CheckAndAddEvent(ChuckEvents[11]);
		} else if (Singleton<GM>.Instance.currentLevel == 795) {
			CheckAndAddEvent(ChuckEvents[12]);
		}

		if (Singleton<GM>.Instance.currentLevel == 485) {
			CheckAndAddEvent(ChuckEvents[5]);
		}

		if (Singleton<GM>.Instance.currentLevel == 223) {
			CheckAndAddEvent(ChuckEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 248) {
			CheckAndAddEvent(ChuckEvents[7]);
		} else if (Singleton<GM>.Instance.currentLevel == 261) {
			CheckAndAddEvent(ChuckEvents[8]);
		} else if (Singleton<GM>.Instance.currentLevel == 267) {
			CheckAndAddEvent(ChuckEvents[9]);
		}
	}

	/// <summary>
	/// As with the other characters, the index is matched to a level by hand; levels 706 and 770
	/// use indices 9 and 10, and 474 uses 7.
	/// </summary>
	private void CheckAngelaWolfeEvents() {
		if (Singleton<GM>.Instance.currentLevel == 47) {
			CheckAndAddEvent(AngelaWolfeEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 61) {
			CheckAndAddEvent(AngelaWolfeEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 312) {
			CheckAndAddEvent(AngelaWolfeEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 428) {
			CheckAndAddEvent(AngelaWolfeEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 706) {
			CheckAndAddEvent(AngelaWolfeEvents[9]);
		} else if (Singleton<GM>.Instance.currentLevel == 770) {
			CheckAndAddEvent(AngelaWolfeEvents[10]);
		}

		if (Singleton<GM>.Instance.currentLevel == 117) {
			CheckAndAddEvent(AngelaWolfeEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 118) {
			CheckAndAddEvent(AngelaWolfeEvents[5]);
		} else if (Singleton<GM>.Instance.currentLevel == 119) {
			CheckAndAddEvent(AngelaWolfeEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 127) {
			CheckAndAddEvent(AngelaWolfeEvents[8]);
		}

		if (Singleton<GM>.Instance.currentLevel == 474) {
			CheckAndAddEvent(AngelaWolfeEvents[7]);
		}
	}

	/// <summary>
	/// Levels 447 and 538 use indices 4 and 3, in that order.
	/// </summary>
	private void CheckSerenityEvents() {
		if (Singleton<GM>.Instance.currentLevel == 120) {
			CheckAndAddEvent(SerenityEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 137) {
			CheckAndAddEvent(SerenityEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 341) {
			CheckAndAddEvent(SerenityEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 447) {
			CheckAndAddEvent(SerenityEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 538) {
			CheckAndAddEvent(SerenityEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 686) {
			CheckAndAddEvent(SerenityEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 748) {
			CheckAndAddEvent(SerenityEvents[7]);
		}

		if (Singleton<GM>.Instance.currentLevel == 603) {
			CheckAndAddEvent(SerenityEvents[5]);
		}
	}

	/// <summary>
	/// The levels 351–374 chain covers the storm levels handled in PlayEvent.
	/// </summary>
	private void CheckBarbaraEvents() {
		if (Singleton<GM>.Instance.currentLevel == 182) {
			CheckAndAddEvent(BarbaraEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 203) {
			CheckAndAddEvent(BarbaraEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 329) {
			CheckAndAddEvent(BarbaraEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 527) {
			CheckAndAddEvent(BarbaraEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 636) {
			CheckAndAddEvent(BarbaraEvents[9]);
		}

		if (Singleton<GM>.Instance.currentLevel == 351) {
			CheckAndAddEvent(BarbaraEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 356) {
			CheckAndAddEvent(BarbaraEvents[5]);
		} else if (Singleton<GM>.Instance.currentLevel == 362) {
			CheckAndAddEvent(BarbaraEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 374) {
			CheckAndAddEvent(BarbaraEvents[7]);
		}

		if (Singleton<GM>.Instance.currentLevel == 726) {
			CheckAndAddEvent(BarbaraEvents[8]);
		}
	}

	/// <summary>
	/// Level 68 fixes yourFirstDevIsTim from the current control mode (swipe gives true) and
	/// persists it; every later developer event reads that choice. Most entries also set chatBranch
	/// before the event runs, so its "[BRn]" lines follow the combination of that flag and the
	/// control mode. Level 507 does not set it, and level 98 is offered only while ads are not
	/// removed.
	/// </summary>
	private void CheckDeveloperEvents() {
		if (Singleton<GM>.Instance.currentLevel == 68 && !Singleton<ProgressManager>.Instance.EDeveloperArray[0]) {
			if (!Singleton<GM>.Instance.swipeMode) {
				Singleton<ProgressManager>.Instance.yourFirstDevIsTim = false;
				PlayerPrefsX.SetBool("yourFirstDevIsTim", false);
			} else {
				Singleton<ProgressManager>.Instance.yourFirstDevIsTim = true;
				PlayerPrefsX.SetBool("yourFirstDevIsTim", true);
			}

			SetDevNameAndControlBranch();
			CheckAndAddEvent(DeveloperEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 75 && !Singleton<ProgressManager>.Instance.EDeveloperArray[1]) {
			SetDevNameAndControlBranch();
			CheckAndAddEvent(DeveloperEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 150 && !Singleton<ProgressManager>.Instance.EDeveloperArray[2]) {
			SetDevNameAndControlBranch();
			CheckAndAddEvent(DeveloperEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 302 && !Singleton<ProgressManager>.Instance.EDeveloperArray[3]) {
			SetDevNameAndControlBranch();
			CheckAndAddEvent(DeveloperEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 507 && !Singleton<ProgressManager>.Instance.EDeveloperArray[4]) {
			CheckAndAddEvent(DeveloperEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 98 && !Singleton<ProgressManager>.Instance.EDeveloperArray[5] && !Singleton<IapManager>.Instance.removeAds) {
			SetDevNameAndControlBranch();
			CheckAndAddEvent(DeveloperEvents[5]);
		}
	}

	/// <summary>
	/// One event per listed level, without a persisted flag.
	/// </summary>
	private void CheckBrianChanEvents() {
		if (Singleton<GM>.Instance.currentLevel == 196) {
			CheckAndAddEvent(BrianChanEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 289) {
			CheckAndAddEvent(BrianChanEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 393) {
			CheckAndAddEvent(BrianChanEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 489) {
			CheckAndAddEvent(BrianChanEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 624) {
			CheckAndAddEvent(BrianChanEvents[4]);
		}
	}

	/// <summary>
	/// Each yeti event is gated by its own EYetiArray flag; the levels are listed out of numeric
	/// order but each level matches only one entry.
	/// </summary>
	private void CheckYetiEvents() {
		if (Singleton<GM>.Instance.currentLevel == 18 && !Singleton<ProgressManager>.Instance.EYetiArray[0]) {
			CheckAndAddEvent(YetiEvents[0]);
		} else if (Singleton<GM>.Instance.currentLevel == 219 && !Singleton<ProgressManager>.Instance.EYetiArray[1]) {
			CheckAndAddEvent(YetiEvents[1]);
		} else if (Singleton<GM>.Instance.currentLevel == 241 && !Singleton<ProgressManager>.Instance.EYetiArray[2]) {
			CheckAndAddEvent(YetiEvents[2]);
		} else if (Singleton<GM>.Instance.currentLevel == 255 && !Singleton<ProgressManager>.Instance.EYetiArray[3]) {
			CheckAndAddEvent(YetiEvents[3]);
		} else if (Singleton<GM>.Instance.currentLevel == 264 && !Singleton<ProgressManager>.Instance.EYetiArray[4]) {
			CheckAndAddEvent(YetiEvents[4]);
		} else if (Singleton<GM>.Instance.currentLevel == 595 && !Singleton<ProgressManager>.Instance.EYetiArray[5]) {
			CheckAndAddEvent(YetiEvents[5]);
		} else if (Singleton<GM>.Instance.currentLevel == 601 && !Singleton<ProgressManager>.Instance.EYetiArray[6]) {
			CheckAndAddEvent(YetiEvents[6]);
		} else if (Singleton<GM>.Instance.currentLevel == 175 && !Singleton<ProgressManager>.Instance.EYetiArray [7]) {
			CheckAndAddEvent(YetiEvents[7]);
		} else if (Singleton<GM>.Instance.currentLevel == 435 && !Singleton<ProgressManager>.Instance.EYetiArray [8]) {
			CheckAndAddEvent(YetiEvents[8]);
		} else if (Singleton<GM>.Instance.currentLevel == 550 && !Singleton<ProgressManager>.Instance.EYetiArray [9]) {
			CheckAndAddEvent(YetiEvents[9]);
		} else if (Singleton<GM>.Instance.currentLevel == 87 && !Singleton<ProgressManager>.Instance.EYetiArray[10]) {
			CheckAndAddEvent(YetiEvents[10]);
        } else if (Singleton<GM>.Instance.currentLevel == 820 && !Singleton<ProgressManager>.Instance.EYetiArray[11]) {
            CheckAndAddEvent(YetiEvents[11]);
        } else if (Singleton<GM>.Instance.currentLevel == 823 && !Singleton<ProgressManager>.Instance.EYetiArray[12]) {
            CheckAndAddEvent(YetiEvents[12]);
        } else if (Singleton<GM>.Instance.currentLevel == 825 && !Singleton<ProgressManager>.Instance.EYetiArray[13]) {
            CheckAndAddEvent(YetiEvents[13]);
		}
	}

	/// <summary>
	/// In either mode, asks AdManager to cache an ad once more than 30 s of race time has passed
	/// since the last ad.
	/// </summary>
	public void FinishRace() {
		if (Singleton<GM>.Instance.timeExtensionMode) {
			if (timeSinceAd > 30) {
				Singleton<AdManager>.Instance.CacheAd(false);
			}
		} else {
			if (timeSinceAd > 30) {
				Singleton<AdManager>.Instance.CacheAd(false);
			}
		}
	}

	/// <summary>
	/// Runs only after more than 100 s of race time since the last ad, or on the first play of
	/// level 41, 54 or 108 outside the special modes. With ads removed, the special modes get
	/// nothing; otherwise it offers AdEvents[1] while the "LarryAlive" preference is true (the
	/// default), else AdEvents[0] only after more than 400 s.
	/// </summary>
	private void CheckAdEvents() {
		if (timeSinceAd > 100 || (Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel && (Singleton<GM>.Instance.currentLevel == 41 || Singleton<GM>.Instance.currentLevel == 54 || Singleton<GM>.Instance.currentLevel == 108) && !Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<GM>.Instance.timeExtensionMode)) {
			if (Singleton<IapManager>.Instance.removeAds) {
				if (!Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<GM>.Instance.timeExtensionMode) {
					if (PlayerPrefsX.GetBool("LarryAlive", true)) {
						CheckAndAddEvent(AdEvents[1]);
					} else {
						if (timeSinceAd > 400) {
							CheckAndAddEvent(AdEvents[0]);
						}
					}
				}
			} else {
				// In challenge mountain and time extension mode an ad event needs a highest level
				// above 55 and a ready ad.
				if (Singleton<MapSpawner>.Instance.challengeMountainActive) {
					if (Singleton<ProgressManager>.Instance.currentHighestLevel > 55 && Singleton<AdManager>.Instance.IsAdReady()) {
						CheckAndAddEvent(AdEvents[0]);
					}
				} else if (Singleton<GM>.Instance.timeExtensionMode) {
					if (Singleton<ProgressManager>.Instance.currentHighestLevel > 55 && Singleton<AdManager>.Instance.IsAdReady()) {
						CheckAndAddEvent(AdEvents[0]);
					}
				} else {
					// On a first play with an ad ready: below 38 gives AdEvents[0], 41 gives [3],
					// 42–51 give [0], 54 gives [4], 55–105 give [0], and 108 gives [5]. First
					// plays of 38–40, 52–53, 106–107 and 109 get no ad event.
					if (Singleton<AdManager>.Instance.IsAdReady()) {
						if (Singleton<GM>.Instance.currentLevel < 38) {
							CheckAndAddEvent(AdEvents[0]);
						} else if (Singleton<GM>.Instance.currentLevel == 41 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[3]);
						} else if (Singleton<GM>.Instance.currentLevel > 41 && Singleton<GM>.Instance.currentLevel < 52 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[0]);
						} else if (Singleton<GM>.Instance.currentLevel == 54 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[4]);
						} else if (Singleton<GM>.Instance.currentLevel > 54 && Singleton<GM>.Instance.currentLevel < 106 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[0]);
						} else if (Singleton<GM>.Instance.currentLevel == 108 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[5]);
						} else if (Singleton<GM>.Instance.currentLevel > 109 || Singleton<ProgressManager>.Instance.currentHighestLevel > Singleton<GM>.Instance.currentLevel) {
							// Random.Range(0, 3) returns 0, 1 or 2, so a scripted interstitial
							// event is picked about one time in three. It is taken by
							// interstitialEventCounter, which is then incremented and saved, until
							// the counter reaches the list length.
							if (UnityEngine.Random.Range(0, 3) == 1 && Singleton<ProgressManager>.Instance.interstitialEventCounter < AdEvents.Count && Singleton<ProgressManager>.Instance.currentHighestLevel > 109) {
								CheckAndAddEvent(AdEvents[Singleton<ProgressManager>.Instance.interstitialEventCounter]);
								Singleton<ProgressManager>.Instance.interstitialEventCounter++;
								PlayerPrefs.SetInt("interstitialEventCounter", Singleton<ProgressManager>.Instance.interstitialEventCounter);
							} else {
								CheckAndAddEvent(AdEvents[0]);
							}
						}
					} else {
						// Without a ready ad, only the scripted conversations for levels 41, 54,
						// 108 and 65 are offered; level 65 gets here only through the 100-second
						// timer.
						if (Singleton<GM>.Instance.currentLevel == 41 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[3]);
						} else if (Singleton<GM>.Instance.currentLevel == 54 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[4]);
						} else if (Singleton<GM>.Instance.currentLevel == 108 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[5]);
						} else if (Singleton<GM>.Instance.currentLevel == 65 && Singleton<ProgressManager>.Instance.currentHighestLevel <= Singleton<GM>.Instance.currentLevel) {
							CheckAndAddEvent(AdEvents[12]);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A lower priority value wins; on a tie the earlier offer is kept because the comparison is
	/// strict.
	/// </summary>
	private void CheckAndAddEvent(CharacterEvent e) {
		if (nextEvent == null || e.priority < nextEvent.priority) {
			nextEvent = e;
		}
	}

	/// <summary>
	/// Ignored unless the chat window is open. Setting both flags makes one tap finish the typing
	/// if a line is still appearing, and move to the next line if it has finished.
	/// </summary>
	public void ScreenTapped() {
		if (chatWindow.activeSelf) {
			nextChat = true;
			forceCompleteText = true;
		}
	}

	/// <summary>
	/// Appends a share tag chosen by currentEvent's character to a base string. The two developer
	/// entries swap characters depending on yourFirstDevIsTim, and with no current event or an
	/// unlisted character only the base string is shared.
	/// </summary>
	public void ShareConversation() {
		var shareString = "snowgame.example ";

		if (currentEvent != null) {
			if (currentEvent.charEnum == CharacterEnum.GaryPine) {
				shareString += "@Gary_Out";
			} else if (currentEvent.charEnum == CharacterEnum.AngelaWolfe) {
				shareString += "@UfoAngela";
			} else if (currentEvent.charEnum == CharacterEnum.Barbara) {
				shareString += "@Revelations_Now";
			} else if (currentEvent.charEnum == CharacterEnum.Chuck || currentEvent.charEnum == CharacterEnum.MaskedChuck) {
				shareString += "@ResistanceChuck";
			}  else if (currentEvent.charEnum == CharacterEnum.Serenity) {
				shareString += "@SkiPrayLove";
			} else if (currentEvent.charEnum == CharacterEnum.Tim && Singleton<ProgressManager>.Instance.yourFirstDevIsTim || currentEvent.charEnum == CharacterEnum.Dylan && !Singleton<ProgressManager>.Instance.yourFirstDevIsTim) {
				shareString += "@dev_one_example";
			}  else if (currentEvent.charEnum == CharacterEnum.Dylan && Singleton<ProgressManager>.Instance.yourFirstDevIsTim || currentEvent.charEnum == CharacterEnum.Tim && !Singleton<ProgressManager>.Instance.yourFirstDevIsTim) {
				shareString += "@dev_two_example";
			} else if (currentEvent.charEnum == CharacterEnum.Paul) {
				shareString += "@studio_example";
			} else if (currentEvent.charEnum == CharacterEnum.Larry) {
				shareString += "@AdGuruLarry";
			} else if (currentEvent.charEnum == CharacterEnum.BrianChan) {
				shareString += "@RealTruthDirect";
			}
		}

		StartCoroutine(ShareConversation(shareString));
	}

	private IEnumerator ShareConversation(string shareString) {
		// Forces the current line to finish typing and waits for the end of the frame before
		// SocialManager captures and shares; the flag is cleared once sharing is done.
		forceCompleteText = true;

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(Singleton<SocialManager>.Instance.ShareScreenSequence(shareString));

        forceCompleteText = false;
	}

	/// <summary>
	/// After 1 s, gives the first tree on a random side 2 or 3 birds (Range(2, 4) excludes 4), then
	/// sends the birds from the first ten trees on each side that have any. A roar and 1 s of
	/// camera shake follow, then 0.8 s of stillness, about 2.8 s in all; both tree lists must hold
	/// at least ten trees.
	/// </summary>
	private IEnumerator RoarCoroutine() {
		yield return StartCoroutine(Auto.Wait(1.0f));

		if (UnityEngine.Random.Range(0, 2) == 1) {
			Singleton<ProcGen>.Instance.leftTreeList[0].birdNumber = UnityEngine.Random.Range(2, 4);
		} else {
			Singleton<ProcGen>.Instance.rightTreeList[0].birdNumber = UnityEngine.Random.Range(2, 4);
		}

		for (var i = 0; i < 10; i++) {
			if (Singleton<ProcGen>.Instance.leftTreeList[i].birdNumber > 0) {
				Singleton<ProcGen>.Instance.leftTreeList[i].SendBirds();
			}

			if (Singleton<ProcGen>.Instance.rightTreeList[i].birdNumber > 0) {
				Singleton<ProcGen>.Instance.rightTreeList[i].SendBirds();
			}
		}

		Singleton<SoundManager>.Instance.Roar(-1);
		Singleton<CameraRig>.Instance.SetShake(0.225f, 0.01f);

		yield return StartCoroutine(Auto.Wait(1.0f));

		Singleton<CameraRig>.Instance.SetShake(0.0f, 0.0f);

		yield return StartCoroutine(Auto.Wait(0.8f));
	}

    /// <summary>
    /// Shows the phone animation with its sound for 3.4 s.
    /// </summary>
    private IEnumerator LarryPhoneCoroutine() {
		larryPhoneAnim.SetActive(true);
		Singleton<SoundManager>.Instance.DoofDoof();
		
		yield return StartCoroutine(Auto.Wait(3.4f));

		larryPhoneAnim.SetActive(false);
	}

	/// <summary>
	/// GetComponentsInChildren with true also finds buttons under inactive objects, so they can be
	/// disabled before their container is shown. They become clickable 0.25 s later through Invoke,
	/// which calls the method by its string name.
	/// </summary>
	private void ShowRatingOptions() {
		var trackedButtons = rateButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = false;
		}

		continueButton.SetActive(false);
		rateButtons.SetActive(true);

		Invoke("SetRatingButtonsInteractable", 0.25f);
	}

	private void ShowRemoveAdButtonsOptions() {
		var trackedButtons = removeAdButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = false;
		}

		continueButton.SetActive(false);
		removeAdButtons.SetActive(true);

		Invoke("SetRemoveAdsButtonsInteractable", 0.25f);
	}

	private void ShowEndlessOptions() {
		Debug.Log("ENDLESS BUTTONS");

		var trackedButtons = endlessButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = false;
		}

		continueButton.SetActive(false);
		endlessButtons.SetActive(true);

		Invoke("SetEndlessButtonsInteractable", 0.25f);
	}

	/// <summary>
	/// Maps the two flags to one of four branches: developer flag and swipe give "[BR1]", flag
	/// without swipe "[BR2]", neither "[BR3]", swipe without the flag "[BR4]".
	/// </summary>
	private void SetDevNameAndControlBranch() {
		if (Singleton<ProgressManager>.Instance.yourFirstDevIsTim && Singleton<GM>.Instance.swipeMode) {
			chatBranch = "[BR1]";
		} else if (Singleton<ProgressManager>.Instance.yourFirstDevIsTim && !Singleton<GM>.Instance.swipeMode) {
			chatBranch = "[BR2]";
		} else if (!Singleton<ProgressManager>.Instance.yourFirstDevIsTim && !Singleton<GM>.Instance.swipeMode) {
			chatBranch = "[BR3]";
		} else if (!Singleton<ProgressManager>.Instance.yourFirstDevIsTim && Singleton<GM>.Instance.swipeMode) {
			chatBranch = "[BR4]";
		}
	}

	private void SetRatingButtonsInteractable() {
		var trackedButtons = rateButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = true;
		}
	}

	private void SetRemoveAdsButtonsInteractable() {
		var trackedButtons = removeAdButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = true;
		}
	}

	private void SetEndlessButtonsInteractable() {
		var trackedButtons = endlessButtons.transform.GetComponentsInChildren<Button>(true);

		for (var i = 0; i < trackedButtons.Length; i++) {
			trackedButtons[i].interactable = true;
		}
	}

	/// <summary>
	/// Opens the rating page, closes the buttons and advances past the prompt. chatBranch is set in
	/// the same call, before the coroutine resumes on a later frame, so the "[BR3]" lines that
	/// follow are shown. Rating is then closed for good.
	/// </summary>
	public void RateGame() {
		AndroidNativeUtility.OpenAppRatingPage("market://details?id=com.example.slopegame");

		rateButtons.SetActive(false);
		continueButton.SetActive(true);
		ScreenTapped();

		chatBranch = "[BR3]";

		Singleton<ProgressManager>.Instance.ratingOpen = false;
		PlayerPrefsX.SetBool("ratingOpen", false);
	}

	/// <summary>
	/// Chooses the "[BR2]" lines and keeps rating open, so the next "[Ror]" conversation becomes a
	/// rating prompt again.
	/// </summary>
	public void RateLater() {
		rateButtons.SetActive(false);
		continueButton.SetActive(true);
		ScreenTapped();

		chatBranch = "[BR2]";

		Singleton<ProgressManager>.Instance.ratingOpen = true;
		PlayerPrefsX.SetBool("ratingOpen", true);
	}

	/// <summary>
	/// Chooses the "[BR1]" lines and closes rating for good.
	/// </summary>
	public void RateNoThanks() {
		rateButtons.SetActive(false);
		continueButton.SetActive(true);
		ScreenTapped();

		chatBranch = "[BR1]";

		Singleton<ProgressManager>.Instance.ratingOpen = false;
		PlayerPrefsX.SetBool("ratingOpen", false);
	}

	/// <summary>
	/// Does not advance the dialogue; the prompt line waits until RemoveAdsComplete is called with
	/// the purchase result.
	/// </summary>
	public void RemoveAds() {
		removeAdButtons.SetActive(false);

		Singleton<IapManager>.Instance.MakePurchase();
	}

	/// <summary>
	/// A successful purchase continues with the "[BR2]" lines, anything else with "[BR1]".
	/// </summary>
	public void RemoveAdsComplete(bool success) {
		if (success) {
			chatBranch = "[BR2]";
		} else {
			chatBranch = "[BR1]";
		}

		continueButton.SetActive(true);
		ScreenTapped();
	}

	public void RemoveNoThanks() {
		chatBranch = "[BR1]";

		removeAdButtons.SetActive(false);
		continueButton.SetActive(true);
		ScreenTapped();
	}

	/// <summary>
	/// Does not call ScreenTapped; it hands over to GM.Menu with true and 2 while the chat line is
	/// still waiting.
	/// </summary>
	public void EndlessYes() {
		endlessButtons.SetActive(false);
		continueButton.SetActive(true);

		Singleton<GM>.Instance.Menu(true, 2);
	}

	/// <summary>
	/// Closes the endless buttons and advances to the next line.
	/// </summary>
	public void EndlessNo() {
		endlessButtons.SetActive(false);
		continueButton.SetActive(true);
		ScreenTapped();
	}
}
