/*
 * Keeps a menu leaderboard and an in-game leaderboard in step, each using a fixed pool of rows
 * that are filled, hidden and reordered rather than created per score. SwitchSocialGlobal shows
 * loading and asks SocialManager for scores, and DisplayScores or ScoreLoadFailed then fills the
 * rows and re-enables the toggles. The last list shown stays in currData, which UpdatedPlayerRank
 * reads when RefreshPlayerTime moves the highlighted player row after a better time. Both lists
 * receive the same operations, so index i in either refers to the same rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardMenu : Singleton<LeaderboardMenu>
{

    /// <summary>
    /// Size of each row pool; scores past this count are not shown, and RankToIndex clamps ranks
    /// into it.
    /// </summary>
    public const int MAX_LEADERBOARD_ENTRIES = 26;

    public LeaderboardEntry entryPrefab;
    [HideInInspector]
    public List<LeaderboardEntry> entries;
    [HideInInspector]
    public List<LeaderboardEntry> inGameEntries;
    public Transform entryParent;
    public Transform inGameParent;

    public GameObject loading;
    public GameObject loadingInGame;

    public Color playerColour;

    /// <summary>
    /// Scores from the last DisplayScores call, which UpdatedPlayerRank treats as ordered lowest
    /// score first; null after a failed load.
    /// </summary>
    private List<LeaderboardData> currData;

    [HideInInspector]
    public bool isSocial;
    public Button socialGlobalButton;
    public Image socialGlobalIcon;
    public Button inGameSocialButton;
    public Image inGameSocialIcon;
    public Sprite socialIcon;
    public Sprite globalIcon;

    /// <summary>
    /// Zero or below means the player has no rank yet, and RefreshPlayerTime then starts from the
    /// bottom row.
    /// </summary>
    [HideInInspector]
    public int playerRank = -1;
    /// <summary>
    /// Starts at float.MaxValue so the first time passed to RefreshPlayerTime counts as an
    /// improvement.
    /// </summary>
    [HideInInspector]
    public float currBest = float.MaxValue;

    private void Awake()
    {
        entries = new List<LeaderboardEntry>();
        inGameEntries = new List<LeaderboardEntry>();

        isSocial = true;
        socialGlobalIcon.sprite = socialIcon;

        //populate list with leaderboard entries up to max
        for (int i = 0; i < MAX_LEADERBOARD_ENTRIES; i++)
        {
            LeaderboardEntry entryObject = Instantiate(entryPrefab);
            entryObject.transform.SetParent(entryParent, false);
            entries.Insert(i, entryObject);
            entryObject.gameObject.SetActive(false);

            LeaderboardEntry inGameEntry = Instantiate(entryPrefab);
            inGameEntry.transform.SetParent(inGameParent, false);
            inGameEntries.Insert(i, inGameEntry);
            inGameEntry.gameObject.SetActive(false);
        }
    }

    public void DisplayScores(List<LeaderboardData> data)
    {
        currData = data;

        //disable loading icon
        ClearLoading();

        //renable toggle button
        socialGlobalButton.interactable = true;
        inGameSocialButton.interactable = true;

        //fill entries with scores from list
        for (int i = 0; i < MAX_LEADERBOARD_ENTRIES; i++)
        {
            if (data != null)
            {
                if (i < data.Count)
                {
                    entries[i].gameObject.SetActive(true);
                    // Resetting to the prefab colour clears any player highlight left on this row
                    // by SetPlayerData or RefreshPlayerTime.
                    entries[i].backing.color = entryPrefab.backing.color;
                    entries[i].SetData(data[i]);

                    inGameEntries[i].gameObject.SetActive(true);
                    inGameEntries[i].backing.color = entryPrefab.backing.color;
                    inGameEntries[i].SetData(data[i]);
                }
                else
                {
                    entries[i].gameObject.SetActive(false);
                    inGameEntries[i].gameObject.SetActive(false);
                }
            }
            else
            {
                entries[i].gameObject.SetActive(false);
                inGameEntries[i].gameObject.SetActive(false);
            }
        }
    }

    public void RefreshPlayerTime(float time)
    {
        //reposition player entry and update

        if (time < currBest)
        {
            //new player rank
            int newRank = UpdatedPlayerRank(time);

            int indexToUse;
            // An unranked player takes over the bottom row, index 25, which is then moved up into
            // place.
            if (playerRank > 0)
                indexToUse = RankToIndex(playerRank);
            else
                indexToUse = MAX_LEADERBOARD_ENTRIES - 1;


            LeaderboardData data = new LeaderboardData(newRank, time, SocialManager.Instance.GetPlayerName());

            if (!entries[indexToUse].gameObject.activeSelf)
            {
                entries[indexToUse].gameObject.SetActive(true);
            }
            entries[indexToUse].backing.color = playerColour;

            // Moving the transform reorders the layout, and the RemoveAt and Insert below make the
            // same move in the list so list index keeps matching displayed order. Example: rank 5
            // improving to rank 3 takes row 4 and puts it at index 2, and the rows formerly at 2
            // and 3 shift to 3 and 4.
            entries[indexToUse].transform.SetSiblingIndex(RankToIndex(newRank));
            entries[indexToUse].SetData(data);

            var tempPrevious = entries[indexToUse];
            entries.RemoveAt(indexToUse);
            entries.Insert(RankToIndex(newRank), tempPrevious);

            if (!inGameEntries[indexToUse].gameObject.activeSelf)
            {
                inGameEntries[indexToUse].gameObject.SetActive(true);
            }
            inGameEntries[indexToUse].backing.color = playerColour;

            inGameEntries[indexToUse].transform.SetSiblingIndex(RankToIndex(newRank));
            inGameEntries[indexToUse].SetData(data);

            var tempPrevious2 = inGameEntries[indexToUse];
            inGameEntries.RemoveAt(indexToUse);
            inGameEntries.Insert(RankToIndex(newRank), tempPrevious2);
            

            // Stored only after both lists are moved, because indexToUse had to come from the old
            // rank.
            playerRank = newRank;
            currBest = time;

            //fix ranks
            for (int i = playerRank - 1; i < entries.Count; i++)
                entries[i].rank.text = (i + 1).ToString();
            for (int i = playerRank - 1; i < inGameEntries.Count; i++)
                inGameEntries[i].rank.text = (i+1).ToString();
        }
    }

    public void ClearLoading()
    {
        loading.SetActive(false);
        loadingInGame.SetActive(false);
    }
    /// <summary>
    /// Returns the 1-based rank newScore would take, lower scores being better. Scanning from the
    /// bottom, the first lower score places the player just below it: with scores 10, 12 and 15 and
    /// newScore 13, i = 1 matches and the result is 3; with newScore 9 nothing matches and the
    /// result is 1.
    /// </summary>
    private int UpdatedPlayerRank(float newScore)
    {
        // if there is no rankings there must be only 1 entry to make
        if (currData == null || currData.Count == 0)
        {
            return 1;
        }

        // if the rank of the player is either nonexistant or below the board, but within this score
        if ((playerRank > MAX_LEADERBOARD_ENTRIES || playerRank <= 0) && currData[currData.Count - 1].score < newScore)
        {
            // if player doesn't have a rank assume it is at the bottom of existing board
            if (playerRank <= 0)
            {
                return currData.Count + 1;
            }
            else
            {
                return playerRank;
            }
        }

        // from the bottom up, find the first score better than the new one
        for (int i = currData.Count - 1; i >= 0; i--)
        {
            if (currData[i].score < newScore)
            {
                return i + 2;
            }
        }

        // default to top of the rankings
        return 1;
    }

    /// <summary>
    /// Rank 30 maps to index 25, and rank 0 or below maps to 0.
    /// </summary>
    private int RankToIndex(int rank)
    {
        return Mathf.Clamp(rank - 1, 0, MAX_LEADERBOARD_ENTRIES - 1);
    }

    public void ShowLoading()
    {
        loading.SetActive(true);
        loadingInGame.SetActive(true);
    }

    /// <summary>
    /// Highlights and overwrites the row at this rank without moving the other rows.
    /// </summary>
    public void SetPlayerData(int rank, float score)
    {
        playerRank = rank;
        currBest = score;

        int indexToUse = RankToIndex(rank);

        LeaderboardData data = new LeaderboardData(rank, score, SocialManager.Instance.GetPlayerName());

        entries[indexToUse].gameObject.SetActive(true);
        entries[indexToUse].backing.color = playerColour;
        entries[indexToUse].SetData(data);

        
        inGameEntries[indexToUse].gameObject.SetActive(true);
        inGameEntries[indexToUse].backing.color = playerColour;

        inGameEntries[indexToUse].SetData(data);
    }

    /// <summary>
    /// The toggle buttons stay disabled until DisplayScores or ScoreLoadFailed enables them again.
    /// </summary>
    public void SwitchSocialGlobal()
    {
        isSocial = !isSocial;

        if (isSocial)
        {
            socialGlobalIcon.sprite = socialIcon;
            inGameSocialIcon.sprite = socialIcon;
        }
        else
        {
            socialGlobalIcon.sprite = globalIcon;
            inGameSocialIcon.sprite = globalIcon;
        }

        ShowLoading();

        //disable toggle while loading
        socialGlobalButton.interactable = false;
        inGameSocialButton.interactable = false;

        SocialManager.Instance.LoadScores();
    }

    public void ScoreLoadFailed()
    {
        DisplayScores(null);

        socialGlobalButton.interactable = true;
        inGameSocialButton.interactable = true;
    }
}
