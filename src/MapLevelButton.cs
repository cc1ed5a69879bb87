/*
 * Styles a map's level button from saved progress whenever its levelNum is assigned: it sets the
 * label, sprite and colour, enables or disables the MapButton, and sets the scale. The challenge
 * mode flag on MapSpawner picks between challenge progress and normal level progress. Awake caches
 * the Text, MapButton and Image, so levelNum must not be set before Awake runs. RefreshState
 * reassigns the stored number to restyle the button after progress changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLevelButton : MonoBehaviour
{

    Text text;
    MapButton button;
    Image image;

    int _levelNum;
    public int levelNum
    {
        get
        {
            return _levelNum;
        }
        set
        {
            _levelNum = value;
			//level numbers on the map are displayed as 1-initial number
            text.text = (value+1).ToString();

            // In challenge mode, the unlock and completion state comes from the challenge progress
            // queries instead of currentHighestLevel.
            if (Singleton<MapSpawner>.Instance.challengeMountainActive)
            {
                //make sure scale is reset. needed since during transition back from a level
                //scale of button is increased
                transform.localScale = new Vector3(1f, 1f, 1f);

                //have sprites and colours for challenge chamber
                image.sprite = skullSprite;

                 // Challenges up to and including the highest reached stay usable. For example,
                 // with a highest of 3, challenges 0 to 3 are enabled and 4 onward are inactive.
                 if (value > Singleton<ProgressManager>.Instance.GetChallengeHighest())
                {
                    SetInactive();
                }
                else
                {
                    button.enabled = true;
				    // Hard completion is checked first, so a challenge finished on both
				    // difficulties shows the hard colour.
				    if (Singleton<ProgressManager>.Instance.IsChallengeHardComplete(value))
				    {
					    image.color = challengeHardColour;
				    }
				    else if (Singleton<ProgressManager>.Instance.IsChallengeEasyComplete(value))
				    {
					    image.color = challengeEasyColour;
				    }
				    else
				    {
					    image.color = challengeOpenColour;
				    }
                }
            }
            else
            {
                // SetSprite must run before the state helpers below, because it fills the curr
                // colour fields they read.
                if (Singleton<LevelLoader>.Instance.IsHardLevel(value))
                {
                    SetSprite(true);
                }
                else
                {
                    SetSprite(false);
                }
			
			    // For example, with currentHighestLevel 5, levels 6 and up are inactive, 0 to 4
			    // show complete or perfect, and 5 is the enlarged active button.
			    if (value > Singleton<ProgressManager>.Instance.currentHighestLevel) 
			    {
				    SetInactive();
			    }
			    else if (value < Singleton<ProgressManager>.Instance.currentHighestLevel)
			    {
				    // APlusArray is indexed by level number, so it must be long enough to cover
				    // every level below currentHighestLevel.
				    if(Singleton<ProgressManager>.Instance.APlusArray[value])
				    {
					    SetPerfect();
				    }
				    else
				    {
					    SetComplete();
				    }
			    }
			    else if (value == 840 && Singleton<ProgressManager>.Instance.endingCompleted)
			    {
				    SetPerfect();
			    }
			    else
			    {
				    SetActive();
			    }
		    }

	    }
    }

	public Color challengeOpenColour;
	public Color challengeEasyColour;
	public Color challengeHardColour;
	public Color challengeInactiveColour;
    
    public Color activeColour;
    public Color hardActiveColour;
    /// <summary>
    /// The curr colour fields are filled only by SetSprite, so they hold default colours until a
    /// non-challenge levelNum has been set.
    /// </summary>
    Color currActiveColour;
    public Color completeColour;
    public Color hardCompleteColour;
    Color currCompleteColour;
    public Color perfectColour;
    public Color inactiveColour;
    public Color hardInactiveColour;
    Color currInactiveColour;

    public Sprite normalSprite;
    public Sprite hardSprite;
	public Sprite skullSprite;

    void Awake()
    {
        text = GetComponentInChildren<Text>();
        button = GetComponent<MapButton>();
        image = GetComponent<Image>();
    }

    /// <summary>
    /// MapButton's moved flag stops a drag of the map from also opening the level.
    /// </summary>
    public void LoadLevel()
    {
        //don't load the level if the button has been moved
        if (!button.moved)
        {
            Singleton<SceneManager>.Instance.LoadLevel(levelNum);
            Singleton<SoundManager>.Instance.ButtonSwitch();
        }
    }

    /// <summary>
    /// Only SetActive enlarges the button. Every other state resets the scale to 1.
    /// </summary>
    void SetActive()
    {
        button.enabled = true;

        image.color = currActiveColour;

        //make them bigger than other maps to indicate they can be interacted with
        transform.localScale = new Vector3(1.3f, 1.3f, 1f);
    }

    void SetInactive()
    {
        //button disabled
        button.enabled = false;

		// SetInactive is shared by both modes, so it checks the mode again to pick the colour.
		if(Singleton<MapSpawner>.Instance.challengeMountainActive)
		{
			image.color = challengeInactiveColour;
		}
		else
		{
			image.color = currInactiveColour;
		}

        //reset scale
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    void SetPerfect()
    {
        button.enabled = true;

        image.color = perfectColour;

        //reset scale
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    void SetComplete()
    {
        button.enabled = true;

        image.color = currCompleteColour;

        //reset scale
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    void SetSprite(bool isHard)
    {
        if (isHard)
        {
            image.sprite = hardSprite;
            currActiveColour = hardActiveColour;
            currCompleteColour = hardCompleteColour;
            currInactiveColour = hardInactiveColour;
        }
        else
        {
            image.sprite = normalSprite;
            currActiveColour = activeColour;
            currCompleteColour = completeColour;
            currInactiveColour = inactiveColour;
        }
    }

    /// <summary>
    /// Reassigning the cached number reruns the whole setter against the current progress data.
    /// </summary>
    public void RefreshState()
    {
        levelNum = _levelNum;
    }
}
