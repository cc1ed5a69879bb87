/*
 * Parses two comma-separated level tables from text assets at startup and uses their rows to
 * configure procedural level generation. GetLevelDetailWithIndex reads the challenge table while
 * the challenge mountain is active and the regular table otherwise, so LoadLevel and IsHardLevel
 * follow the current mode. LoadLevel passes fourteen columns to ProcGen and then writes target
 * times and goal state into GM.
 */
using UnityEngine;
using System;

public class LevelLoader : Singleton<LevelLoader> {

	/// <summary>
	/// One row per level with 17 numeric columns.
	/// </summary>
	private float[,] levelDetails;
    private float[,] levelDetailsHard;

    private string[] levelHardNames;

    public TextAsset levelFile;
    public TextAsset hardLevelFile;

	// Returns level details for specified level and index
	public float GetLevelDetailWithIndex(int i, int j){

        if (MapSpawner.Instance.challengeMountainActive)
        {
            return levelDetailsHard[i, j];
        }
        else
        {
            return levelDetails[i, j];
        }
		
	}
		
	void Awake ()
    {
        //load actual file
        string[] lineArrayStrings = levelFile.text.Split("\n"[0]);
        levelDetails = new float[lineArrayStrings.Length - 1, 17];
        for (int i = 1; i < lineArrayStrings.Length; i++)
        {
            string[] splits = lineArrayStrings[i].Split(","[0]);
            for (int j = 0; j < splits.Length; j++)
            {
                levelDetails[i - 1, j] = ConvertStringFloat(splits[j]);
            }
        }

        //load hard file
        lineArrayStrings = hardLevelFile.text.Split("\n"[0]);
        levelDetailsHard = new float[lineArrayStrings.Length - 1, 17];
        levelHardNames = new string[lineArrayStrings.Length - 1];
        for (int i = 1; i < lineArrayStrings.Length; i++)
        {
            string[] splits = lineArrayStrings[i].Split(","[0]);
            for (int j = 0; j < splits.Length; j++)
            {
                // In the hard file the last cell on each line is the level name, kept as text, and
                // the cells before it are parsed as numbers.
                if (j < splits.Length-1)
                {
                    levelDetailsHard[i - 1, j] = ConvertStringFloat(splits[j]);
                }
                else
                {
                    levelHardNames[i - 1] = splits[j];
                }
            }
        }

        DontDestroyOnLoad(gameObject);
    }

	public void LoadLevel(int levelNum)
    {
        GM.Instance.currentLevel = levelNum;
		// Columns 0 to 5 and 10 to 13 are truncated to ints, and columns 6 to 9 are passed as
		// floats.
		ProcGen.Instance.CreateRandomLevel(
            (int)GetLevelDetailWithIndex(levelNum, 0),
            (int)GetLevelDetailWithIndex(levelNum, 1),
            (int)GetLevelDetailWithIndex(levelNum, 2),
            (int)GetLevelDetailWithIndex(levelNum, 3),
            (int)GetLevelDetailWithIndex(levelNum, 4),
            (int)GetLevelDetailWithIndex(levelNum, 5),
            GetLevelDetailWithIndex(levelNum, 6),
            GetLevelDetailWithIndex(levelNum, 7),
            GetLevelDetailWithIndex(levelNum, 8),
            GetLevelDetailWithIndex(levelNum, 9),
            (int)GetLevelDetailWithIndex(levelNum, 10),
            (int)GetLevelDetailWithIndex(levelNum, 11),
            (int)GetLevelDetailWithIndex(levelNum, 12),
            (int)GetLevelDetailWithIndex(levelNum, 13)
            );

        if (MapSpawner.Instance.challengeMountainActive)
        {
            // Subtracting 0.005 before rounding to two decimals pulls the time down: 12.347
            // becomes 12.342, then 12.34.
            GM.Instance.easyTimeRequired = (float)System.Math.Round((GetLevelDetailWithIndex(levelNum, 14) - 0.005), 2);
            GM.Instance.timeRequired = (float)System.Math.Round((GetLevelDetailWithIndex(levelNum, 15) - 0.005), 2);
        }
        else
        {
            // Regular targets scale ProcGen's APlusTime by column 14 and add column 15, so the
            // level has to be generated first.
            GM.Instance.timeRequired = (float)System.Math.Round(((ProcGen.Instance.APlusTime * GetLevelDetailWithIndex(levelNum, 14)) + GetLevelDetailWithIndex(levelNum, 15) - 0.005), 2);
        }

        // Levels below currentHighestLevel get a time goal.
        if (levelNum < ProgressManager.Instance.currentHighestLevel)
            GM.Instance.currentGoalIsTime = true;
        else
            GM.Instance.currentGoalIsTime = false;

        GM.Instance.currentGoalAttempts = 0;
    }

    public void LoadEndlessLevel(bool isCrazyMode)
    {
        // -1 marks an endless run rather than a table level.
        GM.Instance.currentLevel = -1;
        ProcGen.Instance.CreateEndlessLevel(isCrazyMode);
    }

	/// <summary>
	/// Returns 0 when the text cannot be parsed, after writing the reason to the console.
	/// </summary>
	public float ConvertStringFloat(string stringVal){
		float floatVal = 0;
		try{
			// The tables write decimal points, whatever the device's culture.
			floatVal = Convert.ToSingle(stringVal, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch(OverflowException) {
			Console.WriteLine("The conversion from string-to-float overflowed.");
		}
		catch(FormatException) {
			Console.WriteLine("The string is not formatted as a float.");
		}
		catch(ArgumentNullException) {
			Console.WriteLine("The string is null.");
		}
		
		stringVal = Convert.ToString(floatVal);
		return floatVal;
	}

    public bool IsHardLevel(int levelNum)
    {
        // Column 16 equal to 1 marks a hard level; a negative number such as the endless -1
        // returns false without reading the table.
        if (levelNum >= 0 && GetLevelDetailWithIndex(levelNum, 16) == 1)
            return true;
        else return false;
    }

    public string HardLevelName(int levelNum)
    {
        return levelHardNames[levelNum];
    }

    public float ChallengeTimeEasy(int challengeID)
    {
        // An ID past the last challenge row returns a fixed time instead of indexing past the
        // table.
        if (challengeID < levelDetailsHard.GetLength(0))
            return (float)System.Math.Round((levelDetailsHard[challengeID, 14] - 0.005), 2);
        else
            return 110;
    }

    public float ChallengeTimeGold(int challengeID)
    {
        if(challengeID < levelDetailsHard.GetLength(0))
            return (float)System.Math.Round((levelDetailsHard[challengeID, 15] - 0.005), 2);

        return 100;
    }

}
