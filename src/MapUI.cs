using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the map overlay: jump buttons for latest level and first A+, the advice button, and the
/// mode tabs for story, challenge and endless.
/// </summary>
public class MapUI : Singleton<MapUI> {
	public MapCameraTarget cameraTarget;
	public Text noAPlusText;
	public Text latestText;
	public Text rankText;
	public Animator latestButton, goldButton, larryButton;
	public Button storyButton;
	public RectTransform storyParent;
	public Button challengeButton;
	public RectTransform challengeParent;
	public Button timeButton;
	public RectTransform timeParent;

	public GameObject challengeProgressRoot;
	public Text challengeGoldText, challengeRedText;

	public GameObject infiniteModeButtons;
	public GameObject infiniteHardLocked, infiniteHardUnlocked;
	public Image infiniteHardImage, infiniteNormalImage, infiniteBarImage;
	public Color lockedColor, unlockedColor, easyCompleteColor, hardCompleteColor;

	void Start() {
		SetupUI();
		RefreshMapUI();
	}

	//This method sets up the map UI
	//It works out which text to show at the top
	//and whether the advice button is shown, moving the gold button to make room
	public void SetupUI() {
		// Progress indices are zero based, so one is added for display; a firstAPlus of -1 would
		// show as 0.
		noAPlusText.text = (Singleton<ProgressManager>.Instance.firstAPlus + 1).ToString();
		latestText.text = (Singleton<ProgressManager>.Instance.currentHighestLevel + 1).ToString();
		rankText.text = Singleton<ProgressManager>.Instance.GetRank().ToString();
		// The gold button sits lower, at -120, only when the advice button is shown, so the two do
		// not overlap.
		RectTransform c = goldButton.GetComponent<RectTransform>();
		if (Singleton<ProgressManager>.Instance.IsLarryAdviceUnlocked()) {
			c.anchoredPosition = new Vector2(c.anchoredPosition.x, -120f);
			larryButton.gameObject.SetActive(true);
		} else {
			c.anchoredPosition = new Vector2(c.anchoredPosition.x, -90f);
			larryButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs every frame so the jump buttons slide in or out as the camera scrolls.
	/// </summary>
	void Update() {
		//if not in any mountains
		if (!Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<MapSpawner>.Instance.infiniteMountainActive) {
			//if far above the first unbeaten button, show the button
			if (cameraTarget.transform.position.y - 500f > Singleton<MapSpawner>.Instance.GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.currentHighestLevel).y) {
				latestButton.SetBool("OnScreen", true);
			} else {
				latestButton.SetBool("OnScreen", false);
			}
			// A negative firstAPlus means there is no A+ target, so the gold button stays hidden.
			if (Singleton<ProgressManager>.Instance.firstAPlus >= 0) {
				//if close to the first A+ button, hide the button
				float aPlusPos = Singleton<MapSpawner>.Instance.GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.firstAPlus).y;
				// Hidden while the camera is within 500 units either side of the A+ button, since
				// it is already in view.
				if (cameraTarget.transform.position.y - 500f < aPlusPos && cameraTarget.transform.position.y + 500f > aPlusPos) {
					goldButton.SetBool("OnScreen", false);
				} else if (Singleton<ProgressManager>.Instance.firstAPlus != Singleton<ProgressManager>.Instance.currentHighestLevel) {
					goldButton.SetBool("OnScreen", true);
				} else {
					goldButton.SetBool("OnScreen", false);
				}
			} else {
				goldButton.SetBool("OnScreen", false);
			}
		} else {
			latestButton.SetBool("OnScreen", false);
			goldButton.SetBool("OnScreen", false);
		}

		// Only animated when SetupUI enabled it; the advice manager decides whether it flashes.
		if (larryButton.isActiveAndEnabled) {
			if (Singleton<LarryAdviceManager>.Instance.IsFlashing()) {
				larryButton.SetBool("OnScreen", true);
			} else {
				larryButton.SetBool("OnScreen", false);
			}
		}
	}

	//This method moves the camera to the camera target at the top of the mountian
	//it is the callback for a button
	public void MoveToTop() {
		// Zero is the top of the mountain in map space.
		cameraTarget.SetTargetPos(0f);
	}

