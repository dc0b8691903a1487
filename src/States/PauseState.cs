/*
 * Shows the pause menu. PauseStateConnector binds each scene button to a public delegate, fills a
 * scrollable list with one button per block whose priority is above zero, and saves and restores
 * that list's scroll position through PlayerPrefs. PauseState assigns those delegates when the
 * state starts and turns each click into a state push, a pop, a world save or an in-app purchase
 * call through the shared managers. On entry it either pushes the rate reminder or calls
 * TryToShowAd, and each update it polls purchase ownership while the remove-ads button is visible.
 */
using Common.Managers;
using Common.Managers.States;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Common.Managers.IAP;
using Uniblocks;
using Gameplay;
using Common.Behaviours;



namespace States
{
	/// <summary>
	/// OnDebugTestWorld sets this to true; OnResetWorld pushes the popup without a parameter.
	/// </summary>
	public class ResetWorldPopUpStateStartParameter: StartParameter {
		public bool instantTestWorldReset = false;
	}

	public class PauseStateConnector: Common.Managers.States.UI.UIConnector {
		// Generated fields
		//
		// SceneObject1 --> scrollListContentView
		public GameObject scrollListContentView;
		// SceneObject2 --> scrollRect
		public ScrollRect scrollRect;
		// SceneObject3 --> BlockList
		public RectTransform BlockList;

		// SceneObject5 --> supportButton
		public Button supportButton;
		// SceneObject6 --> resetWorldButton
		public Button resetWorldButton;
		// SceneObject7 --> saveWorldButton
		public Button saveWorldButton;
        // SceneObject8 --> optionsButton
        public Button optionsButton;
        // SceneObject9 --> applyButton
        public Button applyButton;
		// SceneObject10 --> removeAdsButton
		public Button removeAdsButton;
		// SceneObject11 --> restorePurchasesButton
		public Button restorePurchasesButton;
		// SceneObject12 --> unlockAllPatternsButton
		public Button unlockAllPatternsButton;
        // SceneObject13 --> restorePurchasesGameObject
        public GameObject restorePurchasesGameObject;

        // PrefabObject14 --> blockButtonPrefab
        public GameObject blockButtonPrefab;
		// SceneObject15 --> waitingOverlayGameObject
		public GameObject waitingOverlayGameObject;
		// SceneObject16 --> debugGameObject
		public GameObject debugGameObject;
		// SceneObject17 --> debugTestWorldButton
		public Button debugTestWorldButton;
		// SceneObject18 --> debugUnlockAllButton
		public Button debugUnlockAllButton;
		// SceneObject19 --> debugEditModeButton
		public Button debugEditModeButton;


		// Callback events
		//
		public delegate void OnClick();
		/// <summary>
		/// All start null and are set in PauseState.StartState. Each button listener in Awake skips
		/// a null delegate.
		/// </summary>
		public OnClick onApplyButtonClicked = null;
        public OnClick onOptionsButtonClicked = null;
        public OnClick onResetWorldButtonClicked = null;
        public OnClick onSaveWorldButtonClicked = null;
        public OnClick onSupportButtonClicked = null;
        public OnClick onBlockButtonClicked = null;
		public OnClick onRemoveAdsButtonClicked = null;
		public OnClick onRestorePurchasesButtonClicked = null;
		public OnClick onUnlockAllPatternsButtonClicked = null;
		public OnClick onDebugTestWorldClicked = null;
		public OnClick onDebugUnlockAllClicked = null;
		public OnClick onDebugEditModeClicked = null;

        /// <summary>
        /// Set by LoadScrollPosForBlocks and cleared by the next OnGUI, so the stored position is
        /// applied once.
        /// </summary>
        private bool scrollPosDirty;
        private float nextScrollPosition;

        public int currentTabIndex = 1;

        /// <summary>
        /// Filled by SortBlocksByPriority. The first maps each block with priority above zero to
        /// its position among such blocks, counting from 0; the second maps it to its priority.
        /// </summary>
        public Dictionary<Voxel, int> blocksDictionaryWithID = new Dictionary<Voxel, int>();
        public Dictionary<Voxel, int> blocksDictionaryWithPriority = new Dictionary<Voxel, int>();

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

