/*
 * Keeps the player's saved progress: cleared levels, gold grades, challenge times, endless bests,
 * currency, unlocked items and story event flags. Awake loads all of it from PlayerPrefs, and each
 * later change is written back at once. Start rebuilds the counters from the loaded arrays using
 * LevelLoader's limits and builds the cumulative XP table. It then grants items until the unlock
 * count matches what the rank allows. The Finish methods run at the end of a run; they update the
 * records and counters and report first-time results through out parameters. XP and rank are
 * recomputed on demand from those counters, so they depend on Start having run.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ProgressManager : Singleton<ProgressManager> {

	[HideInInspector]
	public const int SKIPS_ALLOWED = 3;
	public const int FIRST_REWARD_LEVEL = 5;

	/// <summary>
	/// Number of normal levels cleared, and so the index of the next new level; FinishLevel raises
	/// it by one per new clear.
	/// </summary>
	public int currentHighestLevel;

	public static int ENDLESS_GOLD = 1000;
	public static int ENDLESS_RED = 2000;
	public static int ENDLESS_HARD_GOLD = 1500;
	public static int ENDLESS_HARD_RED = 3000;
		
	/// <summary>
	/// Lowest level index, from 0 to currentHighestLevel, without a gold grade, or -1 when all of
	/// them have one.
	/// </summary>
	public int firstAPlus;
	public bool[] APlusArray;
	public bool[] hatsUnlockedArray;
	public bool[] bodiesUnlockedArray;
	public bool[] gearUnlockedArray;
	public bool[] EPathMakerArray;
	public bool[] EDeveloperArray;
	public bool[] EYetiArray;
	/// <summary>
	/// Best time per challenge level; a value of zero or below, including the -1 load default,
	/// means no time is recorded.
	/// </summary>
	public float[] challengeTimesArray;

	public int endlessBestDistance;
	public int endlessHardBestDistance;

	public int currency;
	
	public int myEnding; //Start screen ending
	public bool endingCompleted; //First endless finish

	public bool yourFirstDevIsTim;
	
	public bool ratingOpen;

	public int[] xpToRank;
	/// <summary>
	/// Running sums of xpToRank, built in Start; entry i is the total XP needed to leave rank i,
	/// e.g. xpToRank {100, 200} gives {100, 300}.
	/// </summary>
	private int[] totalXpToRank;

	public RankReward[] rankRewards;

	[HideInInspector]
	public int aPlusCount;
	[HideInInspector]
	public int aPlusDiamondCount;
	[HideInInspector]
	public int diamondsCompleteCount;
	[HideInInspector]
	public int challengeEasyCount;
	[HideInInspector]
	public int challengeGoldCount;

	[HideInInspector]
	public int skipsRemaining;
	[HideInInspector]
	public int firstSkipUsedTime;
	[HideInInspector]
	public int skipEventCounter;
	[HideInInspector]
	public int interstitialEventCounter;

	[HideInInspector]
	public bool firstBlimpAd = true;

	// Use this for initialization
	void Awake () {
		// Each read falls back to the given default when nothing has been saved yet.
		currentHighestLevel = PlayerPrefs.GetInt ("currentHighestLevel", 0);
		APlusArray = PlayerPrefsX.GetBoolArray ("APlusArray", false, 4000);
		hatsUnlockedArray = PlayerPrefsX.GetBoolArray ("hatsUnlockedArray", false, 100);
		bodiesUnlockedArray = PlayerPrefsX.GetBoolArray ("bodiesUnlockedArray", false, 100);
		gearUnlockedArray = PlayerPrefsX.GetBoolArray ("gearUnlockedArray", false, 100);

		EPathMakerArray = PlayerPrefsX.GetBoolArray("EPathMakerArray", false, 10);
		EDeveloperArray = PlayerPrefsX.GetBoolArray("EDeveloperArray", false, 10);
		EYetiArray = PlayerPrefsX.GetBoolArray("EYetiArray", false, 20);

		challengeTimesArray = PlayerPrefsX.GetFloatArray("challengeTimesArray", -1, 50);

		endlessBestDistance = PlayerPrefs.GetInt ("endlessDistance", 0);
		endlessHardBestDistance = PlayerPrefs.GetInt ("endlessHardDistance", 0);

		// Must run after currentHighestLevel and APlusArray are loaded, since it scans both.
		firstAPlus = FirstNonAPlusIndex();
		currency = PlayerPrefs.GetInt ("currency", 0);

		yourFirstDevIsTim = PlayerPrefsX.GetBool("yourFirstDevIsTim", false);
		ratingOpen = PlayerPrefsX.GetBool("ratingOpen", true);
		
		skipsRemaining = PlayerPrefs.GetInt("skipsRemaining", SKIPS_ALLOWED);
		firstSkipUsedTime = PlayerPrefs.GetInt("firstSkipUsedTime", -1);
		myEnding = PlayerPrefs.GetInt("myEnding", -1);
		endingCompleted = PlayerPrefsX.GetBool("endingCompleted", false);
		firstBlimpAd = PlayerPrefsX.GetBool("firstBlimpAd", true);
		skipEventCounter = PlayerPrefs.GetInt("skipEventCounter", 0);
		interstitialEventCounter = PlayerPrefs.GetInt("interstitialEventCounter", 6);

		// -1 means no ending has been picked; one of 0, 1 or 2 is drawn once and saved, so later
		// launches keep it.
		if(myEnding < 0)
		{
			UnityEngine.Random.seed = DateTime.Now.Millisecond * 100 + DateTime.Now.Second;
			myEnding = UnityEngine.Random.Range(0, 3);
			PlayerPrefs.SetInt("myEnding", myEnding);
		}

		DontDestroyOnLoad (gameObject);

		// On first run, item 0 of each kind starts unlocked, giving the three owned items that
		// MakePurchase treats as the start of the starter set.
		if (!hatsUnlockedArray [0])
		{
			hatsUnlockedArray [0] = true;
			PlayerPrefsX.SetBoolArray ("hatsUnlockedArray", hatsUnlockedArray);
			bodiesUnlockedArray [0] = true;
			PlayerPrefsX.SetBoolArray ("bodiesUnlockedArray", bodiesUnlockedArray);
			gearUnlockedArray [0] = true;
			PlayerPrefsX.SetBoolArray ("gearUnlockedArray", gearUnlockedArray);
		}
	}

	void Start()
	{
		// The gold counters are not saved, so they are rebuilt here from the saved flags and split
		// by IsHardLevel; GetXP reads them.
		for (int i = 0; i < APlusArray.Length; i++) 
		{
			if (APlusArray [i])
			{
				if(Singleton<LevelLoader>.Instance.IsHardLevel(i))
				{
					aPlusDiamondCount++;
				}
				else
				{
					aPlusCount++;
				}
			}
		}
		diamondsCompleteCount = GetDiamondsComplete();
		// A gold time also counts as an easy clear, adding one to each counter; times of zero or
		// below are skipped.
		for (int i = 0; i < challengeTimesArray.Length; i++)
		{
			if (challengeTimesArray [i] > 0) {
				if(challengeTimesArray [i] <= Singleton<LevelLoader>.Instance.ChallengeTimeGold(i))
				{
					challengeEasyCount++;
					challengeGoldCount++;
				}
				else if(challengeTimesArray [i] <= Singleton<LevelLoader>.Instance.ChallengeTimeEasy(i))
				{
					challengeEasyCount++;
				}
			}
		}
		Debug.Log("PROGRESS STARTING");
		// Must be built before GetRank is called in the loop below; xpToRank needs at least one
		// entry.
		totalXpToRank = new int[xpToRank.Length];
		totalXpToRank[0] = xpToRank[0];
		for(int i = 1; i < xpToRank.Length; i++)
		{
			totalXpToRank[i] = totalXpToRank[i - 1] + xpToRank[i];
		}
		// At rank 0, GetChallengeHighest is 0, so the target is 3 items; at rank 6 it is 3, giving
		// 6 + 3 - 1 = 8. Each MakePurchase call deducts 50 currency.
		while(GearNumUnlocked() < GetRank() + 3 - (GetChallengeHighest() + 1) / 4) //Start with three and then every four challenge stages get one unlock back
		{
			Vector2 result = MakePurchase();
			// A negative x is MakePurchase's no-item result and is not added to the menu.
			if(result.x >= 0)
				Singleton<InventoryMenu>.Instance.AddItemToMenu(result);
		}
	}

	public void GetMoney(int ammount)
	{
		currency += ammount;
		PlayerPrefs.SetInt ("currency", currency);
	}

	/// <summary>
	/// Deducts 50 currency and unlocks one locked item, returning (kind, index) with kind 0 for
	/// hats, 1 for bodies and 2 for gear.
	/// </summary>
	public Vector2 MakePurchase()
	{
		UnityEngine.Random.seed = DateTime.Now.Millisecond * 100 + DateTime.Now.Second;
		currency -= 50;
		PlayerPrefs.SetInt ("currency", currency);
		
		// These three counters hold how many items of each kind are still locked.
		int newHatIndex = 0;
		for(int i = 0; i < Singleton<InventoryManager>.Instance.hats.Length; i++)
		{
			if(!hatsUnlockedArray[i])
				newHatIndex++;
		}
		int newBodyIndex = 0;
		for(int i = 0; i < Singleton<InventoryManager>.Instance.bodies.Length; i++)
		{
			if(!bodiesUnlockedArray[i])
				newBodyIndex++;
		}
		int newGearIndex = 0;
		for(int i = 0; i < Singleton<InventoryManager>.Instance.gear.Length; i++)
		{
			if(!gearUnlockedArray[i])
				newGearIndex++;
		}
		
		int rnd = 0;
		
		// Total items minus locked ones, so this is the number already unlocked.
		int numLeft = Singleton<InventoryManager>.Instance.hats.Length + Singleton<InventoryManager>.Instance.bodies.Length + Singleton<InventoryManager>.Instance.gear.Length - newHatIndex - newBodyIndex - newGearIndex;
		
		// The 4th, 5th and 6th unlocks come from one starter set. Its index is read from
		// StartingGearSet, or drawn at random when none is stored, and the set's x, y and z give
		// the hat, body and gear indexes.
		if(numLeft == 3)
		{
			int newGearSetIndex = PlayerPrefs.GetInt("StartingGearSet", UnityEngine.Random.Range(0, Singleton<InventoryManager>.Instance.gearSetArray.Length));
			PlayerPrefs.SetInt("StartingGearSet", newGearSetIndex);
			hatsUnlockedArray[(int)Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].x] = true;
			PlayerPrefsX.SetBoolArray("hatsUnlockedArray", hatsUnlockedArray);
			return new Vector2(0, Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].x);
		}
		else if(numLeft == 4)
		{
			int newGearSetIndex = PlayerPrefs.GetInt("StartingGearSet", UnityEngine.Random.Range(0, Singleton<InventoryManager>.Instance.gearSetArray.Length));
			bodiesUnlockedArray[(int)Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].y] = true;
			PlayerPrefsX.SetBoolArray("bodiesUnlockedArray", bodiesUnlockedArray);
			return new Vector2(1, Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].y);
		}
		else if(numLeft == 5)
		{
			int newGearSetIndex = PlayerPrefs.GetInt("StartingGearSet", UnityEngine.Random.Range(0, Singleton<InventoryManager>.Instance.gearSetArray.Length));
			gearUnlockedArray[(int)Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].z] = true;
			PlayerPrefsX.SetBoolArray("gearUnlockedArray", gearUnlockedArray);
			return new Vector2(2, Singleton<InventoryManager>.Instance.gearSetArray[newGearSetIndex].z);
		}

		// Otherwise one locked item is drawn evenly across all kinds: rnd picks a slot in the
		// combined locked count, and the branches below map it to a kind and an offset within that
		// kind.
		rnd = UnityEngine.Random.Range(0, newHatIndex + newBodyIndex + newGearIndex);
		
		bool[] typeArray = hatsUnlockedArray;
		int typeNum = 0;
		if(rnd < newHatIndex)
			typeArray = hatsUnlockedArray;
		else if(rnd < newHatIndex + newBodyIndex)
		{
			typeArray = bodiesUnlockedArray;
			rnd = rnd - newHatIndex;
			typeNum = 1;
		}
		else if(rnd < newHatIndex + newBodyIndex + newGearIndex)
		{
			typeArray = gearUnlockedArray;
			rnd = rnd - (newHatIndex + newBodyIndex);
			typeNum = 2;
		}
		else
		{
			// Reached when nothing is locked; (-1, 0) signals that no item was unlocked.
			Debug.LogError("Unlocking Too many items");
			return new Vector2(-1,0);
		}
		
		// Walks to the (rnd + 1)-th locked entry, e.g. with 2 locked hats, 3 locked bodies and 1
		// locked gear, rnd 3 becomes body offset 1, the second locked body.
		int leftCounter = 0;
		int returnIndex = -1;
		while(leftCounter <= rnd)
		{
			returnIndex++;
			if(!typeArray[returnIndex])
				leftCounter++;
		}
		typeArray[returnIndex] = true;
		// All three arrays are saved because typeArray may refer to any of them.
		PlayerPrefsX.SetBoolArray ("hatsUnlockedArray", hatsUnlockedArray);
		PlayerPrefsX.SetBoolArray ("bodiesUnlockedArray", bodiesUnlockedArray);
		PlayerPrefsX.SetBoolArray ("gearUnlockedArray", gearUnlockedArray);
		return new Vector2(typeNum, returnIndex);
	}

	/// <summary>
	/// Records a normal level clear; firstComplete is true when this clears a new level, and
	/// firstGold when it earns the level's first gold grade.
	/// </summary>
	public void FinishLevel(int levelNumber, bool APlus, float timeDiff, out bool firstComplete, out bool firstGold)
	{
		// Stats get the previous gold flag, so this call must come before APlusArray is updated
		// below; in time extension mode no stats or gold grade are recorded.
		if (!Singleton<GM>.Instance.timeExtensionMode) 
        {
			Singleton<GameStats> .Instance.LevelCompleted(levelNumber, APlus, APlusArray[levelNumber], timeDiff);
        }
		
        // A clear at or beyond the frontier raises it by one, not to levelNumber + 1. Index 4 pays
        // 100, later indexes pay 5 on hard levels and 1 otherwise, and earlier ones pay nothing.
        if (levelNumber >= currentHighestLevel) 
        {
			currentHighestLevel++;
			PlayerPrefs.SetInt ("currentHighestLevel", currentHighestLevel);
			if(levelNumber >= FIRST_REWARD_LEVEL)
			{
				if(Singleton<LevelLoader>.Instance.IsHardLevel(levelNumber))
					GetMoney(5);
				else
					GetMoney(1);
			}
			else if(levelNumber == FIRST_REWARD_LEVEL - 1)
			{
				GetMoney(100);
			}
			firstComplete = true;
			// Keeps diamondsCompleteCount in step with GetDiamondsComplete for GetXP.
			if(Singleton<LevelLoader>.Instance.IsHardLevel(levelNumber))
			{
				diamondsCompleteCount++;
			}
		} 
        else
        {
			firstComplete = false;
		}
		
        if (!Singleton<GM>.Instance.timeExtensionMode && APlus && !APlusArray [levelNumber]) 
        {
			APlusArray [levelNumber] = true;
			PlayerPrefsX.SetBoolArray ("APlusArray", APlusArray);
            // The next ungraded index is searched for only when the current first one was just
            // graded.
            if(levelNumber == firstAPlus)
            {
                firstAPlus =  FirstNonAPlusIndex();
            }
			if(Singleton<LevelLoader>.Instance.IsHardLevel(levelNumber))
			{
				aPlusDiamondCount++;
            }
			else
			{
				aPlusCount++;
            }
			if(levelNumber >= FIRST_REWARD_LEVEL)
			{
				if(Singleton<LevelLoader>.Instance.IsHardLevel(levelNumber))
					GetMoney(25);
				else
					GetMoney(5);
			}
			firstGold = true;
		} 
        else 
        {
			firstGold = false;
		}
	}
	
	/// <summary>
	/// Scores a challenge run against GM's two time limits; a first-time flag is set only if the
	/// saved best did not already meet that limit.
	/// </summary>
	public void FinishChallengeLevel(int levelNumber, float time, out bool firstComplete, out bool firstGold)
	{
		// Receives the previous best before it is overwritten below.
		Singleton<GameStats>.Instance.ChallengeLevelCompleted(levelNumber, time, challengeTimesArray[levelNumber],
			Singleton<GM>.instance.easyTimeRequired, Singleton<GM>.instance.timeRequired);
		
		// E.g. with limit 30, a saved best of 35 and a time of 28 set firstGold; a saved best of
		// 25 would not, since that gold was already counted.
		if(challengeTimesArray[levelNumber] > Singleton<GM>.instance.timeRequired || challengeTimesArray[levelNumber] <= 0)
		{
			if(time <= Singleton<GM>.instance.timeRequired)
			{
				firstGold = true;
				challengeGoldCount++;
			}
			else
				firstGold = false;
		}
		else
		{
			firstGold = false;
		}
		if(challengeTimesArray[levelNumber] > Singleton<GM>.instance.easyTimeRequired || challengeTimesArray[levelNumber] <= 0)
		{
			if(time <= Singleton<GM>.instance.easyTimeRequired)
			{
				firstComplete = true;
				challengeEasyCount++;
			}
			else
				firstComplete = false;
		}
		else
		{
			firstComplete = false;
		}
		// A saved value of zero or below means no time yet, so any time replaces it.
		if(time < challengeTimesArray[levelNumber] || challengeTimesArray[levelNumber] <= 0)
		{
			challengeTimesArray[levelNumber] = time;
			PlayerPrefsX.SetFloatArray ("challengeTimesArray", challengeTimesArray);
		}
	}
	
	/// <summary>
	/// Compares against the old best before overwriting it, so a flag is set only on the run that
	/// first crosses a threshold; e.g. an old normal best of 900 and a run of 1200 set firstGold
	/// and newBest but not firstRed.
	/// </summary>
	public void FinishEndlessLevel(int distance, bool hard, out bool firstGold, out bool firstRed, out bool newBest)
	{
		firstGold = false;
		firstRed = false;
		newBest = false;
		if(hard)
		{
			if(distance > endlessHardBestDistance)
			{
				if(distance >= ENDLESS_HARD_RED && endlessHardBestDistance < ENDLESS_HARD_RED)
					firstRed = true;
				if(distance >= ENDLESS_HARD_GOLD && endlessHardBestDistance < ENDLESS_HARD_GOLD)
					firstGold = true;
				newBest = true;
				endlessHardBestDistance = distance;
				PlayerPrefs.SetInt ("endlessHardDistance", endlessHardBestDistance);
			}
		}
		else
		{
			if(distance > endlessBestDistance)
			{
				if(distance >= ENDLESS_RED && endlessBestDistance < ENDLESS_RED)
					firstRed = true;
				if(distance >= ENDLESS_GOLD && endlessBestDistance < ENDLESS_GOLD)
					firstGold = true;
				newBest = true;
				endlessBestDistance = distance;
				PlayerPrefs.SetInt ("endlessDistance", endlessBestDistance);
			}
		}
		Debug.Log("FINISHED ENDLESS: " + firstGold + ", " + firstRed);
	}

	/// <summary>
	/// Reloads the saved arrays, then marks levels 0 to 839 gold and sets challenge times 0 to 39
	/// to 6; the counters built in Start are left unchanged.
	/// </summary>
	private void UnlockAllLevels()
	{
		currentHighestLevel = 840;
		APlusArray = PlayerPrefsX.GetBoolArray ("APlusArray", false, 4000);
		for(int i = 0; i < 840; i++)
			APlusArray[i] = true;
		PlayerPrefsX.SetBoolArray ("APlusArray", APlusArray); 
		
		challengeTimesArray = PlayerPrefsX.GetFloatArray("challengeTimesArray", -1, 50);
		for(int i = 0; i < 40; i++)
			challengeTimesArray[i] = 6;
		PlayerPrefsX.SetFloatArray("challengeTimesArray", challengeTimesArray);
		
		PlayerPrefs.SetInt ("currentHighestLevel", currentHighestLevel);
	}

	/// <summary>
	/// Calls MakePurchase once per locked item, each call costing 50 currency.
	/// </summary>
	private void UnlockAllGear()
	{
		int numLeft = GearNumTotal() - GearNumUnlocked();
		
		Debug.Log("GEAR TO GET: " + numLeft);
		for(int i = 0; i < numLeft; i++)
			MakePurchase();
	}

	private void ClearProgress()
	{
		PlayerPrefs.DeleteAll ();
	}

	public void ClearInventory()
	{
		currency = 9999999;
		PlayerPrefs.SetInt ("currency", 0);
		
		hatsUnlockedArray = new bool[100];
		PlayerPrefsX.SetBoolArray ("hatsUnlockedArray", hatsUnlockedArray);
		bodiesUnlockedArray = new bool[100];
		PlayerPrefsX.SetBoolArray ("bodiesUnlockedArray", bodiesUnlockedArray);
		gearUnlockedArray = new bool[100];
		PlayerPrefsX.SetBoolArray ("gearUnlockedArray", gearUnlockedArray);
	}
	
	/// <summary>
	/// Scans indexes 0 to currentHighestLevel inclusive.
	/// </summary>
	private int FirstNonAPlusIndex()
	{
		for (int i = 0; i < currentHighestLevel + 1; i++) {
			if (!APlusArray [i])
				return i;
		}
		return -1;
	}

	public int GetNumUnlockedHats()
	{
		int counter = 0;
		for(int i = 0; i < hatsUnlockedArray.Length; i++)
		{
			if(hatsUnlockedArray[i])
				counter++;
		}
		return counter;
	}
	
	public int GetNumUnlockedBodies()
	{
		int counter = 0;
		for(int i = 0; i < bodiesUnlockedArray.Length; i++)
		{
			if(bodiesUnlockedArray[i])
				counter++;
		}
		return counter;
	}
	
	public int GetNumUnlockedGear()
	{
		int counter = 0;
		for(int i = 0; i < gearUnlockedArray.Length; i++)
		{
			if(gearUnlockedArray[i])
				counter++;
		}
		return counter;
	}

	//Saving Data
	public void SaveEventData(CharacterEvent e)
	{
		// A null event, or one for another character, saves nothing; eventNumber indexes that
		// character's flag array.
		if(e != null)
		{
			if(e.charEnum == CharacterEnum.PathMaker)
			{
				EPathMakerArray[e.eventNumber] = true;
				PlayerPrefsX.SetBoolArray("EPathMakerArray", EPathMakerArray);
			}
			else if(e.charEnum == CharacterEnum.Welvera)
			{
				EDeveloperArray[e.eventNumber] = true;
				PlayerPrefsX.SetBoolArray("EDeveloperArray", EDeveloperArray);
			}
			else if(e.charEnum == CharacterEnum.Yeti)
			{
				EYetiArray[e.eventNumber] = true;
				PlayerPrefsX.SetBoolArray("EYetiArray", EYetiArray);
			}
		}
	}
	
	public bool IsAllGearUnlocked()
	{
		return true;
	}
	
	public bool ChallengeMountainUnlocked()
	{
		return GetRank() >= 6;
	}
	
	/// <summary>
	/// Every six ranks opens four more challenge levels: rank 13 gives (12 / 6) * 4 - 1 = 7,
	/// clamped to 0 through 39.
	/// </summary>
	public int GetChallengeHighest()
	{
		return Mathf.Clamp(((GetRank() - (GetRank() % 6)) / 6) * 4 - 1, 0, 39);
	}
	
	//Rank system
	public int GetRank() //Number of levels beyond level 1 they are on
	{
		// Returns the first index whose cumulative total exceeds the current XP, e.g. 150 XP with
		// totals {100, 300} gives 1; past the last total it returns the table length.
		int currentXP = GetXP();
		for(int i = 0; i < totalXpToRank.Length; i++)
		{
			if(currentXP < totalXpToRank[i])
				return i; //Return level reached
		}
		return totalXpToRank.Length;
	}

	/// <summary>
	/// Fraction of the current rank's XP earned: with totals {100, 300}, 150 XP is rank 1 and fills
	/// (150 - 100) / 200 = 0.25; past the last rank it is full.
	/// </summary>
	public float GetRankBarFill()
	{
		int rank = GetRank();
		if(rank < xpToRank.Length)
		{
			if(rank == 0)
				return ((float)GetXP() / (float)xpToRank[rank]);
			else
				return ((float)(GetXP() - totalXpToRank[rank - 1]) / (float)xpToRank[rank]);
		}
		else
			return 1;
	}

	/// <summary>
	/// Counts hard levels below the frontier, so diamond clears are derived from
	/// currentHighestLevel alone.
	/// </summary>
	private int GetDiamondsComplete()
	{
		int counter = 0;
		for(int i = 0; i < currentHighestLevel; i++)
		{
			if(Singleton<LevelLoader>.Instance.IsHardLevel(i))
				counter ++;
		}
		return counter;
	}

	/// <summary>
	/// Recomputed from the counters on each call. The terms that subtract FIRST_REWARD_LEVEL make
	/// the first five levels worth nothing, and only the total is clamped; e.g. 3 golds and 10
	/// cleared levels, none hard, give -20 + 25 = 5.
	/// </summary>
	private int GetXP()
	{
		return Mathf.Max(0, 
        (aPlusDiamondCount) * 50 + //Gold PathMaker
		(challengeGoldCount) * 100 + //Gold Challenge - 100 for gold
		(aPlusCount - FIRST_REWARD_LEVEL) * 10 + //Gold Handmade //Gold isn't saved for hard backwards compatibility
		(challengeEasyCount) * 50 + //CHallenge - 50xp for challenge normal
		(diamondsCompleteCount) * 25 + //Normal Diamond Maker +25
		(currentHighestLevel - diamondsCompleteCount - FIRST_REWARD_LEVEL) * 5
		+ GetEndlessXP()
        );
	}

	/// <summary>
	/// Gives 50 per gold distance and 100 per red distance in each mode, up to 300 in all.
	/// </summary>
	private int GetEndlessXP()
	{
		int XP = 0;
		if(IsEndlessGoldComplete (false))
			XP += 50;
		if(IsEndlessGoldComplete (true))
			XP += 50;
		if(IsEndlessRedComplete (false))
			XP += 100;
		if(IsEndlessRedComplete (true))
			XP += 100;
		return XP;
	}

	/// <summary>
	/// Unplayed levels hold -1, so the &gt; 0 test keeps them from passing the limit check.
	/// </summary>
	public bool IsChallengeEasyComplete(int levelNumber)
	{
		return (challengeTimesArray[levelNumber] <= Singleton<LevelLoader>.Instance.ChallengeTimeEasy(levelNumber) && challengeTimesArray[levelNumber] > 0);
	}
	
	public bool IsChallengeHardComplete(int levelNumber)
	{
		return (challengeTimesArray[levelNumber] <= Singleton<LevelLoader>.Instance.ChallengeTimeGold(levelNumber) && challengeTimesArray[levelNumber] > 0);
	}

	/// <summary>
	/// Counts are read from the singleton instance's arrays.
	/// </summary>
	public int GearNumUnlocked()
	{
		return Singleton<ProgressManager>.Instance.GetNumUnlockedGear()
			+ Singleton<ProgressManager>.Instance.GetNumUnlockedBodies()
			+ Singleton<ProgressManager>.Instance.GetNumUnlockedHats();
	}

	public int GearNumTotal()
	{
		return Singleton<InventoryManager>.Instance.hats.Length
			+ Singleton<InventoryManager>.Instance.bodies.Length
			+ Singleton<InventoryManager>.Instance.gear.Length;
	}

	public bool IsEndlessGoldComplete(bool hard)
	{
		return hard ? endlessHardBestDistance >= ENDLESS_HARD_GOLD : endlessBestDistance >= ENDLESS_GOLD;
	}
	
	public bool IsEndlessRedComplete(bool hard)
	{
		return hard ? endlessHardBestDistance >= ENDLESS_HARD_RED : endlessBestDistance >= ENDLESS_RED;
	}

	public bool IsEndlessMountainUnlocked()
	{
		// Run 145 is level index 144, where Gary's endless-unlock event plays.
		return currentHighestLevel >= 144;
	}

	public bool IsEndlessHardUnlocked()
	{
		return endingCompleted;
	}

	public bool IsLarryAdviceUnlocked()
	{
		return true;
	}
}
