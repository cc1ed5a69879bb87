/*
 * Drives the rank-up popup. RankUp fills in the old and new level texts, then uses the rank's
 * entry in the progress manager's reward table to either grant the next purchasable item or
 * announce challenge runs. The chosen reward is kept in unlockID, challengeUnlock and
 * currentRewardName. EquipUnlockItem and ShareLevelUp read those fields, so they only make sense
 * after a RankUp call. RankUpFinished animates the rank bar, and shortly after,
 * DisableRankUpScreen hides every reward view so the next rank-up starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankRewardController : MonoBehaviour
{
    public Animator rankUpAnimator;
    public Text rankUpOldRankText;
    public Text rankUpNewRankText;
    public Text rankUpRewardText;
    public Transform rankFill;
    public Text rankText;
    public Image backing;
    public Image banner;
    public HatListElement hatView;
    public BodyListElement bodyView;
    public GearListElement gearView;
    public GameObject challengeRoot;
    public Text challengeText;
    public Color defaultColor;
    public Color challengeColor;
    public Text useButtonText;
    public GameObject gearButton;

    /// <summary>
    /// Holds the category in x (0 hat, 1 body, 2 gear) and the item index in y, as returned by
    /// MakePurchase; an x below zero means no item was granted.
    /// </summary>
    private Vector2 unlockID;

    /// <summary>
    /// True when the last reward was a challenge unlock, which makes the use button go to the menu
    /// instead of equipping an item.
    /// </summary>
    private bool challengeUnlock;

    public Image darkenLayer;

    /// <summary>
    /// Handler for the popup's use button. For a challenge reward it calls Menu with whether
    /// challenge mountain is not active. Otherwise it stores y as the current item of the category
    /// in x, applies that item to the player, then rechecks the 80s gear status and saves the
    /// selection. When x is below zero none of the three branches runs, but the check and the save
    /// still do.
    /// </summary>
    public void EquipUnlockItem()
    {
        if(challengeUnlock)
        {
            Singleton<GM>.Instance.Menu(!Singleton<MapSpawner>.Instance.challengeMountainActive, 1);
            Singleton<SoundManager>.Instance.ButtonForward();
        }
        else
        {
            //equip item
            if((int)unlockID.x == 0)
            {
                Singleton<InventoryManager>.Instance.currHat = (int)unlockID.y;
                Singleton<Player>.Instance.SetHat(Singleton<InventoryManager>.Instance.GetHatWithID(Singleton<InventoryManager>.Instance.currHat));
            }
            else if((int)unlockID.x == 1)
            {
                Singleton<InventoryManager>.Instance.currBody = (int)unlockID.y;
                Singleton<Player>.Instance.SetBody(Singleton<InventoryManager>.Instance.GetBodyWithID(Singleton<InventoryManager>.Instance.currBody));
            }
            else if((int)unlockID.x == 2)
            {
                Singleton<InventoryManager>.Instance.currGear = (int)unlockID.y;
                Singleton<Player>.Instance.SetGear(Singleton<InventoryManager>.Instance.GetGearWithID(Singleton<InventoryManager>.Instance.currGear));
            }
            
            Singleton<InventoryManager>.Instance.Check80sGearStatus();
            Singleton<SoundManager>.Instance.ButtonSwitch();
            Singleton<InventoryManager>.Instance.SaveSelection();
        }
    }

    /// <summary>
    /// The bar is reset to zero width first so it visibly grows to the new fill over 0.5 seconds.
    /// DisableRankUpScreen is called by name through Invoke 0.3 seconds later, so renaming that
    /// method breaks the hide.
    /// </summary>
    public void RankUpFinished()
    {
        rankUpAnimator.SetTrigger("RankUpFinished");

        rankFill.localScale = new Vector3(0, 1, 1);
        StartCoroutine(Auto.ScaleTo(rankFill, new Vector3(Singleton<ProgressManager>.Instance.GetRankBarFill(), 1, 1), 0.5f,EaseType.SineInOut));
        rankText.text = "LEVEL " + Singleton<ProgressManager>.Instance.GetRank();
        Invoke("DisableRankUpScreen", 0.3f);
    }

    public void RankUp(int rank)
    {
        rankUpAnimator.SetTrigger("RankUp");
        // Example: rank 12 shows LEVEL 11 moving to LEVEL 12.
        rankUpOldRankText.text = "LEVEL " + (rank - 1);
        rankUpNewRankText.text = "LEVEL " + rank;

        Singleton<SoundManager>.Instance.RankUp();
  
        // The reward table is indexed from zero while ranks start at 1, so rank 1 reads entry 0.
        // An entry of 0 means an item reward; any other value means a challenge reward.
        if(Singleton<ProgressManager>.Instance.rankRewards[rank-1] == 0)
        {
            //item
            GetItemReward();
        }
        else
        {
            GetChallengeReward(rank);

        }

        // Both achievements are reported with progress 100 only when exactly that rank is reached.
        if (rank == 110)
            Singleton<SocialManager>.Instance.ProgressAchievement((int)SocialManager.AchievementNames.HEROES_CHEST, 100);
        if (rank == 55)
            Singleton<SocialManager>.Instance.ProgressAchievement((int)SocialManager.AchievementNames.HALF_HEROES_CHEST, 100);
    }

    /// <summary>
    /// Hides all three item views and the challenge view so the next RankUp shows only the one it
    /// turns on. It also moves the backing to x 1400, clears the darkening and puts the old rank
    /// text back at anchored position (0, -85).
    /// </summary>
    private void DisableRankUpScreen()
    {
        darkenLayer.color = new Color(0,0,0,0);
        backing.transform.SetLocalPosX(1400f);
        hatView.gameObject.SetActive(false);
        bodyView.gameObject.SetActive(false);
        gearView.gameObject.SetActive(false);
        challengeRoot.SetActive(false);
        gameObject.SetActive(false);
        rankUpOldRankText.rectTransform.anchoredPosition = new Vector2(0f, -85f);
    }

    void GetItemReward(bool isSecret = false)
    { 
        challengeUnlock = false;

        // MakePurchase picks the granted item; the result is kept so EquipUnlockItem can equip it
        // later.
        unlockID = Singleton<ProgressManager>.Instance.MakePurchase();

        if(unlockID.x >= 0)
        {
            Singleton<InventoryMenu>.Instance.AddItemToMenu(unlockID);

            useButtonText.text = "USE";
            gearButton.SetActive(true);
            //show item view


            if((int)unlockID.x == 0)
            {
                HatDefinition hat = Singleton<InventoryManager>.Instance.hats[(int)unlockID.y];
                backing.color = hat.shopColour;
                banner.color = hat.shopColour;
                rankUpRewardText.text = hat.itemName.ToUpper();
                hatView.gameObject.SetActive(true);
                hatView.hat = hat;
            }
            else if((int)unlockID.x == 1)
            {
                BodyDefinition body = Singleton<InventoryManager>.Instance.bodies[(int)unlockID.y];
                backing.color = body.shopColour;
                banner.color = body.shopColour;
                rankUpRewardText.text = body.itemName.ToUpper();
                bodyView.gameObject.SetActive(true);
                bodyView.body = body;
            }
            else if((int)unlockID.x == 2)
            {
                GearDefinition gear = Singleton<InventoryManager>.Instance.gear[(int)unlockID.y];
                backing.color = gear.shopColour;
                banner.color = gear.shopColour;           
                rankUpRewardText.text = gear.itemName.ToUpper();
                gearView.gameObject.SetActive(true);
                gearView.gear = gear;
            }

            // The upper-cased item name shown on screen is also the name ShareLevelUp uses.
            currentRewardName = rankUpRewardText.text;
        }
        else
        {
            // With no item left to grant, only the reward text and the share name are changed
            // here.
            rankUpRewardText.text = "OUT OF GEAR";
            currentRewardName = rankUpRewardText.text;
        }
    }

    void GetChallengeReward(int rank)
    {
        challengeUnlock = true;

        useButtonText.text = "VIEW";
        
        //show challenge view

        challengeRoot.SetActive(true);
        backing.color = challengeColor;
        banner.color = challengeColor;
        gearButton.SetActive(false);

        // Rank 6 unlocks the mountain itself. Later ranks announce a block of four runs using
        // integer division: rank 12 gives 12 / 6 = 2, so runs 5-8, and rank 13 also gives 2 and
        // shows 5-8.
        if (rank == 6)
        {
            challengeText.text = "CHALLENGE MOUNTAIN";
            rankUpRewardText.text = string.Empty;
            Singleton<SocialManager>.Instance.ProgressAchievement((int)SocialManager.AchievementNames.CHALLENGE_MOUNTAIN, 100);
            currentRewardName = "CHALLENGE MOUNTAIN";
        }
        else
        {
            challengeText.text = ((rank / 6) * 4 - 3) + "-" + ((rank / 6) * 4);
            rankUpRewardText.text = "NEW CHALLENGE RUNS";
            currentRewardName = "CHALLENGE MOUNTAIN RUNS " + challengeText.text;
        }

        // If the player is already on challenge mountain, the GM next button is made interactable.
        if (Singleton<MapSpawner>.Instance.challengeMountainActive) 
        {
            Singleton<GM>.Instance.nextButton.GetComponent<Button>().interactable = true;
        }
    }

    #region SoundFunctions
    /// <summary>
    /// Each of these three methods forwards to a single rank-up sound on the SoundManager.
    /// </summary>
    public void RewardChangeShoowsh()
    {
        Singleton<SoundManager>.Instance.RankUpSlide();
    }

    public void RewardDing1() {
        Singleton<SoundManager>.Instance.RankUpPop();
    }

    public void RewardDing2() {
        Singleton<SoundManager>.Instance.RankUpPrize();
    }
    #endregion 

    public void ShareLevelUp()
    {
        // currentRewardName comes from whichever reward branch ran last. Before any rank-up it is
        // null, which string concatenation turns into an empty string.
        string shareMessage = "I just levelled up in Skiing Yeti Mountain and unlocked: " + currentRewardName + ". slopes-game.example";

        Singleton<SocialManager>.Instance.ShareScreen(shareMessage);
    }

    string currentRewardName;
}
