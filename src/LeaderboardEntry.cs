/*
 * Carries one leaderboard row's rank, score and name, with the score preformatted as text, and
 * writes it into a row's UI Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public struct LeaderboardData
{
    public int rank;
    public float score;
    public string playerName;
    public string scoreText;

    public LeaderboardData(int rank, float score, string playerName)
    {
        this.rank = rank;
        this.score = score;
        this.playerName = playerName;
        // "F2" always gives two decimals, for example 3.5f becomes "3.50", using the current
        // culture's separator.
        this.scoreText = score.ToString("F2");
    }
}

public class LeaderboardEntry : MonoBehaviour
{
    public Text rank;
    public Text playerName;
    public Text score;
    public Image backing;

    public void SetData(LeaderboardData data)
    {
        rank.text = data.rank.ToString();
        playerName.text = data.playerName;
        score.text = data.scoreText;
    }
}
