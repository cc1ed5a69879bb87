/*
 * Plays end-of-race reward effects: each method triggers a sound, and the two money methods also
 * animate a counter and update GM's money.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour {
    public Animator rewardMoney;
    public Animator goldMoney;


    public void FinishGoldSound() {
        Singleton<SoundManager>.Instance.FinishGold();
    }
    public void AddMoney () {
        // While GM blocks the shop button, the method skips the animation, the money update and
        // the sound.
        if (!Singleton<GM>.Instance.blockShopButtonAppearing) {
            rewardMoney.SetTrigger("AddMoney");
            Singleton<GM>.Instance.UpdateMoneyRaceComplete();
            Singleton<SoundManager>.Instance.AddMoney();
        }
    }

    public void GoldMoney () {
        if (!Singleton<GM>.Instance.blockShopButtonAppearing) {
            goldMoney.SetTrigger("AddMoney");
            Singleton<GM>.Instance.UpdateMoney();
            Singleton<SoundManager>.Instance.AddMoreMoney();
        }
    }

    public void DiamondSound() {
        Singleton<SoundManager>.Instance.DiamondLevel();
    }

}