	//This method moves the camera to the camera target positioned at the first A+ button
	//it is the callback for a button
	public void MoveToFirstAPlus() {
		cameraTarget.SetTargetPos(Singleton<MapSpawner>.Instance.GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.firstAPlus).y);
	}

	//This method moves the camera to the camera target positioned at the latest unbeaten level
	//it is the callback for a button
	public void MoveToLatest() {
		cameraTarget.SetTargetPos(Singleton<MapSpawner>.Instance.GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.currentHighestLevel).y);
	}


	//This method shows the control settings options panel
	//it is the callback for a button
	public void ShowControlOptions() {
		Singleton<SceneManager>.Instance.ShowControlOptions();
	}
	/// <summary>
	/// Exactly one mode is active; the active tab is lowered by 5 and made non-interactive, and the
	/// others are reset to 0.
	/// </summary>
	public void RefreshMapUI() {
		if (Singleton<MapSpawner>.Instance.challengeMountainActive) {//challenge mode
			challengeProgressRoot.SetActive(true);
			// The gold label shows the easy count and the red label shows the gold count.
			challengeGoldText.text = Singleton<ProgressManager>.Instance.challengeEasyCount + "/40";
			challengeRedText.text = Singleton<ProgressManager>.Instance.challengeGoldCount + "/40";
			storyParent.anchoredPosition = new Vector2(0f, 0f);
			storyButton.interactable = true;
			challengeParent.anchoredPosition = new Vector2(0f, -5f);
			challengeButton.interactable = false;
			timeParent.anchoredPosition = new Vector2(0f, 0f);
			timeButton.interactable = true;
			Singleton<MapSpawner>.Instance.worldParent.gameObject.SetActive(true);
			Singleton<MapSpawner>.Instance.canvas.gameObject.SetActive(true);
			infiniteModeButtons.SetActive(false);
		} else if (Singleton<MapSpawner>.Instance.infiniteMountainActive) {//endless mode
			challengeProgressRoot.SetActive(false);
			storyParent.anchoredPosition = new Vector2(0f, 0f);
			storyButton.interactable = true;
			challengeParent.anchoredPosition = new Vector2(0f, 0f);
			challengeButton.interactable = true;
			timeParent.anchoredPosition = new Vector2(0f, -5f);
			timeButton.interactable = false;
			// Endless mode hides the level world and its canvas and shows its own buttons.
			Singleton<MapSpawner>.Instance.worldParent.gameObject.SetActive(false);
			Singleton<MapSpawner>.Instance.canvas.gameObject.SetActive(false);
			infiniteModeButtons.SetActive(true);
			// Red completion is checked before gold, so the highest reached tier sets the colour;
			// false is normal mode and true is hard mode.
			if (Singleton<ProgressManager>.Instance.IsEndlessRedComplete(false)) {
				infiniteNormalImage.color = hardCompleteColor;
			} else if (Singleton<ProgressManager>.Instance.IsEndlessGoldComplete(false)) {
				infiniteNormalImage.color = easyCompleteColor;
			} else {
				infiniteNormalImage.color = unlockedColor;
			}
			if (Singleton<ProgressManager>.Instance.IsEndlessRedComplete(true)) {
				infiniteHardLocked.SetActive(false);
				infiniteHardUnlocked.SetActive(true);
				infiniteHardImage.color = hardCompleteColor;
				infiniteBarImage.color = unlockedColor;
			} else if (Singleton<ProgressManager>.Instance.IsEndlessGoldComplete(true)) {
				infiniteHardLocked.SetActive(false);
				infiniteHardUnlocked.SetActive(true);
				infiniteHardImage.color = easyCompleteColor;
				infiniteBarImage.color = unlockedColor;
			} else if (Singleton<ProgressManager>.Instance.IsEndlessHardUnlocked()) {
				infiniteHardLocked.SetActive(false);
				infiniteHardUnlocked.SetActive(true);
				infiniteHardImage.color = unlockedColor;
				infiniteBarImage.color = unlockedColor;
			} else {
				infiniteHardLocked.SetActive(true);
				infiniteHardUnlocked.SetActive(false);
				infiniteHardImage.color = lockedColor;
				infiniteBarImage.color = lockedColor;
			}
		} else { //Story mode
			challengeProgressRoot.SetActive(false);
			storyParent.anchoredPosition = new Vector2(0f, -5f);
			storyButton.interactable = false;
			challengeParent.anchoredPosition = new Vector2(0f, 0f);
			challengeButton.interactable = true;
			timeParent.anchoredPosition = new Vector2(0f, 0f);
			timeButton.interactable = true;
			Singleton<MapSpawner>.Instance.worldParent.gameObject.SetActive(true);
			Singleton<MapSpawner>.Instance.canvas.gameObject.SetActive(true);
			infiniteModeButtons.SetActive(false);
		}
	}
}
