/*
 * Builds and updates the scrollable block palette of the menu. Awake reads each category's
 * free-block and per-ad unlock counts from the model and forwards button clicks to callback fields
 * the state fills in. It also restores the last opened category tab and creates one button per
 * engine block in priority order. A block counts as unlocked when its priority is at most its
 * category's free count plus watched rewarded ads times that category's per-ad count. Locked
 * blocks in the shown tab are numbered by how many more ads unlock them, and sprites of the next
 * blocks to unlock are collected into a list the state shares. The tab and each tab's scroll
 * position are saved in PlayerPrefs on destroy and restored on Awake, and the scroll position is
 * applied later in OnGUI.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.AssetStore.SimpleIAP;
using Common.Managers;
using Common.Managers.IAP;
using Common.Managers.States.UI;
using Gameplay;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace States
{
    public class Pattern2StateConnector : UIConnector
    {
        /// <summary>
        /// One-based tab index: 1 basic, 2 organic, 3 custom. It is compared with the integer value
        /// of a block's category and maps to categoryParents[tabIndex - 1].
        /// </summary>
        public int currentTabIndex = 1;
        public GameObject scrollListContentView;
        public ScrollRect scrollRect;
        public RectTransform BlockList;
        public Button supportButton;
        public Button resetWorldButton;
        public Button saveWorldButton;
        public Button optionsButton;
        public Button applyButton;
        public Button removeAdsButton;
        public Button restorePurchasesButton;
        public GameObject restorePurchasesGameObject;
        public GameObject blockButtonPrefab;
        public Button unlockBlocksButton;
        public GameObject waitingOverlayGameObject;
        public Transform[] categoryParents; //zero index based, 0 - blocks, 1 - organic, 2 - custom
        public Button categoryBlocks;
        public Button categoryOrganic;
        public Button categoryCustomBlocks;
        public GameObject debugGameObject;
        public Button debugTestWorldButton;
        public Button debugUnlockAllButton;
        public Button debugEditModeButton;
        /// <summary>
        /// Maps each engine voxel to its index in Engine.Blocks. That index is stored as the
        /// button's blockID and used to find the voxel again in UpdateBlockList.
        /// </summary>
        public Dictionary<Voxel, int> blocksDictionaryWithID = new Dictionary<Voxel, int>();
        /// <summary>
        /// FillBlockList orders buttons by these priorities, and UpdateLockedButton takes their
        /// maximum.
        /// </summary>
        public Dictionary<Voxel, int> blocksDictionaryWithPriority = new Dictionary<Voxel, int>();
        /// <summary>
        /// Filled by UpdateLockedBlocks and emptied by ResetBlocksToUnlockNext. Clear keeps the
        /// same list instance, so the state's reference stays valid.
        /// </summary>
        public List<Sprite> voxelSpritesToUnlockNext = new List<Sprite>(); 
        private int noOfFreeBasicBlocks;
        private int noOfFreeOrganicBlocks;
        private int noOfFreeCustomBlocks;
        private int noOfBasicToUnlockPerAd;
        private int noOfOrganicToUnlockPerAd;
        private int noOfCustomToUnlockPerAd;
        /// <summary>
        /// Remaining preview slots per category. They are reset to the per-ad count before each
        /// pass, so each category adds at most that many sprites.
        /// </summary>
        private int basicBlocksCounter;
        private int organicBlocksCounter;
        private int customBlocksCounter;
        /// <summary>
        /// Counts down locked blocks within the current group of per-ad size; at zero the group
        /// number below advances.
        /// </summary>
        private int blockCounter;

        /// <summary>
        /// Number written on locked buttons: how many more ads the block's group needs, starting at
        /// 1.
        /// </summary>
        private int currentLockedBlockCounter;

        /// <summary>
        /// Set together by the LoadScrollPos methods and consumed by OnGUI.
        /// </summary>
        private bool scrollPosDirty;
        private float nextScrollPosition;

        /// <summary>
        /// Each callback stays null until the state assigns it; every listener checks for null, so
        /// earlier clicks do nothing.
        /// </summary>
        public delegate void OnClick();

        public OnClick onApplyButtonClicked;
        public OnClick onOptionsButtonClicked;
        public OnClick onResetWorldButtonClicked;
        public OnClick onSaveWorldButtonClicked;
        public OnClick onSupportButtonClicked;
        public OnClick onBlockButtonClicked;
        public OnClick onUnlockBlocksButtonClicked;
        public OnClick onCategoryButtonClicked;
        public OnClick onRemoveAdsButtonClicked;
        public OnClick onRestorePurchasesButtonClicked;
        public OnClick onDebugTestWorldClicked;
        public OnClick onDebugUnlockAllClicked;
        public OnClick onDebugEditModeClicked;

        private void Awake()
        {
            noOfFreeBasicBlocks = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfFreeBasicBlocks();
            noOfFreeOrganicBlocks = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfFreeOrganicBlocks();
            noOfFreeCustomBlocks = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfFreeCustomBlocks();
            noOfBasicToUnlockPerAd = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfBasicBlocksToUnlockPerAd();
            noOfOrganicToUnlockPerAd = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfOrganicBlocksToUnlockPerAd();
            noOfCustomToUnlockPerAd = Manager.Get<ModelManager>().blocksUnlocking.GetNoOfCustomBlocksToUnlockPerAd();
            // Preview slot counters start at the per-ad counts; UpdateBlockList resets them the
            // same way.
            basicBlocksCounter = noOfBasicToUnlockPerAd;
            organicBlocksCounter = noOfOrganicToUnlockPerAd;
            customBlocksCounter = noOfCustomToUnlockPerAd;

            applyButton.onClick.AddListener(() =>
            {
                if (onApplyButtonClicked != null)
                    onApplyButtonClicked();
            });

            optionsButton.onClick.AddListener(() =>
            {
                if (onOptionsButtonClicked != null)
                    onOptionsButtonClicked();
            });

            removeAdsButton.onClick.AddListener(() =>
            {
                if (onRemoveAdsButtonClicked != null)
                    onRemoveAdsButtonClicked();
            });

            restorePurchasesButton.onClick.AddListener(() =>
            {
                if (onRestorePurchasesButtonClicked != null)
                    onRestorePurchasesButtonClicked();
            });

            resetWorldButton.onClick.AddListener(() =>
            {
                if (onResetWorldButtonClicked != null)
                    onResetWorldButtonClicked();
            });

            saveWorldButton.onClick.AddListener(() =>
            {
                if (onSaveWorldButtonClicked != null)
                    onSaveWorldButtonClicked(); 
            });

            supportButton.onClick.AddListener(() =>
            {
                if (onSupportButtonClicked != null)
                    onSupportButtonClicked();
            });

            unlockBlocksButton.onClick.AddListener(() =>
            {
                if (onUnlockBlocksButtonClicked != null)
                    onUnlockBlocksButtonClicked();
            });

            // Ignored if this tab is already open. Otherwise it swaps the tab visuals, clears the
            // preview, relabels and filters the buttons (which refills the preview), and schedules
            // the tab's saved scroll position.
            categoryBlocks.onClick.AddListener(() =>
            {
                if (currentTabIndex != 1)
                {
                    ChangeCategoryTab(1, currentTabIndex);
                    currentTabIndex = 1;
                    ResetBlocksToUnlockNext();
                    UpdateBlockList();
                    LoadScrollPosForBlocks();
                }
            });

            categoryOrganic.onClick.AddListener(() =>
            {
                if (currentTabIndex != 2)
                {
                    ChangeCategoryTab(2, currentTabIndex);
                    currentTabIndex = 2;
                    ResetBlocksToUnlockNext();
                    UpdateBlockList();
                    LoadScrollPosForOrganic();
                }
            });

            categoryCustomBlocks.onClick.AddListener(() =>
            {
                if (currentTabIndex != 3)
                {
                    ChangeCategoryTab(3, currentTabIndex);
                    currentTabIndex = 3;
                    ResetBlocksToUnlockNext();
                    UpdateBlockList();
                    LoadScrollPosForCustom();
                }
            });

            debugTestWorldButton.onClick.AddListener(() =>
            {
                if (onDebugTestWorldClicked != null)
                    onDebugTestWorldClicked();
            });

            debugUnlockAllButton.onClick.AddListener(() =>
            {
                if (onDebugUnlockAllClicked != null)
                    onDebugUnlockAllClicked();
            });

            debugEditModeButton.onClick.AddListener(() =>
            {
                if (onDebugEditModeClicked != null)
                    onDebugEditModeClicked();
            });

            // Defaults to 1; the stored tab is applied before the buttons are built so that
            // visibility and numbering use it.
            int lastOpenedTab = PlayerPrefs.GetInt("lastOpenedBlocksCategory", 1);
            if (lastOpenedTab != currentTabIndex)
            {
                ChangeCategoryTab(lastOpenedTab, currentTabIndex); 
                currentTabIndex = lastOpenedTab;
            }
            ResetBlocksToUnlockNext();
            // Must run before FillBlockList, which iterates the dictionaries this fills; it is
            // called only here, as a second call would throw on duplicate keys.
            SortBlocksByPriority();
            FillBlockList();
            UpdateBlockList();
            // Needs the dictionaries to be non-empty, since Max throws on an empty sequence.
            UpdateLockedButton();
            if (currentTabIndex == 1)
                LoadScrollPosForBlocks();
            else if (currentTabIndex == 2)
                LoadScrollPosForOrganic();
            else if (currentTabIndex == 3)
                LoadScrollPosForCustom();

            restorePurchasesGameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            PlayerPrefs.SetInt("lastOpenedBlocksCategory", currentTabIndex);
            // Picks the key by tab: tab 2 stores under "scrollRectYOrganic". This is the only
            // place a scroll position is saved.
            PlayerPrefs.SetFloat(new[] { "scrollRectYBlocks", "scrollRectYOrganic", "scrollRectYCustom" }[currentTabIndex - 1], scrollRect.verticalNormalizedPosition);
        }

        private void LoadScrollPosForBlocks()
        {
            // Default 1 is the top of the ScrollRect.
            nextScrollPosition = PlayerPrefs.GetFloat("scrollRectYBlocks", 1f);
            scrollPosDirty = true;
        }

        private void LoadScrollPosForOrganic()
        {
            nextScrollPosition = PlayerPrefs.GetFloat("scrollRectYOrganic", 1f);
            scrollPosDirty = true;
        }

        private void LoadScrollPosForCustom()
        {
            nextScrollPosition = PlayerPrefs.GetFloat("scrollRectYCustom", 1f);
            scrollPosDirty = true;
        }

        /// <summary>
        /// Applies a pending position the first time OnGUI runs after it is set. Clearing the flag
        /// first means later calls leave the user's scrolling alone.
        /// </summary>
        private void OnGUI()
        {
            if (scrollPosDirty)
            {
                scrollPosDirty = false;
                scrollRect.verticalNormalizedPosition = nextScrollPosition;
                Debug.Log("set nextscrollpos: " + nextScrollPosition);
            }
        }

        /// <summary>
        /// Creates one button per block under the scroll content, in ascending priority, so sibling
        /// order matches priority. Each button gets a ChooseBlockButtonController with the block's
        /// priority and ID. It shows the block's sprite and hides the lock overlay of unlocked
        /// blocks, and it tints the held block's button. The stopwatch only times sprite creation
        /// for the log.
        /// </summary>
        private void FillBlockList()
        {
            int noOfAdsWatched = PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0);
            Stopwatch timeMeasurement = Stopwatch.StartNew();

            // OrderBy is stable, so blocks with equal priority keep the dictionary's enumeration
            // order.
            foreach (var pair in blocksDictionaryWithPriority.OrderBy(l => l.Value))
            {
                Voxel block = pair.Key;
                var buttonInstance = Instantiate(blockButtonPrefab);
                buttonInstance.transform.SetParent(scrollListContentView.transform, false);
                buttonInstance.AddComponent<ChooseBlockButtonController>();
                buttonInstance.GetComponent<ChooseBlockButtonController>().priority = block.priority;
                // The index is cast to ushort, so it only round-trips for up to 65536 blocks.
                int id = blocksDictionaryWithID[block];
                buttonInstance.GetComponent<ChooseBlockButtonController>().blockID = (ushort) id;
                UpdateLockedBlocks(buttonInstance, block, noOfAdsWatched);
                // A block with six textures uses the one at index 5, otherwise the first.
                Vector2 texture = block.VTexture[block.VTexture.Length == 6 ? 5 : 0];
                texture = new Vector2(Mathf.FloorToInt(texture.x), Mathf.FloorToInt(texture.y));

                timeMeasurement.Start();
                buttonInstance.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                    VoxelSprite.GetVoxelSprite(block);
                timeMeasurement.Stop();
                // The held block's button gets a raised alpha on its image and its normal colour
                // so it stands out.
                if ((ushort) id == ExampleInventory.HeldBlock)
                {
                    var image = buttonInstance.GetComponent<Image>();
                    Color newImageColor = image.color;
                    newImageColor.a = 255;
                    image.color = newImageColor;
                    Button button = buttonInstance.GetComponent<Button>();
                    ColorBlock buttonColorBlock = button.colors;
                    buttonColorBlock.normalColor = newImageColor;
                    button.colors = buttonColorBlock;
                }
            }
            timeMeasurement.Stop();
            Debug.Log("Miliseconds lost on sprite creation: " + timeMeasurement.ElapsedMilliseconds);
        }

        private void SortBlocksByPriority()
        {
            int index = 0;
            // IDs follow Engine.Blocks order starting at 0, matching the index UpdateBlockList
            // uses on Engine.Blocks.
            foreach (var block in Engine.Blocks)
            {
                blocksDictionaryWithID.Add(block, index++);
                blocksDictionaryWithPriority.Add(block, block.priority);
            }
            blocksDictionaryWithPriority.OrderBy(l => l.Value);
        }

        /// <summary>
        /// Any tab other than 1 or 2 falls through to the custom count; the per-ad property below
        /// does the same.
        /// </summary>
        private int freeBlocksForCurrentTab
        {
            get
            {
                if (currentTabIndex == 1)
                    return noOfFreeBasicBlocks;
                if (currentTabIndex == 2)
                    return noOfFreeOrganicBlocks;
                return noOfFreeCustomBlocks;
            }
        }

        private int blocksToUnlockPerAdForCurrentTab
        {
            get
            {
                if (currentTabIndex == 1)
                    return noOfBasicToUnlockPerAd;
                if (currentTabIndex == 2)
                    return noOfOrganicToUnlockPerAd;
                return noOfCustomToUnlockPerAd;
            }
        }

        /// <summary>
        /// Resets the preview counters and list, then walks every button in sibling order. For each
        /// button it updates the lock overlay and preview, shows only blocks of the open tab, and
        /// numbers the locked ones in groups of per-ad size. Example: free 10, per-ad 3 and 2 ads
        /// watched give a threshold of 16. Locked priorities 17, 18 and 19 show "1", and 20, 21 and
        /// 22 show "2". With a per-ad count of 0 the group counter goes below zero and never
        /// reaches zero, so every locked block shows "1".
        /// </summary>
        private void UpdateBlockList()
        {
            int noOfAdsWatched = PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0);

            basicBlocksCounter = noOfBasicToUnlockPerAd;
            organicBlocksCounter = noOfOrganicToUnlockPerAd;
            customBlocksCounter = noOfCustomToUnlockPerAd;
            ResetBlocksToUnlockNext();
            currentLockedBlockCounter = 1;
            blockCounter = blocksToUnlockPerAdForCurrentTab;

            foreach (Transform child in scrollListContentView.transform)
            {
                ushort id = child.GetComponent<ChooseBlockButtonController>().blockID;
                Voxel block = Engine.Blocks[id];

                // Runs for every category, not only the open tab, so the preview gets up to the
                // per-ad count of sprites from each category.
                UpdateLockedBlocks(child.gameObject, block, noOfAdsWatched);
                // Buttons of other categories are deactivated instead of destroyed, so switching
                // tabs only re-runs this pass.
                if ((int) block.blockCategory == currentTabIndex)
                {
                    child.gameObject.SetActive(true);

                    bool isBlockLocked = block.priority >
                                         (freeBlocksForCurrentTab +
                                          noOfAdsWatched * blocksToUnlockPerAdForCurrentTab);

                    // Locked blocks lose their background image.
                    child.gameObject.GetComponent<Image>().enabled = !isBlockLocked;
                    //locking blocks
                    if (isBlockLocked)
                    {
                        blockCounter--;
                        // Child 1 is the lock overlay that UpdateLockedBlocks hid for unlocked
                        // blocks; here it is turned on for locked ones.
                        child.gameObject.transform.GetChild(1).gameObject.SetActive(true);

                        child.gameObject.GetComponentInChildren<Text>().text = currentLockedBlockCounter.ToString();
                        if (blockCounter == 0)
                        {
                            currentLockedBlockCounter++;
                            blockCounter = blocksToUnlockPerAdForCurrentTab;
                        }
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// For the block's category, an unlocked block gets its lock overlay (child 1) hidden. A
        /// locked block adds its sprite to the preview while that category still has slots left.
        /// Since buttons are visited in priority order, the preview holds the lowest-priority
        /// locked blocks, which the next ad unlocks. This method never turns the overlay on, and a
        /// category other than these three changes nothing.
        /// </summary>
        private void UpdateLockedBlocks(GameObject blockButton, Voxel voxelInfo, int numberOfWatchedRewardedAds)
        {
            switch (voxelInfo.blockCategory)
            {
                case Voxel.Category.basic:
                    //unlock blocks given by the ad
                    if (voxelInfo.priority <= noOfFreeBasicBlocks + numberOfWatchedRewardedAds * noOfBasicToUnlockPerAd)
                    {
                        blockButton.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else if (basicBlocksCounter > 0)
                    {
                        //take block to the list of blocks to unlock for the ad
                        AddBlockToUnlockNext(VoxelSprite.GetVoxelSprite(voxelInfo));

                        basicBlocksCounter--;
                    }
                    break;

                case Voxel.Category.organic:
                    //unlock blocks given by the ad
                    if (voxelInfo.priority <=
                        noOfFreeOrganicBlocks + numberOfWatchedRewardedAds * noOfOrganicToUnlockPerAd)
                    {
                        blockButton.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else if (organicBlocksCounter > 0)
                    {
                        //take block to the list of blocks to unlock for the ad
                        AddBlockToUnlockNext(VoxelSprite.GetVoxelSprite(voxelInfo));

                        organicBlocksCounter--;
                    }
                    break;

                case Voxel.Category.custom:
                    //unlock blocks given by the ad
                    if (voxelInfo.priority <=
                        noOfFreeCustomBlocks + numberOfWatchedRewardedAds * noOfCustomToUnlockPerAd)
                    {
                        blockButton.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    else if (customBlocksCounter > 0)
                    {
                        //take block to the list of blocks to unlock for the ad
                        AddBlockToUnlockNext(VoxelSprite.GetVoxelSprite(voxelInfo));

                        customBlocksCounter--;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the unlock button's parent once the highest priority of all blocks is within the
        /// basic category's threshold. Only basic counts are used, and nothing here shows the
        /// button again.
        /// </summary>
        private void UpdateLockedButton()
        {
            int noOfAdsWatched = PlayerPrefs.GetInt("numberOfWatchedRewardedAds", 0);
            var maxPriority = blocksDictionaryWithPriority.Values.Max();
            if (maxPriority <= noOfAdsWatched * noOfBasicToUnlockPerAd + noOfFreeBasicBlocks)
            {
                unlockBlocksButton.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the old tab's selected look first; passing the same index for both leaves that tab
        /// selected.
        /// </summary>
        private void ChangeCategoryTab(int newTabIndex, int oldTabIndex)
        {
            ToggleTabOff(oldTabIndex);
            ToggleTabOn(newTabIndex);
        }

        private void ToggleTabOff(int tabIndex)
        {
            // Child 0 is shown when the tab is not selected and child 1 when it is; ToggleTabOn
            // reverses both.
            categoryParents[tabIndex - 1].GetChild(0).gameObject.SetActive(true);
            categoryParents[tabIndex - 1].GetChild(1).gameObject.SetActive(false);
        }

        private void ToggleTabOn(int tabIndex)
        {
            categoryParents[tabIndex - 1].GetChild(0).gameObject.SetActive(false);
            categoryParents[tabIndex - 1].GetChild(1).gameObject.SetActive(true);
        }

        private void AddBlockToUnlockNext(Sprite voxelSprite)
        {
            voxelSpritesToUnlockNext.Add(voxelSprite);
        }

        public void ResetBlocksToUnlockNext()
        {
            voxelSpritesToUnlockNext.Clear();
        }

        /// <summary>
        /// Public entry the state calls after a popup returns: it relabels buttons and re-checks
        /// whether the unlock button should still show.
        /// </summary>
        public void RefreshBlockList()
        {
            UpdateBlockList();
            UpdateLockedButton();
        }
    }
}
