/*
 * Two reward kinds: gear unlock is 0 and challenge unlock is 1.
 */
using UnityEngine;

public enum RankReward
{
    gearUnlock, challengeUnlock
}
