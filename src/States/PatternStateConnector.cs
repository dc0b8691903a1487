/*
 * Drives the pattern selection window. When the inventory holds no pattern (HeldPattern below
 * zero), it builds one button per sprite from PatternsManager, marks which buttons are still
 * locked from the free count plus watched rewarded ads, and restores the saved scroll position.
 * Otherwise it only shows the held pattern's sprite under a different title. Button clicks go out
 * through the public OnClick delegates, which the owning state assigns. The lock pass in
 * UpdatePatternList depends on FillPatternList having created the buttons first, because it reads
 * each button's pattern number back from its ChoosePatternButtonController.
 */
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
	public class PatternStateConnector : Common.Managers.States.UI.UIConnector
	{
		// Generated fields
		//
		// SceneObject1 --> scrollListContentView
		public GameObject scrollListContentView;
		// SceneObject2 --> scrollRect
		public ScrollRect scrollRect;
		// SceneObject3 --> BlockList
		public RectTransform BlockList;
		// SceneObject4 --> applyButton
		public Button applyButton;
		// SceneObject5 --> changePattern
		public Button changePattern;
		// PrefabObject6 --> patternButtonPrefab
		public GameObject patternButtonPrefab;
		// SceneObject7 --> waitingOverlayGameObject
		public GameObject waitingOverlayGameObject;
		// SceneObject8 --> patternNotChoosed
		public GameObject patternNotChoosed;
		// SceneObject9 --> patternChoosed
		public GameObject patternChoosed;
		// SceneObject10 --> patternImage
		public Image patternImage;
		// SceneObject12 --> patternWindowTitle
		public TranslateText patternWindowTitle;


		// Callback events
		//

		public delegate void OnClick();
		/// <summary>
		/// Every delegate starts null, and the Awake listeners check for null before calling, so a
		/// button whose delegate is unassigned does nothing when clicked.
		/// </summary>
		public OnClick onApplyButtonClicked = null;
        public OnClick onBlockButtonClicked = null;
        public OnClick onChangePatternButtonClicked = null;

        /// <summary>
        /// Unlock settings are read from the ModelManager when the list is built. The free patterns
        /// are the first noOfFreePatterns indices, and each watched ad opens
        /// noOfPatternsToUnlockPerAd more.
        /// </summary>
        private int noOfFreePatterns;
        private int noOfPatternsToUnlockPerAd;
        private int patternsCounter;
        /// <summary>
        /// patternCounter counts down the locked buttons left in the current group, and
        /// currentLockedPatternCounter is the label shown on every button of that group.
        /// </summary>
        private int patternCounter;
        private int currentLockedPatternCounter;
        private Sprite[] patternSprites;
        /// <summary>
        /// Set by LoadScrollPosForBlocks and cleared by the next OnGUI, so the stored position is
        /// applied once per load.
        /// </summary>
        private bool scrollPosDirty;
        private float nextScrollPosition;


		// Lifecycle
		//

		void Awake()
		{
			// Bind events
			//

			this.applyButton.onClick.AddListener(() => {
				if(this.onApplyButtonClicked!=null)
				{
					this.onApplyButtonClicked();
				}
			});

			this.changePattern.onClick.AddListener(() => {
				if(this.onChangePatternButtonClicked!=null)
				{
					this.onChangePatternButtonClicked();
				}
			});

            // A negative HeldPattern means no pattern has been chosen yet, so the full list is
            // built. A value of zero or more is used as an index into
            // PatternsManager.patternSprites.
            if (ExampleInventory.HeldPattern < 0)
            {
                this.patternChoosed.SetActive(false);
                this.patternNotChoosed.SetActive(true);
                this.patternWindowTitle.defaultText = "Choose your pattern:";
                this.patternWindowTitle.translationKey = "pattern.title.patternNotChoosed";

                this.noOfFreePatterns = Common.Managers.Manager.Get<Gameplay.ModelManager>().patternsUnlocking.GetNoOfFreePatterns();
                this.noOfPatternsToUnlockPerAd =
                    Common.Managers.Manager.Get<Gameplay.ModelManager>().patternsUnlocking.GetNoOfPatternsToUnlockPerAd();
                this.patternsCounter = noOfPatternsToUnlockPerAd;


                // Order matters: FillPatternList creates the buttons that UpdatePatternList then
                // walks.
                FillPatternList();
                this.UpdatePatternList();
                this.LoadScrollPosForBlocks();
            }
            else
            {
                this.patternChoosed.SetActive(true);
                this.patternImage.sprite = Common.Managers.Manager.Get<PatternsManager>().patternSprites[ExampleInventory.HeldPattern];
                this.patternNotChoosed.SetActive(false);
                this.patternWindowTitle.defaultText = "Your pattern:";
                this.patternWindowTitle.translationKey = "pattern.title.patternChoosed";  
            }
		}

        void LoadScrollPosForBlocks()
        {
            // The key is shared with PauseStateConnector, which writes it in OnDestroy, so this
            // list opens at the block list's last position. When nothing is stored it falls back
            // to 1, the top of a ScrollRect.
            this.nextScrollPosition = UnityEngine.PlayerPrefs.GetFloat("scrollRectYBlocks", 1f);
            this.scrollPosDirty = true;
        }

		/// <summary>
		/// Applies the pending scroll position in the first OnGUI call after loading, then clears
		/// the flag so later GUI events leave the user's scrolling alone.
		/// </summary>
		void OnGUI() {
			if (this.scrollPosDirty) {
				this.scrollPosDirty = false;
                this.scrollRect.verticalNormalizedPosition = nextScrollPosition;
				Debug.Log ("set nextscrollpos: " + nextScrollPosition);
			}
		}

        private void FillPatternList()
        {
            // The ads count is read once and passed to every UpdateLockedPatterns call, so all
            // buttons in one fill use the same unlock bound.
            var noOfWatchedRewardedAds = PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0);
            this.patternSprites = Common.Managers.Manager.Get<PatternsManager>().patternSprites;
			for (int i = 0; i < patternSprites.Length; i++)
			{
				GameObject obj = Instantiate(this.patternButtonPrefab);
				obj.transform.SetParent(this.scrollListContentView.transform, false);

				obj.AddComponent<ChoosePatternButtonController>();
				// UpdatePatternList later reads this index back from each child, so every child of
				// the content view must carry this component.
				obj.GetComponent<ChoosePatternButtonController>().patternNo = i;

				this.UpdateLockedPatterns(obj, i, noOfWatchedRewardedAds);

				// The sprite goes on the second child of the button's first child. The button's
				// own second child is the lock overlay that the lock methods toggle.
				obj.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = patternSprites[i];

				// Highlight for current pattern
				if (i == ExampleInventory.HeldPattern)
				{
					Image buttonImage = obj.GetComponent<Image>();
					Color backgroundColor = buttonImage.color;
					backgroundColor.a = 255;

					buttonImage.color = backgroundColor;

					Button buttonComponent = obj.GetComponent<Button>();
					ColorBlock buttonColors = buttonComponent.colors;
					buttonColors.normalColor = backgroundColor;
					buttonComponent.colors = buttonColors;
				}
			}
        }

        /// <summary>
        /// Rereads the ads count and resets both counters, so it can run again after another ad is
        /// watched. Locked buttons are labelled in groups of noOfPatternsToUnlockPerAd: with 3
        /// free, 2 per ad and 1 ad watched, patterns 5 and 6 show 1 and patterns 7 and 8 show 2.
        /// </summary>
        private void UpdatePatternList()
        {
            var noOfWatchedRewardedAds = PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0);
            this.patternsCounter = noOfPatternsToUnlockPerAd;
            this.currentLockedPatternCounter = 1;
            this.patternCounter = noOfPatternsToUnlockPerAd;

            foreach (Transform child in this.scrollListContentView.transform) {
                var patternNo = child.GetComponent<ChoosePatternButtonController>().patternNo;
                this.UpdateLockedPatterns(child.gameObject, patternNo, noOfWatchedRewardedAds);
                child.gameObject.SetActive(true);

                // A pattern is unlocked while patternNo < free + ads * perAd. With 3 free, 2 per
                // ad and 1 ad watched, patterns 0 to 4 are open and 5 is the first locked one.
                var patternIsLocked = patternNo >= this.noOfFreePatterns + noOfWatchedRewardedAds*this.noOfPatternsToUnlockPerAd;
                // Unlocked buttons keep their background Image enabled; locked ones lose it and
                // get the overlay and label instead.
                child.gameObject.GetComponent<Image>().enabled = !patternIsLocked;
                if (patternIsLocked) {
                    this.patternCounter--;
                    child.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    child.gameObject.GetComponentInChildren<Text>().text = this.currentLockedPatternCounter.ToString();
                    // If noOfPatternsToUnlockPerAd is zero, the counter goes below zero and never
                    // resets, so every locked button shows 1.
                    if (this.patternCounter == 0)
                    {
                        this.currentLockedPatternCounter++;
                        this.patternCounter = this.noOfPatternsToUnlockPerAd;
                    }
                } 
            }
        }

        /// <summary>
        /// Hides the lock overlay for unlocked patterns, using the same bound as UpdatePatternList.
        /// For locked patterns it only counts patternsCounter down, stopping at zero.
        /// </summary>
        private void UpdateLockedPatterns(GameObject patternButton, int currentPatternNo, int numberOfWatchedRewardedAds)
        {
            if (currentPatternNo < this.noOfFreePatterns + numberOfWatchedRewardedAds*this.noOfPatternsToUnlockPerAd) {
                patternButton.transform.GetChild(1).gameObject.SetActive(false);
            } else if (this.patternsCounter > 0) {
                this.patternsCounter--;
            }
        }

        /// <summary>
        /// Repeats the Awake setup so the window can switch between the chosen and not-chosen
        /// layouts while it is open. In the not-chosen case it calls FillPatternList again.
        /// </summary>
        public void RefreshPatternWindow()
        {
            if (ExampleInventory.HeldPattern < 0)
            {
                this.patternChoosed.SetActive(false);
                this.patternNotChoosed.SetActive(true);
                this.patternWindowTitle.defaultText = "Choose your pattern:";
                this.patternWindowTitle.translationKey = "pattern.title.patternNotChoosed";

                this.noOfFreePatterns = Common.Managers.Manager.Get<Gameplay.ModelManager>().patternsUnlocking.GetNoOfFreePatterns();
                this.noOfPatternsToUnlockPerAd =
                    Common.Managers.Manager.Get<Gameplay.ModelManager>().patternsUnlocking.GetNoOfPatternsToUnlockPerAd();
                this.patternsCounter = noOfPatternsToUnlockPerAd;


                FillPatternList();
                this.UpdatePatternList();
                this.LoadScrollPosForBlocks();
            }
            else
            {
                this.patternChoosed.SetActive(true);
                this.patternImage.sprite = Common.Managers.Manager.Get<PatternsManager>().patternSprites[ExampleInventory.HeldPattern];
                this.patternNotChoosed.SetActive(false);
                this.patternWindowTitle.defaultText = "Your pattern:";
                this.patternWindowTitle.translationKey = "pattern.title.patternChoosed";  
            }
        }

        /// <summary>
        /// Recomputes only the locks and labels on the existing buttons, without creating new ones.
        /// </summary>
        public void RefreshPatternList() {
            this.UpdatePatternList();
        }


	}


}
