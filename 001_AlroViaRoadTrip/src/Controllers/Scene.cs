/*
 * Runs one play session of a find-the-items scene. It picks which item sets and which special,
 * bonus and hidden items appear, wires their click callbacks, keeps score and time, and ends with
 * a results or out-of-time dialog. Start builds everything while paused; the intro animation then
 * chains the help dialog, the tip dialog and StartScene, which is the first place play is unpaused
 * and the per-frame timer step is installed for Update. Item clicks go through the matching found
 * handler for scoring, then through its complete handler, and every path ends in
 * CheckIsSceneComplete. Dialogs pause play through EnableScene, which also owns the miss-click
 * coroutine, and the public Check methods are handed to the achievements manager as rules that
 * read the session counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using JetBrains.Annotations;
using AlroVia.GameKit;
using AlroVia.GameKit.Collections;
using AlroVia.GameKit.Misc;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Achievements;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using QFSW.QC;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
    /// <summary>
    /// Inspector fields below tune effects, timing and scoring. The private fields after them hold
    /// the running session's state, which Start fills in and which the found, hint, dialog and
    /// timer handlers then update.
    /// </summary>
    [CommandPrefix("Scene.")]
    public class Scene : ControllerBase
    {
        /// <summary>
        /// Shared Unity logger; the trace lines in this class go through it.
        /// </summary>
        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// HUD that owns the buttons, both item lists, the time and score display, the clip and
        /// exclusion bounds and the intro animation; most visible feedback is routed through it.
        /// </summary>
        [SerializeField]
        private HudScene sceneView;

        /// <summary>
        /// Instantiated only in night mode, and only when the HUD's parent carries a Canvas.
        /// </summary>
        [SerializeField]
        private Flashlight flashlightPrefab;

        /// <summary>
        /// Spawned at a hinted item; when unassigned the hint button does nothing. Each instance is
        /// renamed to the item's name so ClearHintEffect can find it again.
        /// </summary>
        [SerializeField]
        private GameObject hintEffect;

        /// <summary>
        /// Spawned at the item chosen by the super hint; when unassigned the super hint button does
        /// nothing.
        /// </summary>
        [SerializeField]
        private GameObject superHintEffect;

        /// <summary>
        /// Spawned at click time for regular finds and also for special item finds.
        /// </summary>
        [SerializeField]
        private GameObject itemFoundEffect;

        /// <summary>
        /// Spawned only when a special item's show event reaches OnShowSpecialItemEvent, which
        /// happens after any first-time dialog has closed.
        /// </summary>
        [SerializeField]
        private GameObject specialItemFoundEffect;

        [SerializeField]
        private GameObject bonusItemFoundEffect;

        [SerializeField]
        private GameObject hiddenItemFoundEffect;

        /// <summary>
        /// Spawned where a miss lands on difficulties other than Easy; the score penalty for a miss
        /// is applied inside the same check, so it depends on this being assigned.
        /// </summary>
        [SerializeField]
        private GameObject missClickEffect;

        /// <summary>
        /// Passed to SpecialItem.ShowFound together with the HUD's RectTransform.
        /// </summary>
        [SerializeField]
        private GameObject trailPrefab;

        /// <summary>
        /// Supplies the item list with the sequence timing for the current difficulty.
        /// </summary>
        [SerializeField]
        private SequenceTimings sequenceTimings;

        /// <summary>
        /// Handed to sceneView.ShowHint with each hint, together with the ShowOutOfHints callback.
        /// </summary>
        [Header("Timing")]
        [Range(0f, 60f)]
        [SerializeField]
        private float hintTimer;

        /// <summary>
        /// Handed to sceneView.ShowSuperHint with each super hint, together with the
        /// UpdateSuperHint callback.
        /// </summary>
        [Range(0f, 60f)]
        [SerializeField]
        private float superHintTimer;
     
        /// <summary>
        /// Seconds of unpaused play on Easy before the hint tip appears; InactiveTimer divides
        /// frame time by this value to advance its progress from 0 to 1.
        /// </summary>
        [Range(0f, 60f)]
        [SerializeField]
        private float inactiveTimer;

        /// <summary>
        /// Delay in seconds after a registered miss before CheckMissClicks looks for the next one.
        /// </summary>
        [Range(0f, 5f)]
        [SerializeField]
        private float missClickTimer;

        /// <summary>
        /// Fraction of an item's bounds that must lie inside the clip area for its set to keep it;
        /// GetIsWithinBounds also derives the exclusion limit from it.
        /// </summary>
        [Header("Bounds")]
        [Range(0f, 1f)]
        [SerializeField]
        private float clipTolerance;

        [Header("Scoring")]
        [SerializeField]
        private int itemScore;

        /// <summary>
        /// Upper limit of the end-of-scene bonus for not using hints, scaled by item clicks per
        /// selected set.
        /// </summary>
        [SerializeField]
        private int hintBonusScore;

        /// <summary>
        /// Points per whole second left on the clock, paid only in Timed mode.
        /// </summary>
        [SerializeField]
        private int timeBonusScore;

        [SerializeField]
        private int specialItemScore;

        [SerializeField]
        private int hiddenItemScore;

        [SerializeField]
        private int bonusItemScore;

        /// <summary>
        /// Multiplied by the hit ratio at the end of the scene, unless any hint was used.
        /// </summary>
        [SerializeField]
        private int accuracyBonusScore;

        /// <summary>
        /// Subtracted per miss on difficulties other than Easy; the score never drops below zero.
        /// </summary>
        [SerializeField]
        private int missClickPenalty;

        /// <summary>
        /// Largest gap in seconds between two regular finds that still grows the speed bonus.
        /// </summary>
        [Range(0f, 10f)]
        [SerializeField]
        private float speedBonusTime;

        /// <summary>
        /// Amount added to the speed bonus per quick find, with speedBonusMax as its ceiling.
        /// </summary>
        [SerializeField]
        private int speedBonusInc;

        [SerializeField]
        private int speedBonusMax;

        /// <summary>
        /// Outlines active items in colour when set; the D cheat toggles it and ShowDebugItems
        /// applies it.
        /// </summary>
        [SerializeField]
        private bool showDebugItems;

        /// <summary>
        /// Drives the shuffles and random picks in this class; the split roll in ApplySplitSets
        /// uses UnityEngine.Random instead.
        /// </summary>
        private readonly System.Random random = new System.Random();
        /// <summary>
        /// Regular items currently selectable. It is refilled from setQueue as items are found or
        /// time out, shuffled once in ShuffleHints so hints visit items in random order, and
        /// reassigned there, so it is not readonly.
        /// </summary>
        private List<Item> activeItems = new List<Item>();
        /// <summary>
        /// First-time-found dialogs waiting while another one is open; each entry is the show
        /// method to call with its item and optional name.
        /// </summary>
        private readonly Queue<Tuple<Action<ItemBase, string>, ItemBase, string>> firstTimeFoundDialogs = new Queue<Tuple<Action<ItemBase, string>, ItemBase, string>>();

        /// <summary>
        /// Picked special, hidden and bonus items still in play; each is removed when its complete
        /// handler runs, and GetIsActive, EnableItems and the super hint read these sets.
        /// </summary>
        private readonly HashSet<SpecialItem> activeSpecialItems = new HashSet<SpecialItem>();
        private readonly HashSet<HiddenItem> activeHiddenItems = new HashSet<HiddenItem>();
        private readonly HashSet<BonusItem> activeBonusItems = new HashSet<BonusItem>();
        /// <summary>
        /// Live hint and super-hint effect objects; ClearHintEffect finds one by item name when
        /// that item is found, and each effect removes itself when it reports destruction.
        /// </summary>
        private readonly HashSet<GameObject> hintEffects = new HashSet<GameObject>();

        /// <summary>
        /// Per-category found records, loaded from playerProgress in Start, updated on each find,
        /// and written back in OnSceneComplete.
        /// </summary>
        private readonly PlayerItemCount playerItemCount = new PlayerItemCount("items");
        private readonly PlayerItemCount playerSpecialItemCount = new PlayerItemCount("specialItems");
        private readonly PlayerItemCount playerBonusItemCount = new PlayerItemCount("bonusItems");
        private readonly PlayerItemCount playerHiddenItemCount = new PlayerItemCount("hiddenItems");

        /// <summary>
        /// Inspector defaults that Start replaces with the current level's game mode and mode info
        /// when the game manager has level info.
        /// </summary>
        [SerializeField]
        private GameMode gameMode;

        [SerializeField]
        private SceneLevelInfo.SceneModeInfo sceneModeInfo;

        // Injection
        [Zenject.InjectOptional]
        private DebugCheats debugCheats;

        /// <summary>
        /// Shows floating score numbers at world positions.
        /// </summary>
        [Inject]
        private ScoreFloatManager scoreFloatManager;

        [Inject]
        private DialogMenu dialogMenu;

        [InjectOptional]
        private DialogHelp dialogHelp;

        [InjectOptional]
        private DialogSceneComplete dialogSceneComplete;

        [InjectOptional]
        private DialogNotification dialogNotification;

        [InjectOptional]
        private DialogFirstTimeItemFound dialogFirstTimeItemFound;

        [InjectOptional]
        private BadgeAchievementUnlocked badgeAchievementUnlocked;

        /// <summary>
        /// Sets picked for this session; completion and the remaining-count display are computed
        /// over this list.
        /// </summary>
        private List<Set> selectedSets;
        /// <summary>
        /// Sets not yet handed to the item list; DequeueSets gives them out one at a time.
        /// </summary>
        private Queue<Set> setQueue;
        private Game.Scene scene;
        private ItemList itemList;
        /// <summary>
        /// Seconds remaining in Timed mode, seconds elapsed in Relaxed mode, and left at zero when
        /// the time mode is None.
        /// </summary>
        private float time;
        private int score;
        /// <summary>
        /// Position of the next hint in the shuffled activeItems list.
        /// </summary>
        private int hintIndex;
        /// <summary>
        /// Wait before the next miss check; zero except right after a registered miss.
        /// </summary>
        private float missClickWaitTimer;
        /// <summary>
        /// Hints used this session; any hint stops the speed bonus and cancels the hint and
        /// accuracy bonuses.
        /// </summary>
        private int hintCount;
        private bool isSuperHintUsed;
        private bool isSpecialItemFound;
        private bool isBonusItemFound;
        private int numSpecialItemFound;
        private int numBonusItemFound;
        private int numItemFound;
        /// <summary>
        /// Name of the last hidden item found this session; the hidden-item achievements test it.
        /// </summary>
        private string hiddenItemFound;
        /// <summary>
        /// Time of the last regular find for the speed bonus; zero means no streak is running.
        /// </summary>
        private float lastTimeClicked;
        /// <summary>
        /// Assigned only in OnSceneComplete, so it reads zero for any rule evaluated before the end
        /// of the scene.
        /// </summary>
        private float accuracy;
        private int speedBonus;
        private int numMissClicks;
        private int numItemClicks;
        /// <summary>
        /// After Start, -1 means keep every filtered set; SelectSets resolves it to a count.
        /// </summary>
        private int totalSets;
        private bool altText;
        private float minSize;
        /// <summary>
        /// Chance from 0 to 1 that a multi-item set is cut down to one item; Silhouette mode forces
        /// it to 1.
        /// </summary>
        private float splitWeighting;
        private float scrambleAmount;
        private Flashlight flashlight;
        private PinchZoom pinchZoom;
        /// <summary>
        /// Set while the HUD plays a countdown notice; countdown stages after the first skip time
        /// until the notice's callback clears it.
        /// </summary>
        private bool isCountDownTimerPaused;
        /// <summary>
        /// Per-frame timer step chosen in StartScene and swapped by each countdown stage; null
        /// means time does not move.
        /// </summary>
        private Action updateTimerAction;
        private Coroutine inactiveTimerCoroutine;
        private Coroutine checkMissClicksCoroutine;
        /// <summary>
        /// Read from the HUD in Start before any bounds filtering or bounds check.
        /// </summary>
        private Bounds clipBounds;
        private Bounds exclusionBounds;

        /// <summary>
        /// Set to true early in Start and afterwards changed only by EnableScene.
        /// </summary>
        private bool IsPaused { get; set; }
        /// <summary>
        /// Latches once, so completion or the out-of-time path runs only once per session.
        /// </summary>
        private bool IsCompleted { get; set; }
        /// <summary>
        /// Set when the displayed time reaches 59:59, after which Update no longer advances the
        /// timer.
        /// </summary>
        private bool IsTimedOut { get; set; }

        /// <summary>
        /// The aspect adjustment runs only when the main camera carries a PinchZoom component.
        /// </summary>
        public void Awake()
        {
            pinchZoom = Camera.main.GetComponent<PinchZoom>();
            if (pinchZoom != null)
            {
                Adjust4AspectRatio();
            }
        }

        /// <summary>
        /// Derives an orthographic half-height from the screen shape and only ever shrinks the
        /// camera to it. For a 1280 by 720 screen: 2560/1280 is 2, times 720 times 0.5 gives 720,
        /// divided by 100 gives 7.2; a camera currently at 8 drops to 7.2, while one at 6 keeps its
        /// size.
        /// </summary>
        private void Adjust4AspectRatio()
        {
            log.LogFormat(LogType.Log, "Camera.main.aspect {0} Camera.main.orthographicSize {1}", Camera.main.aspect, Camera.main.orthographicSize);
            
            // Pinch zoom follows the player setting from the first frame.
            pinchZoom.IsEnabled = playerSettings.IsPinchZoomEnabled;

            var halfHeightPixels = (2560.0f / Screen.width) * Screen.height * 0.5f;
            var orthographicSize = halfHeightPixels / 100.0f;
            if (orthographicSize < pinchZoom.PinchZoomCamera.orthographicSize)
            {
                pinchZoom.PinchZoomCamera.orthographicSize = orthographicSize;
            }
        }

        /// <summary>
        /// Builds the session while paused: it reads settings, picks items and sets, fills the item
        /// list and queues the intro animation. Play begins only once the intro and the help and
        /// tip dialogs have reached StartScene.
        /// </summary>
        public void Start()
        {
            var languageCode = playerSettings.LanguageCode;
            // The scene object must already exist in the loaded scene, and InitSets runs before
            // anything below reads its sets.
            scene = FindObjectOfType<Game.Scene>();
            scene.InitSets();

            sceneView.SetupBackground(gameManager.CurrentBackground);

            // Level info, when present, overrides the inspector game mode and mode info before any
            // of their values are read.
            if (gameManager.CurrentSceneLevelInfo != null)
            {
                gameMode = gameManager.CurrentSceneLevelInfo.GameMode;
                sceneModeInfo = gameManager.CurrentSceneLevelInfo.ModeInfo;
            }

            // Debug items set totalSets to -1 so SelectSets keeps every filtered set.
            totalSets = playerProgress.IsDebugItemsEnabled ? -1 : sceneModeInfo.TotalSets;
            altText = gameMode.SceneMode == SceneMode.Word && sceneModeInfo.AltText;
            // Silhouette mode forces a weighting of 1, so every multi-item set is cut down to one
            // item.
            splitWeighting = gameMode.SceneMode == SceneMode.Silhouette ? 1 : sceneModeInfo.SplitWeighting;
            scrambleAmount = sceneModeInfo.ScrambleAmount;
            log.LogFormat(LogType.Log, "totalSets {0} altText {1} splitWeighting {2}  scrambleAmount {3}", totalSets, sceneModeInfo.AltText, splitWeighting, scrambleAmount);

            if (gameMode.IsNightMode)
            {
                var canvas = sceneView.transform.parent.GetComponent<Canvas>();
                if (canvas != null)
                {
                    flashlight = Instantiate(flashlightPrefab, canvas.transform);
                    flashlight.GetComponent<RectTransform>().SetAsFirstSibling();
                    flashlight.AdjustByDifficulty(playerSettings.CurrentDifficulty);
                }
            }

            // The word list is the default; Silhouette mode swaps in the silhouette list.
            itemList = sceneView.ItemListWord;
            if (gameMode.SceneMode == SceneMode.Silhouette)
            {
                itemList = sceneView.ItemListSilhouette;
            }

            // The list receives mode, language, scene name and the difficulty's sequence timing
            // before FillItemList is called on it.
            itemList.Setup(gameMode, languageCode, scene.name, altText, scrambleAmount, sequenceTimings.GetTimingForDifficulty(playerSettings.CurrentDifficulty));
            // A sequence time-out retires its item through ItemListOnSequenceTimeOutEvent.
            itemList.OnSequenceTimeOutEvent += ItemListOnSequenceTimeOutEvent;

            // Stored found records are loaded before any picking, since the special, bonus and
            // hidden pickers and SelectSets all consult them.
            playerItemCount.Load(playerProgress.GetPlayerItemCount(scene.name, "items"));
            playerSpecialItemCount.Load(playerProgress.GetPlayerItemCountForSpecialItems(scene.name));
            playerHiddenItemCount.Load(playerProgress.GetPlayerItemCountForHiddenItems(scene.name));
            playerBonusItemCount.Load(playerProgress.GetPlayerItemCountForBonusItems(scene.name));

            // Each button's listeners are cleared before adding, so a handler is never bound
            // twice.
            sceneView.MenuButton.onClick.RemoveAllListeners();
            sceneView.MenuButton.onClick.AddListener(OnMenuButtonClicked);

            sceneView.HintButton.onClick.RemoveAllListeners();
            sceneView.HintButton.onClick.AddListener(OnHintButtonClicked);

            sceneView.SuperHintButton.onClick.RemoveAllListeners();
            sceneView.SuperHintButton.onClick.AddListener(OnSuperHintButtonClicked);

            // Timed mode counts down from the level's limit; other modes start at zero.
            time = playerSettings.CurrentTimeMode == PlayerSettings.TimeMode.Timed ? sceneModeInfo.TimeLimit : 0;
            sceneView.SetupTime(time, playerSettings.CurrentTimeMode != PlayerSettings.TimeMode.None);

            if (debugCheats != null)
            {
                debugCheats.RemoveAllListeners();
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, () =>
                {
                    IsCompleted = true;
                    OnSceneComplete();
                });

                debugCheats.AddListener(EventModifiers.None, KeyCode.F, () =>
                {
                    // The running flags stop a second batch from starting while one is still
                    // clicking.
                    if (!isOnAllItemsFoundRunning)
                    {
                        StartCoroutine(OnAllItemsFound());
                    }
                });

                debugCheats.AddListener(EventModifiers.None, KeyCode.I, OnItemFound);

                debugCheats.AddListener(EventModifiers.None, KeyCode.L, () =>
                {
                    if (!isOnListItemsFoundRunning && activeItems.Count > 0)
                    {
                        StartCoroutine(OnListItemsFound(new List<Item>(activeItems), 0.1f));
                    }
                });

                debugCheats.AddListener(EventModifiers.None, KeyCode.D, () =>
                {
                    showDebugItems = !showDebugItems;
                    ShowDebugItems();
                });

                debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha1, () => { IncrementScore(1); });
                debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha2, () => { IncrementScore(10); });
                debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha3, () => { IncrementScore(100); });
                debugCheats.AddListener(EventModifiers.None, KeyCode.Alpha4, () => { IncrementScore(1000); });
                debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha1, () => { IncrementScore(10000); });
                debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha2, () => { IncrementScore(100000); });
                debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha3, () => { IncrementScore(1000000); });
                debugCheats.AddListener(EventModifiers.Shift, KeyCode.Alpha4, () => { IncrementScore(10000000); });

                debugCheats.AddListener(EventModifiers.None, KeyCode.T, () => DecrementTime(10));
                debugCheats.AddListener(EventModifiers.Shift, KeyCode.T, () => DecrementTime(60));
                debugCheats.AddListener(EventModifiers.Control, KeyCode.T, () => IncrementTime(10));
                debugCheats.AddListener(EventModifiers.Shift | EventModifiers.Control, KeyCode.T, () => IncrementTime(60));
            }

            // Nothing ticks in Update until EnableScene(true) clears this.
            IsPaused = true;
            // Both bounds must be set before CheckAllWithinClipArea and FilterSets, which measure
            // items against them.
            clipBounds = sceneView.GetClipBounds();
            exclusionBounds = sceneView.GetExclusionBounds();
            CheckAllWithinClipArea();

            // Each category is hidden in full first, so that only the items picked right after are
            // active.
            HideSpecialItems();
            SelectSpecialItem();
            HideBonusItems();
            SelectBonusItems();
            HideHiddenItems();
            SetupHiddenItem();
            // Sets are trimmed to the clip area, split, filtered and then chosen; SelectSets
            // stores the result in selectedSets.
            SelectSets(FilterSets());

            // The fill callback runs for each set the list takes from the queue, wiring each
            // item's found and complete handlers and adding the items to activeItems.
            activeItems.Clear();
            setQueue = new Queue<Set>(selectedSets);
            itemList.FillItemList(setQueue, DequeueSets, (set) =>
            {
                foreach (var item in set.Items)
                {
                    item.SetSelectable(OnItemFound, OnItemFoundComplete);
                }

                activeItems.AddRange(set.Items);
            });

            // Collider setup, hint order and the hint buttons all depend on activeItems, so they
            // run after the fill.
            SetupActiveItems();
            ShuffleHints();
            SetupHints();

            // Total and remaining both start at the number of selected sets.
            sceneView.ShowItemCount(selectedSets.Count, selectedSets.Count);
            sceneView.SetupSpecialItems(playerSpecialItemCount.Count, gameManager.MaxSpecialItemsInScene, sceneModeInfo.SpecialItem);

            ShowDebugItems();
            sceneView.AdjustPanels();

            // If a transition is still running, the intro waits for its completion callback, which
            // clears itself so it fires only once.
            var sequence = sceneView.SetupAnimIn(gameMode.SceneMode, OnStartAnimInComplete);
            if (transitionManager.TransitionState == TransitionManager.State.None)
            {
                sceneView.StartAnimIn(sequence);
            }
            else
            {
                transitionManager.OnTransitionComplete = () =>
                {
                    transitionManager.OnTransitionComplete = null;
                    sceneView.StartAnimIn(sequence);
                };
            }

            // Passes this instance to the achievements manager so the Achievement-marked Check
            // methods below can serve as rules.
            achievementsManager.AddRules(this);
        }

        /// <summary>
        /// Debug path that clicks special, bonus, hidden and then regular items, waiting for each
        /// batch to finish before the next; special items get a one-second gap between clicks.
        /// </summary>
        private IEnumerator OnAllItemsFound()
        {
            isOnAllItemsFoundRunning = true;

            if (activeSpecialItems.Count > 0)
            {
                yield return StartCoroutine(OnListItemsFound(new List<Item>(activeSpecialItems), 1f));
            }

            if (activeBonusItems.Count > 0)
            {
                yield return StartCoroutine(OnListItemsFound(new List<Item>(activeBonusItems), 0.1f));
            }

            if (activeHiddenItems.Count > 0)
            {
                yield return StartCoroutine(OnListItemsFound(new List<Item>(activeHiddenItems), 0.1f));
            }

            if (activeItems.Count > 0)
            {
                yield return StartCoroutine(OnListItemsFound(new List<Item>(activeItems), 0.1f));
            }

            isOnAllItemsFoundRunning = false;
        }

        private bool isOnAllItemsFoundRunning;
        private bool isOnListItemsFoundRunning;

        /// <summary>
        /// Simulates clicks on a copied list, so handlers may change the source collections while
        /// it runs; it waits a frame before and after, and duration seconds between clicks.
        /// </summary>
        private IEnumerator OnListItemsFound(List<Item> items, float duration = 0.1f)
        {
            isOnListItemsFoundRunning = true;
            yield return YieldHelpers.EndOfFrame;
            foreach (var item in items)
            {
                item.OnMouseDown();
                yield return YieldHelpers.Get(duration);
            }

            yield return YieldHelpers.EndOfFrame;
            isOnListItemsFoundRunning = false;
        }

        /// <summary>
        /// Debug single click on the first regular item; does nothing when none are left.
        /// </summary>
        private void OnItemFound()
        {
            if (activeItems.Count == 0)
            {
                return;
            }

            activeItems.First().OnMouseDown();
        }

        /// <summary>
        /// On non-mobile platforms an item's collider flag is set when its bounds touch any other
        /// active item; on mobile the flag is always false. It reruns after every change to
        /// activeItems.
        /// </summary>
        private void SetupActiveItems()
        {
            foreach (var activeItem in activeItems)
            {
                activeItem.SetCollider(!Application.isMobilePlatform && activeItems.Any(item => GetItemsOverlap(activeItem, item)));
            }
        }

        /// <summary>
        /// Only logs a warning, without filtering, for each hidden, bonus or special item that
        /// fails the bounds test at a 0.75 tolerance.
        /// </summary>
        private void CheckAllWithinClipArea()
        {
            foreach (var hiddenItem in scene.HiddenItems)
            {
                if (!GetIsWithinBounds(hiddenItem, 0.75f))
                {
                    log.Log(LogType.Warning, string.Format("{0} is not within bounds", hiddenItem));
                }
            }

            foreach (var bonusItem in scene.BonusItems)
            {
                if (!GetIsWithinBounds(bonusItem, 0.75f))
                {
                    log.Log(LogType.Warning, string.Format("{0} is not within bounds", bonusItem));
                }
            }

            foreach (var specialItem in scene.SpecialItems)
            {
                if (!GetIsWithinBounds(specialItem, 0.75f))
                {
                    log.Log(LogType.Warning, string.Format("{0} is not within bounds", specialItem));
                }
            }
        }

        /// <summary>
        /// The super hint is offered only when the setting allows it and a special or bonus item
        /// was picked; the hint button starts interactable only if GetCanUseHint holds.
        /// </summary>
        private void SetupHints()
        {
            var hasSpecialItems = activeSpecialItems.Any() || activeBonusItems.Any();
            sceneView.SetupSuperHint(playerSettings.IsSuperHintAvailable && hasSpecialItems);
            sceneView.SetupHint(playerSettings.IsHintAvailable);
            sceneView.HintButton.interactable = GetCanUseHint();
        }

        /// <summary>
        /// An item whose sequence time ran out leaves activeItems, the list pulls in the next
        /// queued set through the same wiring as a find, and the item is disabled and unmarked
        /// before completion is checked.
        /// </summary>
        private void ItemListOnSequenceTimeOutEvent(Item item)
        {
            activeItems.Remove(item);

            itemList.UpdateItemList(item, setQueue, DequeueSets, (set) =>
                {
                    foreach (var i in set.Items)
                    {
                        i.SetSelectable(OnItemFound, OnItemFoundComplete);
                    }

                    activeItems.AddRange(set.Items);
                },
                (updatedItem) =>
                {
                    // Timed-out sets count as done for the display; with 10 selected sets, 3
                    // clicked and 1 timed out, the HUD shows 6 remaining.
                    var numFound = selectedSets.Count(set => set.IsClicked || set.IsTimedOut);
                    sceneView.ShowItemCount(selectedSets.Count, selectedSets.Count - numFound);
                });

            item.SetIsEnabled(false);
            item.SetDebugItem(false, Color.green);

            SetupActiveItems();
            ShowDebugItems();
            CheckIsSceneComplete();
        }

        private void IncrementTime(float incr)
        {
            time += incr;
        }

        private void DecrementTime(float decr)
        {
            time -= decr;
        }

        private void IncrementScore(int incr)
        {
            score += incr;
            sceneView.ShowScore(score);
        }

        /// <summary>
        /// Outline colours: green for regular items, magenta for special, blue for bonus; hidden
        /// items get no outline.
        /// </summary>
        private void ShowDebugItems()
        {
            foreach (var item in activeItems)
            {
                item.SetDebugItem(showDebugItems, Color.green);
            }

            foreach (var item in activeSpecialItems)
            {
                item.SetDebugItem(showDebugItems, Color.magenta);
            }

            foreach (var item in activeBonusItems)
            {
                item.SetDebugItem(showDebugItems, Color.blue);
            }
        }

        /// <summary>
        /// The timer step runs only while play is live, and the display is refreshed on each such
        /// frame.
        /// </summary>
        public void Update()
        {
            if (IsCompleted || IsPaused || IsTimedOut)
            {
                return;
            }

            updateTimerAction?.Invoke();
            ShowTime();
        }

        /// <summary>
        /// Queue.Dequeue throws on an empty queue, so the list may ask only while sets remain.
        /// </summary>
        private Set DequeueSets()
        {
            return setQueue.Dequeue();
        }

        /// <summary>
        /// Keeps play paused before the dialog chain, which runs help, then tip, then StartScene.
        /// </summary>
        private void OnStartAnimInComplete()
        {
            log.Log(LogType.Log, "OnStartAnimInComplete");
            EnableScene(false);

            ShowHelpDialog();
        }

        /// <summary>
        /// First point where play is live: the list sequence starts, the scene is enabled and the
        /// timer step matching the time mode is installed.
        /// </summary>
        private void StartScene()
        {
            log.Log(LogType.Log, "StartScene");
            sceneView.IsInteractable = true;
            itemList.gameObject.SetActive(true);
            itemList.StartSequence();

            EnableScene(true);

            // Timed mode starts at the 30-second stage, and each stage hands over to the next once
            // its threshold is reached.
            switch (playerSettings.CurrentTimeMode)
            {
                case PlayerSettings.TimeMode.None:
                    updateTimerAction = null;
                    break;
                case PlayerSettings.TimeMode.Relaxed:
                    updateTimerAction = UpdateTimerRelaxed;
                    break;
                case PlayerSettings.TimeMode.Timed:
                    updateTimerAction = UpdateTimer30SecondCountdown;
                    break;
            }

            StartInactiveTimer();
        }

        /// <summary>
        /// On other difficulties no coroutine is stored, so later calls to ClearInactiveTimer do
        /// nothing.
        /// </summary>
        private void StartInactiveTimer()
        {
            if (playerSettings.CurrentDifficulty != PlayerSettings.Difficulty.Easy)
            {
                return;
            }

            // The timer runs only on Easy, and only until the hint tip dialog has been closed
            // once.
            var isHintTipUnseen = playerProgress.GetDialogOpenedCount("dialog_hint") == 0;
            if (isHintTipUnseen)
            {
                inactiveTimerCoroutine = StartCoroutine(InactiveTimer());
            }
        }

        /// <summary>
        /// Progress advances by frame time over inactiveTimer, so with inactiveTimer at 20 the tip
        /// appears after 20 seconds of unpaused play; paused frames yield without counting.
        /// </summary>
        private IEnumerator InactiveTimer()
        {
            var t = 0f;
            while (t <= 1f)
            {
                if (IsPaused)
                {
                    yield return null;
                    continue;
                }

                t += Time.deltaTime / inactiveTimer;
                yield return null;
            }

            ShowInactiveDialog();
        }

        /// <summary>
        /// Called by every find and every hint, so any progress cancels the pending tip.
        /// </summary>
        private void ClearInactiveTimer()
        {
            if (inactiveTimerCoroutine != null)
            {
                StopCoroutine(inactiveTimerCoroutine);
            }
        }

        /// <summary>
        /// Skipped when an item is mid-click. Otherwise it pauses the scene and the list and shows
        /// the hint tip; on close it bumps the dialog's opened count and saves it, which keeps the
        /// timer from starting in later sessions, then resumes play.
        /// </summary>
        private void ShowInactiveDialog()
        {
            if (GetIsActive())
            {
                return;
            }

            sceneView.IsInteractable = false;
            EnableScene(false);
            itemList.PauseSequence(true);

            dialogNotification.Load();
            dialogNotification.SetTitle(LocalizationManager.GetTranslation("HINT")).SetBody(LocalizationManager.GetTranslation("TIP_HINT"));
            dialogNotification.OnAfterClose(notification =>
            {
                playerProgress.SetDialogOpenedCount("dialog_hint", playerProgress.GetDialogOpenedCount("dialog_hint") + 1);
                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                itemList.PauseSequence(false);
                sceneView.IsInteractable = true;
                EnableScene(true);
            });
            dialogNotification.Open(0f);
        }

        /// <summary>
        /// Help is shown only for a help id that has never been opened.
        /// </summary>
        private bool GetCanShowHelpDialog(string helpId)
        {
            return playerProgress.GetHelpOpenedCount(helpId) == 0;
        }

        /// <summary>
        /// The tip shows when the level has special items and the per-scene flag, which
        /// OnSceneComplete sets after a session that missed them, is still on.
        /// </summary>
        private bool GetCanShowTipDialog()
        {
            return sceneModeInfo.SpecialItem && playerProgress.GetShowSpecialItemHint(scene.name);
        }

        /// <summary>
        /// Either starts the scene at once or shows the mode help; closing the help leads to
        /// ShowTipDialog, which in turn reaches StartScene.
        /// </summary>
        private void ShowHelpDialog()
        {
            var modesHelpMenu = GetHelpMenu();
            var gameModeHelp = gameMode.HelpMenu;
            if (!GetCanShowHelpDialog(gameModeHelp.name))
            {
                StartScene();
                return;
            }

            dialogHelp.Load();
            dialogHelp.Show(modesHelpMenu, gameModeHelp);
            // The opened count is updated as the help is shown, so each help id appears only once.
            dialogHelp.UpdateOpenedCount(gameModeHelp.name);
            dialogHelp.OnAfterClose(help => { ShowTipDialog(); });
            dialogHelp.Open(0f);
        }

        private HelpMenu GetHelpMenu()
        {
            return LoadHelpMenu(gameMode.GetIsWord() ? "help_menu_modes_word" : "help_menu_modes_scene");
        }

        /// <summary>
        /// Loads from Resources under Help/Menus; a missing asset yields null.
        /// </summary>
        private HelpMenu LoadHelpMenu(string id)
        {
            return Resources.Load<HelpMenu>($"Help/Menus/{id}");
        }

        /// <summary>
        /// The flag is cleared and saved before the tip is shown, so it appears once per time the
        /// flag is set; StartScene follows on either path.
        /// </summary>
        private void ShowTipDialog()
        {
            log.Log(LogType.Log, "ShowTipDialog");

            if (!GetCanShowTipDialog())
            {
                StartScene();
                return;
            }

            playerProgress.SetShowSpecialItemHint(scene.name, false);
            playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

            dialogNotification.Load();
            dialogNotification.SetTitle(LocalizationManager.GetTranslation("TIP_PROTIP")).SetBody(LocalizationManager.GetTranslation("TIP_SPECIALITEMS"));
            dialogNotification.OnAfterClose(notification => { StartScene(); });
            dialogNotification.Open(0f);
        }

        /// <summary>
        /// Pauses play and the list, fades the list out and shows the background while the menu is
        /// open. Language and pinch-zoom values are captured first so the close handlers can tell
        /// whether the menu changed them.
        /// </summary>
        private void OnMenuButtonClicked()
        {
            sceneView.IsInteractable = false;
            EnableScene(false);
            itemList.FadeItemList(0.5f, 0f);
            itemList.PauseSequence(true);
            sceneView.ShowBackground(true);

            var currentLanguageCode = playerSettings.LanguageCode;
            var isPinchZoomEnabled = pinchZoom != null && pinchZoom.IsEnabled;
            dialogMenu.Load();
            dialogMenu.SetOnReturnToMap(ReturnToMap).SetOnReturnToMainMenu(ReturnToMainMenu);
            dialogMenu.OnBeforeClose(menu =>
            {
                // A changed language means rebuilding the list text before it fades back in.
                if (playerSettings.LanguageCode != currentLanguageCode)
                {
                    itemList.RefreshList(playerSettings.LanguageCode, scene.name, altText);
                }

                itemList.FadeItemList(0.5f, 1f);
                sceneView.ShowBackground(false);
            });
            dialogMenu.OnAfterClose(menu =>
            {
                EnableScene(true);
                // Pinch zoom is touched only when its setting changed; turning it off also resets
                // the camera position.
                if (pinchZoom != null && playerSettings.IsPinchZoomEnabled != isPinchZoomEnabled)
                {
                    pinchZoom.IsEnabled = playerSettings.IsPinchZoomEnabled;
                    if (!pinchZoom.IsEnabled)
                    {
                        pinchZoom.ResetPosition();
                    }
                }
                
                itemList.PauseSequence(false);
                sceneView.IsInteractable = true;
            });
            dialogMenu.Open(0f);
        }

        /// <summary>
        /// A skipped level is recorded as complete with zero time and the current score and hint
        /// count, then the postcard loads with the map as the transition target.
        /// </summary>
        private void ReturnToMap(bool isSkipped)
        {
            if (isSkipped)
            {
                var isCollectorsEdition = gameManager.CurrentSceneLevelInfo?.IsCollectorsEdition ?? false;
                var isUnlimited = gameManager.IsUnlimitedMode;
                var currentLevelIndex = gameManager.CurrentLevelIndex;
                playerProgress.OnGameModeComplete(scene.name, gameMode.name, currentLevelIndex, playerProfiles.GetPlayerProfileDataPath(), 0f, score, hintCount, isUnlimited, isCollectorsEdition, true);
            }

            transitionManager.TransitionState = TransitionManager.State.ReturnToMap;
            gameManager.LoadPostcard();
        }

        /// <summary>
        /// Same as ReturnToMap, but the transition targets the main menu.
        /// </summary>
        private void ReturnToMainMenu(bool isSkipped)
        {
            if (isSkipped)
            {
                var isCollectorsEdition = gameManager.CurrentSceneLevelInfo?.IsCollectorsEdition ?? false;
                var isUnlimited = gameManager.IsUnlimitedMode;
                var currentLevelIndex = gameManager.CurrentLevelIndex;
                playerProgress.OnGameModeComplete(scene.name, gameMode.name, currentLevelIndex, playerProfiles.GetPlayerProfileDataPath(), 0f, score, hintCount, isUnlimited, isCollectorsEdition, true);
            }

            transitionManager.TransitionState = TransitionManager.State.ReturnToMainMenu;
            gameManager.LoadPostcard();
        }

        /// <summary>
        /// The HUD is set up even when the mode has no bonus item. Debug activates every unfound
        /// bonus item; otherwise one is picked at random from those not yet found, and none when
        /// all have been found.
        /// </summary>
        private void SelectBonusItems()
        {
            sceneView.SetupBonusItems(playerBonusItemCount.Count, gameManager.MaxBonusItemsInScene, sceneModeInfo.BonusItem);
            if (!sceneModeInfo.BonusItem)
            {
                return;
            }

            var availableBonusItems = GetAvailableBonusItems();
            if (playerProgress.IsDebugItemsEnabled)
            {
                foreach (var availableBonusItem in availableBonusItems)
                {
                    SelectBonusItem(availableBonusItem);
                }

                return;
            }

            if (availableBonusItems.Any())
            {
                var bonusItem = availableBonusItems.ElementAt(random.Next(0, availableBonusItems.Count));
                SelectBonusItem(bonusItem);
            }
        }

        /// <summary>
        /// The found handler scores the item; the complete handler either shows the first-time
        /// dialog, whose close runs OnBonusItemFoundComplete, or runs that method directly.
        /// </summary>
        private void SelectBonusItem(BonusItem bonusItem)
        {
            bonusItem.SetSelectable(OnBonusItemFound, (itemBase) =>
            {
                if (GetCanShowFirstTimeBonusItemFoundDialog())
                {
                    ShowFirstTimeBonusItemFoundDialog(itemBase);
                }
                else
                {
                    OnBonusItemFoundComplete(itemBase);
                }
            });
            bonusItem.SetCollider(false);
            bonusItem.gameObject.SetActive(true);

            activeBonusItems.Add(bonusItem);
        }

        /// <summary>
        /// Names of all scene bonus items minus those recorded as found, mapped back to objects;
        /// with names a, b and c and b found, it returns a and c.
        /// </summary>
        private List<BonusItem> GetAvailableBonusItems()
        {
            var allBonusItems = scene.BonusItems.Select(item => item.name).ToList();
            var previouslyFoundBonusItems = playerBonusItemCount.GetPreviouslyFound(allBonusItems).ToList();
            var filtered = allBonusItems.Except(previouslyFoundBonusItems);
            return scene.BonusItems.Where(item => filtered.Contains(item.name)).ToList();
        }

        private void HideBonusItems()
        {
            foreach (var bonusItem in scene.BonusItems)
            {
                bonusItem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The dialog is offered until the bonusitem first-time flag has been saved.
        /// </summary>
        private bool GetCanShowFirstTimeBonusItemFoundDialog()
        {
            return !playerProgress.GetIsFirstTimeFound("bonusitem");
        }

        /// <summary>
        /// If the shared dialog is already open, the call is queued and later replayed by
        /// CheckFirstTimeFoundDialogs. On close it saves the flag, resumes play, completes the
        /// item, marks the dialog closed and drains the queue.
        /// </summary>
        private void ShowFirstTimeBonusItemFoundDialog(ItemBase bonusItem, string bonusItemName = null)
        {
            if (dialogFirstTimeItemFound.IsOpen)
            {
                firstTimeFoundDialogs.Enqueue(new Tuple<Action<ItemBase, string>, ItemBase, string>(ShowFirstTimeBonusItemFoundDialog, bonusItem, null));
                return;
            }

            sceneView.IsInteractable = false;
            EnableScene(false);

            var text = string.Format(LocalizationManager.GetTranslation("FIRST_TIME_FOUND_BONUSITEM"), gameManager.MaxTotalBonusItems);
            dialogFirstTimeItemFound.Load().SetBody(text).ShowBonusItem();
            dialogFirstTimeItemFound.OnAfterClose(found =>
            {
                playerProgress.SetIsFirstTimeFound("bonusitem");
                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                sceneView.IsInteractable = true;
                EnableScene(true);
                OnBonusItemFoundComplete(bonusItem);
                // IsOpen is cleared before draining, otherwise the replayed call would just queue
                // itself again.
                dialogFirstTimeItemFound.IsOpen = false;
                CheckFirstTimeFoundDialogs();
            });
            dialogFirstTimeItemFound.Open(0f);
        }

        /// <summary>
        /// Shows the next queued dialog, or, when none remain, checks completion, which
        /// CheckIsSceneComplete skips while this dialog is open.
        /// </summary>
        private void CheckFirstTimeFoundDialogs()
        {
            if (firstTimeFoundDialogs.Any())
            {
                var tuple = firstTimeFoundDialogs.Dequeue();
                tuple.Item1(tuple.Item2, tuple.Item3);
            }
            else
            {
                CheckIsSceneComplete();
            }
        }

        /// <summary>
        /// A bonus find clears the inactive timer and any hint effect on it, records the name, adds
        /// score and counts as an item click for accuracy.
        /// </summary>
        private void OnBonusItemFound(Item bonusItem)
        {
            ClearInactiveTimer();
            ClearHintEffect(bonusItem.name);

            playerBonusItemCount.OnFound(bonusItem.name);

            isBonusItemFound = true;
            numBonusItemFound++;
            numItemClicks++;
            score += bonusItemScore;
            sceneView.ShowScore(score);
            scoreFloatManager.ShowHiddenBonus(bonusItemScore, bonusItem.transform.position);

            if (bonusItemFoundEffect != null)
            {
                var go = Instantiate(bonusItemFoundEffect, bonusItem.transform.position, Quaternion.identity);
                go.transform.SetParent(scene.transform, false);
            }

            PlaySfx("bonusitem_found");
            CheckAchievements();
        }

        /// <summary>
        /// Runs after the item's found sequence; removing it may switch the super hint off and may
        /// let the scene complete.
        /// </summary>
        private void OnBonusItemFoundComplete(ItemBase item)
        {
            sceneView.ShowBonusItemFound(playerBonusItemCount.Count, gameManager.MaxBonusItemsInScene);
            activeBonusItems.Remove(item.GetComponent<BonusItem>());
            CheckSuperHint();
            CheckIsSceneComplete();
        }

        /// <summary>
        /// Same picking rule as bonus items: debug takes every unfound one, otherwise one at
        /// random, and nothing when all are found.
        /// </summary>
        private void SetupHiddenItem()
        {
            if (!sceneModeInfo.HiddenItem)
            {
                return;
            }

            var availableHiddenItems = GetAvailableHiddenItems();
            if (playerProgress.IsDebugItemsEnabled)
            {
                foreach (var availableHiddenItem in availableHiddenItems)
                {
                    SelectHiddenItem(availableHiddenItem);
                }

                return;
            }

            if (availableHiddenItems.Any())
            {
                var hiddenItem = availableHiddenItems.ElementAt(random.Next(0, availableHiddenItems.Count));
                SelectHiddenItem(hiddenItem);
            }
        }

        /// <summary>
        /// The complete handler strips the scene prefix from the object name; for scene park and
        /// object sc_park_bear1 the name becomes bear1, which is also the first-time key for that
        /// item.
        /// </summary>
        private void SelectHiddenItem(HiddenItem hiddenItem)
        {
            hiddenItem.SetSelectable(OnHiddenItemFound, (itemBase) =>
            {
                var hiddenItemName = itemBase.name.Replace($"sc_{scene.name}_", "");
                if (GetCanShowFirstTimeHiddenItemFoundDialog(hiddenItemName))
                {
                    ShowFirstTimeHiddenItemFoundDialog(itemBase, hiddenItemName);
                }
                else
                {
                    OnHiddenItemFoundComplete(itemBase);
                }
            });
            hiddenItem.SetCollider(false);
            hiddenItem.gameObject.SetActive(true);

            activeHiddenItems.Add(hiddenItem);
        }

        private List<HiddenItem> GetAvailableHiddenItems()
        {
            var allHiddenItems = scene.HiddenItems.Select(item => item.name).ToList();
            var previouslyFoundHiddenItems = playerHiddenItemCount.GetPreviouslyFound(allHiddenItems).ToList();
            var filtered = allHiddenItems.Except(previouslyFoundHiddenItems);
            return scene.HiddenItems.Where(item => filtered.Contains(item.name)).ToList();
        }

        private void HideHiddenItems()
        {
            foreach (var hiddenItem in scene.HiddenItems)
            {
                hiddenItem.gameObject.SetActive(false);
            }
        }

        private bool GetCanShowFirstTimeHiddenItemFoundDialog(string hiddenItemName)
        {
            return !playerProgress.GetIsFirstTimeFound(hiddenItemName);
        }

        /// <summary>
        /// Queued like the other first-time dialogs. The character name in the text has a default
        /// and switches on bear or ninja in the item name; ninja is tested last, so it wins when
        /// both appear.
        /// </summary>
        private void ShowFirstTimeHiddenItemFoundDialog(ItemBase hiddenItem, string hiddenItemName)
        {
            if (dialogFirstTimeItemFound.IsOpen)
            {
                firstTimeFoundDialogs.Enqueue(new Tuple<Action<ItemBase, string>, ItemBase, string>(ShowFirstTimeHiddenItemFoundDialog, hiddenItem, hiddenItemName));
                return;
            }

            sceneView.IsInteractable = false;
            EnableScene(false);

            var characterName = "Max";
            if (hiddenItemName.Contains("bear"))
            {
                characterName = "Bear";
            }

            if (hiddenItemName.Contains("ninja"))
            {
                characterName = "Ninja";
            }

            var text = string.Format(LocalizationManager.GetTranslation("FIRST_TIME_FOUND_HIDDENITEM"), characterName);
            dialogFirstTimeItemFound.Load().SetBody(text).ShowHiddenItem(hiddenItemName);
            dialogFirstTimeItemFound.OnAfterClose(found =>
            {
                playerProgress.SetIsFirstTimeFound(hiddenItemName);
                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                sceneView.IsInteractable = true;
                EnableScene(true);
                OnHiddenItemFoundComplete(hiddenItem);
                dialogFirstTimeItemFound.IsOpen = false;
                CheckFirstTimeFoundDialogs();
            });
            dialogFirstTimeItemFound.Open(0f);
        }

        /// <summary>
        /// Hidden finds do not clear hint effects. They record the name in hiddenItemFound for the
        /// hidden-item achievements and pick the sound with the same name test as the dialog.
        /// </summary>
        private void OnHiddenItemFound(Item hiddenItem)
        {
            ClearInactiveTimer();

            playerHiddenItemCount.OnFound(hiddenItem.name);
            hiddenItemFound = hiddenItem.name;
            numItemClicks++;
            score += hiddenItemScore;
            sceneView.ShowScore(score);
            scoreFloatManager.ShowHiddenBonus(hiddenItemScore, hiddenItem.transform.position);

            if (hiddenItemFoundEffect != null)
            {
                var go = Instantiate(hiddenItemFoundEffect, hiddenItem.transform.position, Quaternion.identity);
                go.transform.SetParent(scene.transform, false);
            }

            var audioClipId = "max_found";
            if (hiddenItem.name.Contains("bear"))
            {
                audioClipId = "bear1_found";
            }

            if (hiddenItem.name.Contains("ninja"))
            {
                audioClipId = "ninja1_found";
            }

            PlaySfx(audioClipId);

            CheckAchievements();
        }

        /// <summary>
        /// Hidden items do not affect the super hint, so only completion is checked.
        /// </summary>
        private void OnHiddenItemFoundComplete(ItemBase item)
        {
            activeHiddenItems.Remove(item.GetComponent<HiddenItem>());
            CheckIsSceneComplete();
        }

        /// <summary>
        /// Outside debug at most one special item is picked per session: any difficulty other than
        /// Hard follows a stored order, and Hard picks at random.
        /// </summary>
        private void SelectSpecialItem()
        {
            if (!sceneModeInfo.SpecialItem)
            {
                return;
            }

            if (playerProgress.IsDebugItemsEnabled)
            {
                SelectRemainingSpecialItems();
                return;
            }

            var orderedSpecialItems = playerSettings.CurrentDifficulty != PlayerSettings.Difficulty.Hard;
            if (orderedSpecialItems)
            {
                SelectSpecialItemInOrder();
            }
            else
            {
                SelectRandomSpecialItem();
            }
        }

        private void SelectRemainingSpecialItems()
        {
            var availableSpecialItems = GetAvailableSpecialItems();
            foreach (var specialItem in availableSpecialItems)
            {
                SelectSpecialItem(specialItem);
            }
        }

        /// <summary>
        /// Walks the order from playerProgress and activates the first number whose id is unfound
        /// and present in the scene; for scene park and order 3, 1, 2 with 3 already found, it
        /// selects sc_park_specialitem1 if that object exists. Nothing is selected when all are
        /// found.
        /// </summary>
        private void SelectSpecialItemInOrder()
        {
            var order = playerProgress.GetSpecialItemOrder(scene.name, gameManager.MaxSpecialItemsInScene, random);
            foreach (var num in order)
            {
                var id = $"sc_{scene.name}_specialitem{num}";
                if (!playerSpecialItemCount.GetIsPreviouslyFound(id))
                {
                    var specialItem = scene.SpecialItems.SingleOrDefault(item => item.name == id);
                    if (specialItem != null)
                    {
                        SelectSpecialItem(specialItem);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Besides an unfound item, this also needs the stored count to be below the per-scene
        /// maximum.
        /// </summary>
        private void SelectRandomSpecialItem()
        {
            var availableSpecialItems = GetAvailableSpecialItems();
            if (availableSpecialItems.Any() && playerSpecialItemCount.Count < gameManager.MaxSpecialItemsInScene)
            {
                var specialItem = availableSpecialItems.ElementAt(random.Next(0, availableSpecialItems.Count));
                SelectSpecialItem(specialItem);
            }
        }

        private List<SpecialItem> GetAvailableSpecialItems()
        {
            var allSpecialItems = scene.SpecialItems.Select(item => item.name).ToList();
            var previouslyFoundSpecialItems = playerSpecialItemCount.GetPreviouslyFound(allSpecialItems).ToList();
            var filtered = allSpecialItems.Except(previouslyFoundSpecialItems);
            return scene.SpecialItems.Where(item => filtered.Contains(item.name)).ToList();
        }

        /// <summary>
        /// The show-event handler depends on whether the first-time dialog has been seen; removing
        /// before adding keeps one subscription per handler.
        /// </summary>
        private void SelectSpecialItem(SpecialItem specialItem)
        {
            specialItem.gameObject.SetActive(true);
            specialItem.SetSelectable(OnSpecialItemFound, OnSpecialItemFoundComplete);
            specialItem.SetCollider(false);

            if (GetCanShowFirstTimeSpecialItemFoundDialog())
            {
                specialItem.ShowSpecialItemEvent -= ShowFirstTimeSpecialItemFoundDialog;
                specialItem.ShowSpecialItemEvent += ShowFirstTimeSpecialItemFoundDialog;
            }
            else
            {
                specialItem.ShowSpecialItemEvent -= OnShowSpecialItemEvent;
                specialItem.ShowSpecialItemEvent += OnShowSpecialItemEvent;
            }

            activeSpecialItems.Add(specialItem);
        }

        /// <summary>
        /// Plays the found trail toward the HUD and spawns the special effect at the item.
        /// </summary>
        private void OnShowSpecialItemEvent(SpecialItem specialItem)
        {
            specialItem.ShowFound(trailPrefab, sceneView.RectTransform);

            if (specialItemFoundEffect != null)
            {
                var go = Instantiate(specialItemFoundEffect, specialItem.transform.position, Quaternion.identity);
                go.transform.SetParent(scene.transform, false);
            }
        }

        private bool GetCanShowFirstTimeSpecialItemFoundDialog()
        {
            return !playerProgress.GetIsFirstTimeFound("specialitem");
        }

        /// <summary>
        /// Queued like the other first-time dialogs. On close every active special item is switched
        /// to the normal show handler, and this item's show runs at once.
        /// </summary>
        private void ShowFirstTimeSpecialItemFoundDialog(SpecialItem specialItem)
        {
            if (dialogFirstTimeItemFound.IsOpen)
            {
                firstTimeFoundDialogs.Enqueue(new Tuple<Action<ItemBase, string>, ItemBase, string>(ShowFirstTimeSpecialItemFoundDialog, specialItem.GetComponent<ItemBase>(), null));
                return;
            }

            sceneView.IsInteractable = false;
            EnableScene(false);

            var text = string.Format(LocalizationManager.GetTranslation("FIRST_TIME_FOUND_SPECIALITEM"), gameManager.MaxTotalSpecialItems);
            dialogFirstTimeItemFound.Load().SetBody(text).ShowSpecialItem();
            dialogFirstTimeItemFound.OnAfterClose(found =>
            {
                playerProgress.SetIsFirstTimeFound("specialitem");
                playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                sceneView.IsInteractable = true;
                EnableScene(true);

                foreach (var item in activeSpecialItems)
                {
                    item.ShowSpecialItemEvent -= OnShowSpecialItemEvent;
                    item.ShowSpecialItemEvent += OnShowSpecialItemEvent;
                }

                OnShowSpecialItemEvent(specialItem);

                dialogFirstTimeItemFound.IsOpen = false;
                CheckFirstTimeFoundDialogs();
            });
            dialogFirstTimeItemFound.Open(0f);
        }

        /// <summary>
        /// Adapter that matches the queue's action signature; the name argument is ignored.
        /// </summary>
        private void ShowFirstTimeSpecialItemFoundDialog(ItemBase itemBase, string specialItemName = null)
        {
            ShowFirstTimeSpecialItemFoundDialog(itemBase.GetComponent<SpecialItem>());
        }

        /// <summary>
        /// Updates the HUD counter, then removing the item may switch the super hint off and allow
        /// completion.
        /// </summary>
        private void OnSpecialItemFoundComplete(ItemBase item)
        {
            sceneView.ShowSpecialItemFound(playerSpecialItemCount.Count, gameManager.MaxSpecialItemsInScene);
            activeSpecialItems.Remove(item.GetComponent<SpecialItem>());
            CheckSuperHint();
            CheckIsSceneComplete();
        }

        /// <summary>
        /// Uses itemFoundEffect and the regular score float at click time; the special effect comes
        /// later through the show event.
        /// </summary>
        private void OnSpecialItemFound(Item specialItem)
        {
            ClearInactiveTimer();
            ClearHintEffect(specialItem.name);
            playerSpecialItemCount.OnFound(specialItem.name);
            numItemClicks++;
            numSpecialItemFound++;
            isSpecialItemFound = true;
            score += specialItemScore;
            sceneView.ShowScore(score);
            scoreFloatManager.ShowScore(specialItemScore, specialItem.transform.position);

            if (itemFoundEffect != null)
            {
                var go = Instantiate(itemFoundEffect, specialItem.transform.position, Quaternion.identity);
                go.transform.SetParent(scene.transform, false);
            }

            PlaySfx("shield_found");
            CheckAchievements();
        }

        private void HideSpecialItems()
        {
            foreach (var specialItem in scene.SpecialItems)
            {
                specialItem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Trims or drops sets by clip area, splits some multi-item sets, then on mobile drops sets
        /// holding small items. Trimming comes first, so the split roll sees the rebuilt sets.
        /// </summary>
        private List<Set> FilterSets()
        {
            var sets = scene.Sets;
            var filteredSets = FilterInBounds(sets).ToList();
            var splitSets = ApplySplitSets(filteredSets, splitWeighting).ToList();
            return FilterOutSmallItems(splitSets).ToList();
        }

        /// <summary>
        /// Off mobile every set passes; on mobile a whole set is dropped if any one of its items is
        /// small.
        /// </summary>
        private IEnumerable<Set> FilterOutSmallItems(IEnumerable<Set> sets)
        {
            if (!Application.isMobilePlatform)
            {
                return sets;
            }

            return sets.Where(set => set.Items.All(item => !GetIsItemSmall(item)));
        }

        /// <summary>
        /// Small means both width and height are at most minSize.
        /// </summary>
        private bool GetIsItemSmall(Item item)
        {
            return item.Bounds.size.x <= minSize && item.Bounds.size.y <= minSize;
        }

        /// <summary>
        /// One UnityEngine.Random roll per set, including single-item sets; with a weighting of 0.3
        /// about three in ten multi-item sets are cut. Debug in unlimited mode instead breaks a set
        /// into one set per item.
        /// </summary>
        private IEnumerable<Set> ApplySplitSets(IEnumerable<Set> sets, float weighting)
        {
            foreach (var set in sets)
            {
                var isSplittable = UnityEngine.Random.value <= weighting;
                if (set.Count > 1 && isSplittable)
                {
                    if (playerProgress.IsDebugItemsEnabled && gameManager.Mode == GameManager.MapMode.UnlimitedMode)
                    {
                        foreach (var splitSet in SplitSetsDebug(set))
                        {
                            yield return splitSet;
                        }
                    }
                    else
                    {
                        yield return SplitSets(set);
                    }
                }
                else
                {
                    yield return set;
                }
            }
        }

        /// <summary>
        /// Hides every item of the set, then reactivates one random item inside a new single-item
        /// set named after it, and points the item at that set.
        /// </summary>
        private Set SplitSets(Set set)
        {
            foreach (var item in set.Items)
            {
                item.gameObject.SetActive(false);
            }

            var randomItem = set.Items[random.Next(0, set.Count)];
            var randomSet = new Set(randomItem.name, new List<Item> {randomItem});
            randomItem.Set = randomSet;
            randomItem.gameObject.SetActive(true);

            return randomSet;
        }

        /// <summary>
        /// Items keep their active state; each one gets its own set named after it.
        /// </summary>
        private IEnumerable<Set> SplitSetsDebug(Set set)
        {
            foreach (var item in set.Items)
            {
                var singleSet = new Set(item.name, new List<Item> {item});
                item.Set = singleSet;
                yield return singleSet;
            }
        }

        private IEnumerable<Set> FilterInBounds(IEnumerable<Set> sets)
        {
            foreach (var set in sets)
            {
                var filtered = SplitSetsWithinBounds(set);
                if (filtered != null)
                {
                    yield return filtered;
                }
            }
        }

        /// <summary>
        /// Null when no item passes, the same set when all pass, otherwise a new set of the passing
        /// items. With 3 items and 2 passing, the new set keeps the original id and the third item
        /// stays hidden; with 1 passing, the set takes that item's name.
        /// </summary>
        private Set SplitSetsWithinBounds(Set set)
        {
            var items = set.Items.Where(item => GetIsWithinBounds(item, clipTolerance)).ToList();
            if (items.Count == 0)
            {
                return null;
            }

            if (items.Count == set.Items.Count)
            {
                return set;
            }

            foreach (var item in set.Items)
            {
                item.gameObject.SetActive(false);
            }

            var filteredSet = new Set(items.Count == 1 ? items[0].name : set.Id, items);

            foreach (var filteredItem in items)
            {
                filteredItem.Set = filteredSet;
                filteredItem.gameObject.SetActive(true);
            }

            return filteredSet;
        }

        /// <summary>
        /// An item counts as inside when its share in the clip bounds is at least the tolerance and
        /// its share in the exclusion bounds is below 1 minus the tolerance. At 0.75, 80% in clip
        /// and 10% in exclusion passes, while 80% in clip and 30% in exclusion fails.
        /// </summary>
        private bool GetIsWithinBounds(Item item, float tolerance)
        {
            var intersectionPercentage = BoundsUtility.GetIntersectionPercentage(item.Bounds, clipBounds);
            var isInside = intersectionPercentage >= tolerance ? "IN" : "OUT";
            log.Log($"item {item.name} {intersectionPercentage:P} in clip bounds {isInside}");

            if (intersectionPercentage >= tolerance)
            {
                var percent = BoundsUtility.GetIntersectionPercentage(item.Bounds, exclusionBounds);
                var exclusionTolerance = 1f - tolerance;
                isInside = percent < exclusionTolerance ? "IN" : "OUT";
                log.Log($"item {item.name} {percent:P} in exclusion bounds {isInside}");
                return percent < exclusionTolerance;
            }

            return false;
        }

        /// <summary>
        /// An item never overlaps itself; otherwise any intersection of the two bounds counts.
        /// </summary>
        public static bool GetItemsOverlap(Item itemA, Item itemB)
        {
            if (itemA == itemB)
            {
                return false;
            }

            if (itemA.Bounds.Intersects(itemB.Bounds))
            {
                return true;
            }

            return itemB.Bounds.Intersects(itemA.Bounds);
        }

        /// <summary>
        /// Sequence-like and word-puzzle modes prefer sets used before, other modes the least used,
        /// each after a random shuffle. Take keeps at most totalSets, so fewer filtered sets simply
        /// give fewer selected ones.
        /// </summary>
        private void SelectSets(List<Set> filteredSets)
        {
            totalSets = totalSets == -1 ? filteredSets.Count : totalSets;
            log.LogFormat(LogType.Log, "scene.Sets {0} filteredSets {1} totalSets {2}", scene.Sets.Count, filteredSets.Count, totalSets);

            if (GetCanUseMostFreq())
            {
                filteredSets = playerItemCount.GetPreviouslyUsed(filteredSets.Shuffle(random).ToList()).ToList();
            }
            else
            {
                filteredSets = playerItemCount.GetLeastFreqUsedSets(filteredSets.Shuffle(random).ToList()).ToList();
            }

            selectedSets = filteredSets.Take(totalSets).ToList();
        }

        /// <summary>
        /// Applies to every active category, including hidden items.
        /// </summary>
        private void EnableItems(bool isEnabled)
        {
            foreach (var activeItem in activeItems)
            {
                activeItem.SetIsEnabled(isEnabled);
            }

            foreach (var activeSpecialItem in activeSpecialItems)
            {
                activeSpecialItem.SetIsEnabled(isEnabled);
            }

            foreach (var activeBonusItem in activeBonusItems)
            {
                activeBonusItem.SetIsEnabled(isEnabled);
            }

            foreach (var activeHiddenItem in activeHiddenItems)
            {
                activeHiddenItem.SetIsEnabled(isEnabled);
            }
        }

        /// <summary>
        /// Main regular-find path: records the find, retires the item and pulls in the next set,
        /// refreshes colliders and outlines, adds score and applies the speed bonus.
        /// </summary>
        private void OnItemFound(Item item)
        {
            ClearInactiveTimer();
            ClearHintEffect(item.name);

            // A find makes the flashlight update.
            if (flashlight != null)
            {
                flashlight.IsUpdated = true;
            }

            playerItemCount.OnFound(item.name);

            // Removal happens before UpdateItemList, so the next set's items are added to a list
            // that no longer holds this one.
            activeItems.Remove(item);
            item.Set.OnItemFound();

            itemList.UpdateItemList(item, setQueue, DequeueSets, (set) =>
                {
                    foreach (var i in set.Items)
                    {
                        i.SetSelectable(OnItemFound, OnItemFoundComplete);
                    }

                    activeItems.AddRange(set.Items);
                },
                (updatedItem) =>
                {
                    var numFound = selectedSets.Count(set => set.IsClicked || set.IsTimedOut);
                    sceneView.ShowItemCount(selectedSets.Count, selectedSets.Count - numFound);
                });

            SetupActiveItems();
            ShowDebugItems();

            if (itemFoundEffect != null)
            {
                var go = Instantiate(itemFoundEffect, item.transform.position, Quaternion.identity);
                go.transform.SetParent(scene.transform, false);
            }

            numItemClicks++;
            numItemFound++;
            score += itemScore;
            sceneView.ShowScore(score);
            scoreFloatManager.ShowScore(itemScore, item.transform.position);

            // The speed bonus applies only while no hint has been used. With speedBonusTime 2,
            // speedBonusInc 10 and speedBonusMax 30, finds 1.5 s apart award 10, 20, 30, 30; a
            // slower find resets it to 0 with no points, and the first find only starts the clock
            // because lastTimeClicked is zero.
            if (hintCount == 0)
            {
                if (lastTimeClicked > 0f)
                {
                    if (Time.time - lastTimeClicked <= speedBonusTime)
                    {
                        speedBonus = Math.Min(speedBonus + speedBonusInc, speedBonusMax);
                        score += speedBonus;
                        sceneView.ShowScore(score);
                        scoreFloatManager.ShowSpeedBonus(speedBonus, item.transform.position);
                    }
                    else
                    {
                        speedBonus = 0;
                    }
                }

                lastTimeClicked = Time.time;
            }

            PlaySfx("item_found");
            CheckAchievements();
        }

        /// <summary>
        /// Evaluates the rules and shows any newly unlocked badges after each find.
        /// </summary>
        private void CheckAchievements()
        {
            achievementsManager.CheckAchievementRules();
            achievementsManager.ShowBadges(ShowBadge);
        }

        /// <summary>
        /// Finds the effect spawned for this item by name, moves its particle playback forward and
        /// stops tracking it.
        /// </summary>
        private void ClearHintEffect(string id)
        {
            var hintEffect = hintEffects.SingleOrDefault(o => o.name.Equals(id));
            if (hintEffect != null)
            {
                var ph = hintEffect.GetComponent<ParticleHelper>();
                if (ph != null)
                {
                    ph.SetPlaybackTime(27);
                }

                hintEffects.Remove(hintEffect);
            }
        }

        private void OnItemFoundComplete(ItemBase item)
        {
            CheckIsSceneComplete();
        }

        /// <summary>
        /// Waits while a first-time dialog is open or an item is mid-click, and fires only once;
        /// the scene is complete when every selected set is completed or timed out.
        /// </summary>
        private void CheckIsSceneComplete()
        {
            if (dialogFirstTimeItemFound.IsOpen)
            {
                return;
            }

            if (IsCompleted)
            {
                return;
            }

            if (GetIsActive())
            {
                return;
            }

            var count = selectedSets.Count(set => set.IsCompleted || set.IsTimedOut);
            log.LogFormat(LogType.Log, "CheckIsSceneComplete count {0} totalSets {1}", count, selectedSets.Count);
            if (count == selectedSets.Count)
            {
                IsCompleted = true;
                OnSceneComplete();
            }
        }

        /// <summary>
        /// True while any active item of any category has been clicked but has not yet reached the
        /// found state.
        /// </summary>
        private bool GetIsActive()
        {
            log.LogFormat(LogType.Log, "activeHiddenItems {0} activeBonusItems {1} activeSpecialItems {2}", 
                activeHiddenItems.Count, 
                activeBonusItems.Count, 
                activeSpecialItems.Count);

            if (activeItems.Any(item => item.IsClicked && !item.IsFound))
            {
                return true;
            }

            if (activeHiddenItems.Any(item => item.IsClicked && !item.IsFound))
            {
                return true;
            }

            if (activeBonusItems.Any(item => item.IsClicked && !item.IsFound))
            {
                return true;
            }

            if (activeSpecialItems.Any(item => item.IsClicked && !item.IsFound))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shuts play down, then settles bonuses, saves progress and opens the results dialog,
        /// whose close returns to the map.
        /// </summary>
        private void OnSceneComplete()
        {
            SceneComplete();

            // if the level has a special item and we haven't discovered it give a tip
            if (sceneModeInfo.SpecialItem && !isSpecialItemFound && playerSpecialItemCount.Count < gameManager.MaxSpecialItemsInScene)
            {
                playerProgress.SetShowSpecialItemHint(scene.name, true);
            }

            // Any hint or super hint cancels the hint and accuracy bonuses; Hard has no hint
            // bonus, and only Timed mode has a time bonus.
            var usedHints = hintCount > 0 || isSuperHintUsed;
            var isHintBonusAvailable = playerSettings.CurrentDifficulty != PlayerSettings.Difficulty.Hard;
            var isTimeBonusAvailable = playerSettings.CurrentTimeMode == PlayerSettings.TimeMode.Timed;
            // With 8 item clicks over 10 sets and hintBonusScore 500, the bonus is ceil(0.8 × 500)
            // = 400; more clicks than sets clamp at 500.
            var hintBonus = Mathf.CeilToInt(Mathf.Clamp01(numItemClicks / (float)selectedSets.Count) * hintBonusScore);
            var hintScore = usedHints || !isHintBonusAvailable ? 0 : hintBonus;
            // The cast binds to time alone: 45.7 seconds left with timeBonusScore 10 gives 45 × 10
            // = 450.
            var timeScore = isTimeBonusAvailable ? (int) time * timeBonusScore : 0;
            // Accuracy is hits over all clicks; 8 item clicks and 2 misses give 0.8, so an
            // accuracyBonusScore of 1000 pays 800.
            accuracy = numItemClicks > 0 ? Mathf.Clamp01(numItemClicks / (float) (numMissClicks + numItemClicks)) : 0f;
            var accuracyScore = usedHints ? 0 : (int) (accuracyBonusScore * accuracy);
            score += hintScore;
            score += timeScore;
            score += accuracyScore;
            playerProgress.TotalScore += score;

            // Rules are evaluated again once the final score and accuracy exist.
            achievementsManager.CheckAchievementRules();

            var isItemsAvailable = sceneModeInfo.SpecialItem || sceneModeInfo.BonusItem;
            var hasMaxSpecialItems = playerSpecialItemCount.Count >= gameManager.MaxSpecialItemsInScene;
            var hasMaxBonusItems = playerBonusItemCount.Count >= gameManager.MaxBonusItemsInScene;

            playerProgress.SetPlayerItemCount(scene.name, playerItemCount);
            playerProgress.SetPlayerItemCount(scene.name, playerSpecialItemCount);
            playerProgress.SetPlayerItemCount(scene.name, playerHiddenItemCount);
            playerProgress.SetPlayerItemCount(scene.name, playerBonusItemCount);
            playerProgress.SetIsSpecialItemFound(scene.name, isSpecialItemFound);
            playerProgress.SetIsBonusItemFound(scene.name, isBonusItemFound);

            var isCollectorsEdition = gameManager.CurrentSceneLevelInfo?.IsCollectorsEdition ?? false;
            var isUnlimited = gameManager.IsUnlimitedMode;
            var currentLevelIndex = gameManager.CurrentLevelIndex;
            // -1 marks a level with no previous record.
            var level = playerProgress.GetPlayerLevelProgress(scene.name, currentLevelIndex);
            var levelTime = level?.Time ?? -1;
            var levelScore = level?.Score ?? -1;
            // Timed mode records time used: a limit of 300 with 120 left gives 180; other modes
            // record the elapsed time.
            var sceneTime = playerSettings.CurrentTimeMode == PlayerSettings.TimeMode.Timed ? sceneModeInfo.TimeLimit - this.time : this.time;

            achievementsManager.SetAchievements();
            playerProgress.OnGameModeComplete(scene.name, gameMode.name, currentLevelIndex, playerProfiles.GetPlayerProfileDataPath(), sceneTime, score, hintCount, isUnlimited, isCollectorsEdition, false);

            dialogSceneComplete.Load();
            dialogSceneComplete.Setup(hintScore, timeScore, accuracyScore,
                levelTime, sceneTime, levelScore, score, playerProgress.TotalScore, playerSpecialItemCount.Count, playerBonusItemCount.Count,
                usedHints, isHintBonusAvailable, isTimeBonusAvailable, isItemsAvailable, isSpecialItemFound, isBonusItemFound, hasMaxSpecialItems, hasMaxBonusItems);
            dialogSceneComplete.OnAfterClose(dialog => { ReturnToMap(false); });
            dialogSceneComplete.Open(0f);

            achievementsManager.ShowBadges(ShowBadge);

            log.Log($"special items {playerProgress.GetSpecialItemCount()} bonus items {playerProgress.GetBonusItemCount()} items {playerProgress.GetTotalItemCount()}");
        }

        /// <summary>
        /// Shows one badge and chains the rest through each close; it returns at once if a badge is
        /// already showing.
        /// </summary>
        private void ShowBadge(Queue<Achievement> achievements)
        {
            if (badgeAchievementUnlocked.IsOpen)
            {
                return;
            }

            if (achievements.Count > 0)
            {
                var achievement = achievements.Dequeue();
                if (achievement != null)
                {
                    badgeAchievementUnlocked.Load();
                    badgeAchievementUnlocked.Setup(achievement);
                    badgeAchievementUnlocked.OnAfterClose(badge => { ShowBadge(achievements); });
                    badgeAchievementUnlocked.Open(0f);
                }
            }
        }

        /// <summary>
        /// Shutdown shared by completion and time-out; StopAllCoroutines also ends the miss-click
        /// and inactive timers, and the HUD canvas group stops taking input.
        /// </summary>
        private void SceneComplete()
        {
            itemList.StopSequence();

            if (pinchZoom != null)
            {
                pinchZoom.ResetPosition();
                pinchZoom.IsEnabled = false;
            }
            
            if (flashlight != null)
            {
                Destroy(flashlight.gameObject);
            }

            EnableScene(false);
            StopAllCoroutines();
            sceneView.GetComponent<CanvasGroup>().interactable = false;
        }

        /// <summary>
        /// Running out of time skips scoring and progress saving; its dialog's close returns to the
        /// map.
        /// </summary>
        private void OnOutOfTime()
        {
            PlaySfx("timer_low");

            SceneComplete();

            dialogNotification.Load();
            dialogNotification.SetTitle(LocalizationManager.GetTranslation("OUTOFTIME")).SetBody(LocalizationManager.GetTranslation("OUTOFTIME1"));
            dialogNotification.OnAfterClose(dialog => { ReturnToMap(false); });
            dialogNotification.Open(0f);
        }

        /// <summary>
        /// Central pause switch: IsPaused, the HUD pause state, the flashlight, item enabling and
        /// the miss-click coroutine all follow it. Enabling restarts the coroutine fresh and
        /// rechecks completion, which may have been held back while paused.
        /// </summary>
        private void EnableScene(bool isEnabled)
        {
            IsPaused = !isEnabled;
            sceneView.OnPause(!isEnabled);

            if (flashlight != null)
            {
                flashlight.IsUpdated = isEnabled;
            }

            EnableItems(isEnabled);

            if (isEnabled)
            {
                if (checkMissClicksCoroutine != null)
                {
                    StopCoroutine(checkMissClicksCoroutine);
                }

                checkMissClicksCoroutine = StartCoroutine(CheckMissClicks());
                CheckIsSceneComplete();
            }
            else
            {
                if (checkMissClicksCoroutine != null)
                {
                    StopCoroutine(checkMissClicksCoroutine);
                }
            }
        }

        /// <summary>
        /// Polls once per wait, which is zero normally and missClickTimer right after a miss, so
        /// one tap is not counted again and again. A miss is a single touch or a left-click press
        /// that hits neither the HUD nor any 2D collider.
        /// </summary>
        private IEnumerator CheckMissClicks()
        {
            while (true)
            {
                yield return new WaitForSeconds(missClickWaitTimer);
                missClickWaitTimer = 0f;

                // No miss detection at all while pinch zoom is on.
                if (pinchZoom != null)
                {
                    if (pinchZoom.IsEnabled)
                    {
                        continue;
                    }
                }

                if (GetIsTouch())
                {
                    if (!GetIsInterfaceTouched(Input.mousePosition))
                    {
                        if (!GetIsItemTouched())
                        {
                            if (flashlight != null && !flashlight.IsUpdated)
                            {
                                flashlight.IsUpdated = true;
                            }

                            log.Log(LogType.Log, "MISSCLICK!!!");
                            missClickWaitTimer = missClickTimer;
                            numMissClicks++;
                            // Easy counts the miss for accuracy but skips the effect, penalty,
                            // sound and speed-bonus reset.
                            if (playerSettings.CurrentDifficulty != PlayerSettings.Difficulty.Easy)
                            {
                                if (missClickEffect != null)
                                {
                                    var p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                    var go = Instantiate(missClickEffect, scene.transform, false);
                                    go.transform.position = new Vector3(p.x, p.y, 0f);

                                    // A score of 30 with a penalty of 50 becomes 0; the penalty
                                    // float shows only when the score stays above zero.
                                    score = Mathf.Max(0, score - missClickPenalty);
                                    sceneView.ShowScore(score);

                                    if (score > 0)
                                    {
                                        scoreFloatManager.ShowPenalty(missClickPenalty, go.transform.position);
                                    }
                                }

                                PlaySfx("item_missclick");
                                speedBonus = 0;
                                lastTimeClicked = 0f;
                            }
                        }
                    }
                }
            }
        }

        private bool GetIsInterfaceTouched(Vector3 point)
        {
            return sceneView.GetIsTouched(point);
        }

        /// <summary>
        /// Any 2D collider under the pointer counts as touching an item.
        /// </summary>
        private bool GetIsItemTouched()
        {
            var rayIntersection = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
            if (rayIntersection.transform != null)
            {
                return true;
            }

            return false;
        }

        private bool GetIsTouch()
        {
            if (Input.touchCount == 1 || Input.GetMouseButtonDown(0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs an effect and a remaining special or bonus item; a special item is preferred,
        /// otherwise a random bonus item. Unlike the normal hint it leaves hintCount alone but
        /// still cancels the hint and accuracy bonuses.
        /// </summary>
        private void OnSuperHintButtonClicked()
        {
            if (superHintEffect == null)
            {
                return;
            }

            var hasSpecialItems = activeSpecialItems.Any() || activeBonusItems.Any();
            if (!hasSpecialItems)
            {
                return;
            }

            ClearInactiveTimer();

            isSuperHintUsed = true;
            if (activeSpecialItems.Any())
            {
                ShowSuperHint(activeSpecialItems.ElementAt(0));
            }
            else
            {
                var index = random.Next(activeBonusItems.Count);
                ShowSuperHint(activeBonusItems.ElementAt(index));
            }
        }

        /// <summary>
        /// Spawns the effect named after the item, pans pinch zoom and the flashlight to it, and
        /// lets the HUD run the super hint with UpdateSuperHint as its callback.
        /// </summary>
        private void ShowSuperHint(Item item)
        {
            PlaySfx("hint");

            var go = Instantiate(superHintEffect, item.transform.position, Quaternion.identity);
            go.name = item.name;
            go.transform.SetParent(scene.transform, false);
            // The effect removes itself from hintEffects when it is destroyed.
            go.GetComponent<ParticleHelper>().DestroyEvent += delegate(GameObject o) { hintEffects.Remove(o); };
            hintEffects.Add(go);

            if (pinchZoom != null)
            {
                pinchZoom.PanTo(item.transform.position);
            }

            if (flashlight != null)
            {
                flashlight.OnShowHint(item.transform.position);
            }

            sceneView.ShowSuperHint(superHintTimer, UpdateSuperHint);
        }

        /// <summary>
        /// Callback given to the HUD; it re-enables the button only if a special or bonus item
        /// remains.
        /// </summary>
        private void UpdateSuperHint()
        {
            var hasSpecialItem = activeSpecialItems.Any() || activeBonusItems.Any();
            sceneView.SuperHintButton.interactable = hasSpecialItem;
        }

        /// <summary>
        /// Only ever turns the button off, never back on.
        /// </summary>
        private void CheckSuperHint()
        {
            if (sceneView.SuperHintButton.interactable)
            {
                var hasSpecialItem = activeSpecialItems.Any() || activeBonusItems.Any();
                sceneView.SuperHintButton.interactable = hasSpecialItem;
            }
        }

        /// <summary>
        /// Shuffles once and restarts hint order from the first item.
        /// </summary>
        private void ShuffleHints()
        {
            activeItems = activeItems.Shuffle(random).ToList();
            hintIndex = 0;
        }

        /// <summary>
        /// No hints in None mode; in OnePerLevel mode none once the level has used one, counting
        /// stored and session hints; otherwise only while regular items remain.
        /// </summary>
        private bool GetCanUseHint()
        {
            if (playerSettings.CurrentHintMode == PlayerSettings.HintMode.None)
            {
                return false;
            }

            if (playerSettings.CurrentHintMode == PlayerSettings.HintMode.OnePerLevel && GetHintCountForLevel() > 0)
            {
                return false;
            }

            return activeItems.Any();
        }

        /// <summary>
        /// Hints stored for this level plus those used this session.
        /// </summary>
        private int GetHintCountForLevel()
        {
            return playerProgress.GetHintCountForLevel(scene.name, gameManager.CurrentLevelIndex) + hintCount;
        }

        /// <summary>
        /// hintIndex wraps when activeItems has shrunk to it or below; with 4 items left and an
        /// index of 4, the next hint goes to the first item.
        /// </summary>
        private void OnHintButtonClicked()
        {
            if (hintEffect == null)
            {
                return;
            }

            if (!GetCanUseHint())
            {
                return;
            }

            ClearInactiveTimer();

            hintCount++;
            if (hintIndex >= activeItems.Count)
            {
                hintIndex = 0;
            }

            ShowHint(activeItems[hintIndex++]);
        }

        private void ShowHint(Item item)
        {
            PlaySfx("hint");

            var go = Instantiate(hintEffect, item.transform.position, Quaternion.identity);
            go.name = item.name;
            go.transform.SetParent(scene.transform, false);
            go.GetComponent<ParticleHelper>().DestroyEvent += delegate(GameObject o) { hintEffects.Remove(o); };
            hintEffects.Add(go);

            if (pinchZoom != null)
            {
                pinchZoom.PanTo(item.transform.position);
            }

            if (flashlight != null)
            {
                flashlight.OnShowHint(item.transform.position);
            }

            sceneView.ShowHint(hintTimer, ShowOutOfHints);
        }

        /// <summary>
        /// Callback handed to the HUD with each hint. In OnePerLevel mode after a hint it returns
        /// false and shows the out-of-hints notice once; otherwise it returns whether regular items
        /// remain.
        /// </summary>
        private bool ShowOutOfHints()
        {
            if (playerSettings.CurrentHintMode == PlayerSettings.HintMode.OnePerLevel && GetHintCountForLevel() > 0)
            {
                // The notice's opened count is saved as 1, so it appears only once across
                // sessions.
                if (playerProgress.GetDialogOpenedCount("dialog_outofhints") == 0)
                {
                    playerProgress.SetDialogOpenedCount("dialog_outofhints", 1);
                    playerProgress.Save(playerProfiles.GetPlayerProfileDataPath());

                    sceneView.IsInteractable = false;
                    EnableScene(false);

                    dialogNotification.Load();
                    dialogNotification.SetTitle(LocalizationManager.GetTranslation("OUT_OF_HINTS_TITLE")).SetBody(LocalizationManager.GetTranslation("OUT_OF_HINTS"));
                    dialogNotification.OnAfterClose(notification =>
                    {
                        sceneView.IsInteractable = true;
                        EnableScene(true);
                    });
                    dialogNotification.Open(0f);
                }

                return false;
            }

            return activeItems.Any();
        }

        /// <summary>
        /// Relaxed mode counts time up without limit until the display reaches 59:59.
        /// </summary>
        private void UpdateTimerRelaxed()
        {
            time += Time.deltaTime;
        }

        /// <summary>
        /// First Timed stage. When the whole seconds reach 30 it pauses counting, shows a notice
        /// and hands over to the 15-second stage; 30.9 truncates to 30 and triggers.
        /// </summary>
        private void UpdateTimer30SecondCountdown()
        {
            time -= Time.deltaTime;
            if ((int) time <= 30)
            {
                SetNextCountdown(30, UpdateTimer15SecondCountdown);
            }
        }

        /// <summary>
        /// Later stages skip frames while the notice plays, so the clock holds until the HUD
        /// callback clears the flag.
        /// </summary>
        private void UpdateTimer15SecondCountdown()
        {
            if (isCountDownTimerPaused)
            {
                return;
            }

            time -= Time.deltaTime;
            if ((int) time <= 15)
            {
                SetNextCountdown(15, UpdateTimer10SecondCountdown);
            }
        }

        private void UpdateTimer10SecondCountdown()
        {
            if (isCountDownTimerPaused)
            {
                return;
            }

            time -= Time.deltaTime;
            if ((int) time <= 10)
            {
                SetNextCountdown(10, UpdateTimer5SecondCountdown);
            }
        }

        private void UpdateTimer5SecondCountdown()
        {
            if (isCountDownTimerPaused)
            {
                return;
            }

            time -= Time.deltaTime;
            if ((int) time <= 5)
            {
                SetNextCountdown(5, UpdateTimerCountdown);
            }
        }

        /// <summary>
        /// Final stage: below zero the time clamps to 0, IsCompleted latches and the session ends
        /// through OnOutOfTime.
        /// </summary>
        private void UpdateTimerCountdown()
        {
            if (isCountDownTimerPaused)
            {
                return;
            }

            time -= Time.deltaTime;
            if (time < 0f)
            {
                time = 0f;
                IsCompleted = true;
                OnOutOfTime();
            }
        }

        /// <summary>
        /// Pauses the clock, plays the warning, lets the HUD count the notice and installs the next
        /// stage in place of the current one.
        /// </summary>
        private void SetNextCountdown(int remaining, Action updateAction)
        {
            isCountDownTimerPaused = true;
            PlaySfx("timer_low");
            sceneView.ShowTimerCountdown(remaining, () => { isCountDownTimerPaused = false; });
            updateTimerAction = updateAction;
        }

        /// <summary>
        /// 125.4 seconds shows 2:05; minutes cap at 59, and showing 59:59 sets IsTimedOut, which
        /// stops Update for the rest of the session.
        /// </summary>
        private void ShowTime()
        {
            var min = Mathf.Min(59, (int) (time / 60f));
            var sec = (int) (time % 60f);
            sceneView.ShowTime(min, sec);
            if (min == 59 && sec == 59)
            {
                IsTimedOut = true;
            }
        }

        /// <summary>
        /// These modes use previously used sets in SelectSets; the rest use the least used.
        /// </summary>
        private bool GetCanUseMostFreq()
        {
            return gameMode.SceneMode == SceneMode.Scramble || gameMode.SceneMode == SceneMode.MissingLetters || gameMode.SceneMode == SceneMode.AlphaSort || gameMode.GetIsSequence();
        }

        /// <summary>
        /// Stored totals plus this session's finds, so item-count achievements can unlock
        /// mid-session.
        /// </summary>
        private int GetTotalItemsFound()
        {
            return playerProgress.GetTotalItemCount() + numItemFound;
        }

        private int GetTotalSpecialItemsFound()
        {
            return playerProgress.GetSpecialItemCount() + numSpecialItemFound;
        }

        private int GetTotalBonusItemsFound()
        {
            return playerProgress.GetBonusItemCount() + numBonusItemFound;
        }

        /// <summary>
        /// True only after this session found a hidden item whose name contains the given part. It
        /// adds the passed stored count to this scene's found hidden items containing that part and
        /// compares against MaxTotalHiddenItems / MaxHiddenItemsInScene, an integer division; 30
        /// and 3 need 10.
        /// </summary>
        private bool CheckFoundAllHiddenItem(string hiddenItemName, int totalCount)
        {
            if (string.IsNullOrEmpty(hiddenItemFound))
            {
                return false;
            }

            if (!hiddenItemFound.Contains(hiddenItemName))
            {
                return false;
            }

            var all = scene.HiddenItems.Select(item => item.name).ToList();
            var found = playerHiddenItemCount.GetPreviouslyFound(all).ToList();
            var totalFound = found.Count(s => s.Contains(hiddenItemName));
            var totalMax = gameManager.MaxTotalHiddenItems / gameManager.MaxHiddenItemsInScene;
            return totalCount + totalFound >= totalMax;
        }

        /// <summary>
        /// Achievement rules read by the achievements manager; this one needs IsCompleted, and the
        /// elapsed time is the limit minus what remains in Timed mode, so a limit of 300 with 200
        /// left gives 100, which is under 120.
        /// </summary>
        [Achievement("under_2_minutes",
            Description = "ACHIEVEMENT_DESC_UNDER_2_MINUTES",
            Unlocked = "ACHIEVEMENT_UNLOCKED_UNDER_2_MINUTES",
            Icon = "under_2_minutes")]
        [UsedImplicitly]
        public bool CheckCompletedUnder2Minutes()
        {
            if (!IsCompleted)
            {
                return false;
            }

            var isTimedMode = playerSettings.CurrentTimeMode == PlayerSettings.TimeMode.Timed;
            var current = isTimedMode ? sceneModeInfo.TimeLimit - time : time;
            return current < 120;
        }

        /// <summary>
        /// Item-count rules compare stored plus session finds against fixed totals.
        /// </summary>
        [Achievement("found_500_items",
            Description = "ACHIEVEMENT_DESC_FOUND_500_ITEMS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_500_ITEMS",
            Icon = "found_500_items")]
        [UsedImplicitly]
        public bool CheckFound500Items()
        {
            return GetTotalItemsFound() >= 500;
        }

        [Achievement("found_1000_items",
            Description = "ACHIEVEMENT_DESC_FOUND_1000_ITEMS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_1000_ITEMS",
            Icon = "found_1000_items")]
        [UsedImplicitly]
        public bool CheckFound1000Items()
        {
            return GetTotalItemsFound() >= 1000;
        }

        [Achievement("found_1500_items",
            Description = "ACHIEVEMENT_DESC_FOUND_1500_ITEMS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_1500_ITEMS",
            Icon = "found_1500_items")]
        [UsedImplicitly]
        public bool CheckFound1500Items()
        {
            return GetTotalItemsFound() >= 1500;
        }

        [Achievement("found_2000_items",
            Description = "ACHIEVEMENT_DESC_FOUND_2000_ITEMS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_2000_ITEMS",
            Icon = "found_2000_items")]
        [UsedImplicitly]
        public bool CheckFound2000Items()
        {
            return GetTotalItemsFound() >= 2000;
        }

        /// <summary>
        /// Needs no hint or super hint, and an accuracy of at least 1, which only OnSceneComplete
        /// sets.
        /// </summary>
        [Achievement("100percent_accuracy",
            Description = "ACHIEVEMENT_DESC_100PERCENT_ACCURACY",
            Unlocked = "ACHIEVEMENT_UNLOCKED_100PERCENT_ACCURACY",
            Icon = "100percent_accuracy")]
        [UsedImplicitly]
        public bool Check100PercentAccuracy()
        {
            return (hintCount == 0 && !isSuperHintUsed) && accuracy >= 1;
        }

        /// <summary>
        /// Special-item rules compare stored plus session special finds against fixed totals.
        /// </summary>
        [Achievement("found_5_shields",
            Description = "ACHIEVEMENT_DESC_FOUND_5_SHIELDS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_5_SHIELDS",
            Icon = "found_5_shields")]
        [UsedImplicitly]
        public bool CheckFound5SpecialItems()
        {
            return GetTotalSpecialItemsFound() >= 5;
        }

        [Achievement("found_50_shields",
            Description = "ACHIEVEMENT_DESC_FOUND_50_SHIELDS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_50_SHIELDS",
            Icon = "found_50_shields")]
        [UsedImplicitly]
        public bool CheckFound50SpecialItems()
        {
            return GetTotalSpecialItemsFound() >= 50;
        }

        [Achievement("found_100_shields",
            Description = "ACHIEVEMENT_DESC_FOUND_100_SHIELDS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_100_SHIELDS",
            Icon = "found_100_shields")]
        [UsedImplicitly]
        public bool CheckFound100SpecialItems()
        {
            return GetTotalSpecialItemsFound() >= 100;
        }

        [Achievement("found_150_shields",
            Description = "ACHIEVEMENT_DESC_FOUND_150_SHIELDS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_150_SHIELDS",
            Icon = "found_150_shields")]
        [UsedImplicitly]
        public bool CheckFound150SpecialItems()
        {
            return GetTotalSpecialItemsFound() >= 150;
        }

        /// <summary>
        /// Bonus-item rules compare stored plus session bonus finds against fixed totals.
        /// </summary>
        [Achievement("found_20_robots",
            Description = "ACHIEVEMENT_DESC_FOUND_20_ROBOTS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_20_ROBOTS",
            Icon = "found_20_robots")]
        [UsedImplicitly]
        public bool CheckFound20BonusItems()
        {
            return GetTotalBonusItemsFound() >= 20;
        }

        [Achievement("found_40_robots",
            Description = "ACHIEVEMENT_DESC_FOUND_40_ROBOTS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_40_ROBOTS",
            Icon = "found_40_robots")]
        [UsedImplicitly]
        public bool CheckFound40BonusItems()
        {
            return GetTotalBonusItemsFound() >= 40;
        }

        [Achievement("found_60_robots",
            Description = "ACHIEVEMENT_DESC_FOUND_60_ROBOTS",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_60_ROBOTS",
            Icon = "found_60_robots")]
        [UsedImplicitly]
        public bool CheckFound60BonusItems()
        {
            return GetTotalBonusItemsFound() >= 60;
        }

        /// <summary>
        /// Score rules read the stored total, which grows only when a scene completes.
        /// </summary>
        [Achievement("score_over_1million",
            Description = "ACHIEVEMENT_DESC_SCORE_OVER_1MILLION",
            Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_1MILLION",
            Icon = "1million")]
        [UsedImplicitly]
        public bool CheckScoreOver1Million()
        {
            return playerProgress.TotalScore >= 1000000;
        }

        [Achievement("score_over_5million",
            Description = "ACHIEVEMENT_DESC_SCORE_OVER_5MILLION",
            Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_5MILLION",
            Icon = "5million")]
        [UsedImplicitly]
        public bool CheckScoreOver5Million()
        {
            return playerProgress.TotalScore >= 5000000;
        }

        [Achievement("score_over_10million",
            Description = "ACHIEVEMENT_DESC_SCORE_OVER_10MILLION",
            Unlocked = "ACHIEVEMENT_UNLOCKED_SCORE_OVER_10MILLION",
            Icon = "10million")]
        [UsedImplicitly]
        public bool CheckScoreOver10Million()
        {
            return playerProgress.TotalScore >= 10000000;
        }

        /// <summary>
        /// Hidden-item rules pair a name part with its stored count from playerProgress.
        /// </summary>
        [Achievement("found_all_ninja",
            Description = "ACHIEVEMENT_DESC_FOUND_ALL_NINJA",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_ALL_NINJA",
            Icon = "found_all_ninja")]
        [UsedImplicitly]
        public bool CheckFoundAllNinja()
        {
            return CheckFoundAllHiddenItem("ninja", playerProgress.GetNinjaCount());
        }

        [Achievement("found_all_bear",
            Description = "ACHIEVEMENT_DESC_FOUND_ALL_BEAR",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_ALL_BEAR",
            Icon = "found_all_bear")]
        [UsedImplicitly]
        public bool CheckFoundAllBear()
        {
            return CheckFoundAllHiddenItem("bear", playerProgress.GetBearCount());
        }

        [Achievement("found_all_max",
            Description = "ACHIEVEMENT_DESC_FOUND_ALL_MAX",
            Unlocked = "ACHIEVEMENT_UNLOCKED_FOUND_ALL_MAX",
            Icon = "found_all_max")]
        [UsedImplicitly]
        public bool CheckFoundAllMax()
        {
            return CheckFoundAllHiddenItem("max", playerProgress.GetMaxCount());
        }
    }
}