			this.optionsButton.onClick.AddListener(() => {
				if(this.onOptionsButtonClicked!=null)
				{
					this.onOptionsButtonClicked();
				}
			});

			this.removeAdsButton.onClick.AddListener(() => {
				if(this.onRemoveAdsButtonClicked!=null)
				{
					this.onRemoveAdsButtonClicked();
				}
			});

			this.restorePurchasesButton.onClick.AddListener(() => {
				if (this.onRestorePurchasesButtonClicked!=null)
				{
					this.onRestorePurchasesButtonClicked();
				}
			});

			this.resetWorldButton.onClick.AddListener(() => {
				if(this.onResetWorldButtonClicked!=null)
				{
					this.onResetWorldButtonClicked();
				}
			});

			this.saveWorldButton.onClick.AddListener(() => {
				if(this.onSaveWorldButtonClicked!=null)
				{
					this.onSaveWorldButtonClicked();
				}
			});

			this.supportButton.onClick.AddListener(() => {
				if(this.onSupportButtonClicked!=null)
				{
					this.onSupportButtonClicked();
				}
			});

			this.unlockAllPatternsButton.onClick.AddListener(() => {
				if(this.onUnlockAllPatternsButtonClicked!=null)
				{
					this.onUnlockAllPatternsButtonClicked();
				}
			});

			this.debugTestWorldButton.onClick.AddListener(() => {
				if(this.onDebugTestWorldClicked!=null)
				{
					this.onDebugTestWorldClicked();
				}
			});

			this.debugUnlockAllButton.onClick.AddListener(() => {
				if(this.onDebugUnlockAllClicked!=null)
				{
					this.onDebugUnlockAllClicked();
				}
			});

			this.debugEditModeButton.onClick.AddListener(() => {
				if(this.onDebugEditModeClicked!=null)
				{
					this.onDebugEditModeClicked();
				}
			});

            this.FillBlockList();
            this.LoadScrollPosForBlocks();
            // The restore-purchases panel is hidden here and hidden again in StartState and
            // UpdateState.
            this.restorePurchasesGameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Stores the scroll position when the menu is destroyed. LoadScrollPosForBlocks here
            // and in PatternStateConnector read the same key.
            UnityEngine.PlayerPrefs.SetFloat("scrollRectYBlocks", this.scrollRect.verticalNormalizedPosition);
        }

        void LoadScrollPosForBlocks()
        {
            this.nextScrollPosition = UnityEngine.PlayerPrefs.GetFloat("scrollRectYBlocks", 1f);
            this.scrollPosDirty = true;
        }

		/// <summary>
		/// Dictionary.Add throws on a key already present, so running this twice on the same
		/// connector fails.
		/// </summary>
		private void SortBlocksByPriority()
        {
            var blockArrayIterator = 0;
            foreach (var block in Engine.Blocks)
            {
                if (block.priority > 0)
                {
                    blocksDictionaryWithID.Add(block, blockArrayIterator);
                    blocksDictionaryWithPriority.Add(block, block.priority);
                    blockArrayIterator++;
                }

            }

            blocksDictionaryWithPriority.OrderBy(l => l.Value);
        }

        /// <summary>
        /// One-shot scroll restore: runs once after LoadScrollPosForBlocks sets the flag, then
        /// leaves the ScrollRect alone.
        /// </summary>
        void OnGUI() {
			if (this.scrollPosDirty) {
				this.scrollPosDirty = false;
                this.scrollRect.verticalNormalizedPosition = nextScrollPosition;
				Debug.Log ("set nextscrollpos: " + nextScrollPosition);
			}
		}

        /// <summary>
        /// Creates one button per block with priority above zero, in Engine.Blocks order. It stores
        /// the block's priority and ID on a ChooseBlockButtonController, sets the sprite from
        /// VoxelSprite and raises the alpha of the held block's button. The stopwatch totals the
        /// time spent on sprite creation for the log.
        /// </summary>
        private void FillBlockList()
        {
            System.Diagnostics.Stopwatch UISpriteStopWatch = System.Diagnostics.Stopwatch.StartNew();

            
            foreach(var block in Engine.Blocks)
            {
                if (block.priority > 0)
                {
                    GameObject obj = Instantiate(this.blockButtonPrefab);
                    obj.transform.SetParent(this.scrollListContentView.transform, false);

                    obj.AddComponent<ChooseBlockButtonController>();
                    obj.GetComponent<ChooseBlockButtonController>().priority = block.priority;
                    int currentBlockID = block.GetID();
                    obj.GetComponent<ChooseBlockButtonController>().blockID = (ushort)currentBlockID;

                    var voxText = block.VTexture[block.VTexture.Length != 6 ? 0 : 5];
                    voxText = new Vector2(Mathf.FloorToInt(voxText.x), Mathf.FloorToInt(voxText.y));

                    // Using a DefaultVoxel.VoxelTexture sprite for a button background
                    UISpriteStopWatch.Start();
                    obj.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = VoxelSprite.GetVoxelSprite(block);
                    UISpriteStopWatch.Stop();

                    // Highlight for current block
                    if ((ushort)currentBlockID == ExampleInventory.HeldBlock)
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
            UISpriteStopWatch.Stop();
            Debug.Log("Miliseconds lost on sprite creation: " + UISpriteStopWatch.ElapsedMilliseconds);
        }

	}
	/// <summary>
	/// Pause menu state using PauseStateConnector. It wires the connector's callbacks in StartState
	/// and keeps the purchase buttons in step with ownership in UpdateState.
	/// </summary>
	public class PauseState : XCraftUIState<PauseStateConnector>
	{
		protected override bool hasBackgroundOverlay { get { return true; } }
		protected override bool hasBackground { get { return false; } }
		protected override bool autoShowAds { get { return false; } }

        public List<Sprite> voxelSprites = new List<Sprite>();
       

        /// <summary>
        /// Set by casting the StartState parameter. A parameter of any other type leaves it null,
        /// and the later canSave and allowMoveModeChange reads then throw.
        /// </summary>
        private PauseStateStartParameter startParameter;

        private bool blocksRefreshed = true;

		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);

			this.startParameter = parameter as PauseStateStartParameter;

			this.connector.onApplyButtonClicked = OnApply;
            this.connector.onOptionsButtonClicked = OnOptions;
            this.connector.onResetWorldButtonClicked = OnResetWorld;
            this.connector.onSaveWorldButtonClicked = OnSaveWorld;
            this.connector.onSupportButtonClicked = OnSupport;
			this.connector.onRemoveAdsButtonClicked = OnRemoveAds;
			// The remove-ads and unlock-all-patterns buttons both start the same remove-ads
			// purchase.
			this.connector.onUnlockAllPatternsButtonClicked = OnRemoveAds;
			this.connector.onRestorePurchasesButtonClicked = OnRestorePurchases;
            // Both purchase buttons are visible only while the ModelManager context is not
            // ads-free.
            this.connector.removeAdsButton.gameObject.SetActive(!Common.Managers.Manager.Get<ModelManager>().modulesContext.isAdsFree);
            this.connector.unlockAllPatternsButton.gameObject.SetActive(!Common.Managers.Manager.Get<ModelManager>().modulesContext.isAdsFree);
            this.connector.restorePurchasesGameObject.SetActive(false);

            // The minutes value comes from PlayerPrefs, defaulting to 0. Each start either pushes
            // the rate reminder state or calls TryToShowAd, never both.
            var currentTimeInMinutesSinceStartup = PlayerPrefs.GetInt("timeSinceStartup", 0);
            if (Common.Managers.Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder(currentTimeInMinutesSinceStartup))
            {
                Common.Managers.Manager.Get<StateMachineManager>().PushState<RateUsState>();
            }
            else
            {
                TryToShowAd();
            }

			// Save is offered only when the start parameter allows it, and the debug panel only in
			// developer mode.
			this.connector.saveWorldButton.gameObject.SetActive (this.startParameter.canSave);
			this.connector.debugGameObject.SetActive(MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper);
			this.connector.onDebugEditModeClicked = OnDebugEditMode;
			this.connector.onDebugTestWorldClicked = OnDebugTestWorld;
			this.connector.onDebugUnlockAllClicked = OnDebugUnlockAll;
		}

		private void OnApply()
		{
			Manager.Get<StateMachineManager>().PopState();
		}

		void OnOptions() {
			// Passes this state's allowMoveModeChange setting on to SettingsState.
			Manager.Get<StateMachineManager>().PushState<SettingsState>(new SettingsStateStartParameter(){
				allowMoveModeChange = this.startParameter.allowMoveModeChange
			});
		}

		private void OnSaveWorld()
		{
			// Both label changes and the save run in this one call, so the label left on the
			// button is Saved. ForceRefresh applies each new key immediately.
			TranslateText buttonTranslation = this.connector.saveWorldButton.GetComponentInChildren<TranslateText>();
			buttonTranslation.translationKey = "menu.savingworld";
			buttonTranslation.defaultText = "Saving...";
			buttonTranslation.ForceRefresh();

			Uniblocks.Engine.SaveWorldInstant();

			buttonTranslation.translationKey = "menu.savedworld";
			buttonTranslation.defaultText = "Saved";
			buttonTranslation.ForceRefresh();

			// GameCallbacksManager.FrequentSave runs after the engine save.
			Manager.Get<GameCallbacksManager> ().FrequentSave ();
		}

		private void OnResetWorld()
		{
			Manager.Get<StateMachineManager> ().PushState<ResetWorldPopUpState> ();
		}

		private void OnSupport()
		{
			Manager.Get<StateMachineManager>().PushState<SupportState>(new SupportStateStartParameter(){
				onReturn = () => {
					// Returning from support pops the top state.
					Manager.Get<StateMachineManager>().PopState();
				}
			});
		}

		private void OnRemoveAds()
        {
            var productInfo = RemoveAdsIAPProduct.productInfo;
            Manager.Get<SimpleIAPManager>().BuyProduct(productInfo);
            // The click is recorded in StatsManager right after the purchase request is made.
            Manager.Get<StatsManager>().RemoveAdsClicked();

        }
		
		private void OnRestorePurchases()
		{
			Manager.Get<SimpleIAPManager>().RestorePurchases();
		}

		private void OnDebugEditMode() {
			Engine.EditMode = true;
		}
		private void OnDebugTestWorld() {
			// The flag is written to PlayerPrefs before the popup opens, and the popup is told to
			// reset immediately.
			PlayerPrefs.SetInt("generateTestWorld", 1);
			Manager.Get<StateMachineManager> ().PushState<ResetWorldPopUpState> (new ResetWorldPopUpStateStartParameter () {
				instantTestWorldReset = true
			});
		}
		private void OnDebugUnlockAll() {
			// Closes the pause menu the same way Apply does.
			OnApply();
		}
		


        /// <summary>
        /// Runs only while the remove-ads button is active. Visibility is set from isAdsFree before
        /// isAdsFree is refreshed, so a purchase hides the buttons one update later. On update N
        /// the flag is still false and the buttons stay shown, then the flag becomes true because
        /// one remove-ads product is owned. On update N+1 the buttons are hidden, and the check
        /// stops because the button is no longer active.
        /// </summary>
        public override void UpdateState() {
            base.UpdateState();

            if (connector.removeAdsButton.gameObject.activeSelf) {
                connector.removeAdsButton.gameObject.SetActive(!Manager.Get<ModelManager>().modulesContext.isAdsFree);
                connector.unlockAllPatternsButton.gameObject.SetActive(!Manager.Get<ModelManager>().modulesContext.isAdsFree);
                var iapManager = Common.Managers.Manager.Get<Common.Managers.IAP.SimpleIAPManager>();
                // Exactly one owned unit counts as ads-free; zero or any other count sets the flag
                // false.
                Manager.Get<ModelManager>().modulesContext.isAdsFree = iapManager.AmountOfOwnedProduct(RemoveAdsIAPProduct.productInfo.ID) == 1;
                connector.restorePurchasesGameObject.SetActive(false);
              
            }
        }

        public override void UnfreezeState() {
            base.UnfreezeState();


        }
	}
}
