/*
 * Runs a spot-the-difference mini game in which two copies of one scene prefab are viewed side by
 * side by two cameras. Both cameras get the same random offset, and a random set of items in the
 * left camera's view is shown on only one side each. Clicks reported by the cursor region are
 * mapped from each side's rectangle through that side's camera into world space, then tested
 * against BoxCollider2D components that are added only to the items still to be found. A found
 * item triggers effects, score and a found animation on its shown copy, and the game completes
 * once that animation ends and no selected items remain. Hints cycle through the remaining items,
 * one hint effect at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit;
using AlroVia.GameKit.Collections;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.SpotTheDifference;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    public class SpotTheDifference : MiniGameBase
    {
        private static readonly ILogger log = Debug.unityLogger;

        [SerializeField]
        private global::AlroVia.RoadTrip.Views.SpotTheDifference stdView;

        [SerializeField]
        private Game.Scene scenePrefab;

        [SerializeField]
        private Camera leftCamera;

        [SerializeField]
        private Camera rightCamera;

        [SerializeField]
        private RectTransform leftSide;

        [SerializeField]
        private RectTransform rightSide;

        [SerializeField]
        private SpotTheDifferenceCursorRegion spotTheDifferenceCursorRegion;

        [SerializeField]
        private GameObject foundFx;

        [SerializeField]
        private GameObject hintEffect;

        /// <summary>
        /// When true, every item in both scenes is hidden before selection; otherwise only the
        /// hidden, special and bonus items are hidden, so the other set items stay visible on both
        /// sides.
        /// </summary>
        [SerializeField]
        private bool hideOtherItems;

        [SerializeField]
        private SpotTheDifferenceLayout layout;

        [SerializeField]
        private bool showCheats;

        [SerializeField]
        private bool showDebugItems;

        /// <summary>
        /// Added to the score for each found item; with the default of 0, finding items leaves the
        /// score unchanged.
        /// </summary>
        [SerializeField]
        private int itemScore = 0;

        /// <summary>
        /// Minimum overlap fraction between an item's bounds and the left camera's view for the
        /// item to be chosen; it is compared with &gt;=, so an item at exactly the tolerance counts
        /// as in view.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float tolerance;

        /// <summary>
        /// Items still to be found, one per chosen id, taken from whichever side shows it; the game
        /// counts as complete once this is empty.
        /// </summary>
        private readonly List<Item> selectedItems = new List<Item>();

        /// <summary>
        /// Items whose found animation is still playing; OnPause pauses and resumes them, and
        /// OnFoundComplete removes them.
        /// </summary>
        private readonly HashSet<Item> activeItems = new HashSet<Item>();

        /// <summary>
        /// Round-robin position into selectedItems for the next hint.
        /// </summary>
        private int hintIndex;

        private Coroutine showHintCoroutine;

        private Game.Scene leftScene;

        private Game.Scene rightScene;

        /// <summary>
        /// The hint effect currently showing; while it is non-null no new hint is created.
        /// </summary>
        private GameObject hintFx;

        private float top;

        private float bottom;

        private float left;

        private float right;

        /// <summary>
        /// Picks the next remaining item in turn, e.g. with 3 items left and hintIndex at 3 the
        /// index wraps to 0, item 0 is hinted and hintIndex becomes 1.
        /// </summary>
        private void ShowHint()
        {
            // check
            if (hintEffect == null)
            {
                return;
            }

            // check
            bool canShowHint = selectedItems.Any();
            if (!canShowHint)
            {
                return;
            }        

            // clamp
            if (hintIndex >= selectedItems.Count)
            {
                hintIndex = 0;
            }

            // show
            ShowHint(selectedItems[hintIndex++]);
        }

        /// <summary>
        /// Only one hint plays at a time, and a click while one is showing neither plays the sound
        /// nor counts a hint. The callback passed to the view reports whether any items remain when
        /// its hint timer ends.
        /// </summary>
        private void ShowHint(Item item)
        {
            // existing?
            if (hintFx != null)
            {
                // already showing hint
                return;
            }

            // sound
            sfxPlayer.Play("hint");

            // record
            ++hintCount;

            // update default button label
            stdView.ShowHint(hintTimer, () => ShowOutOfHints(selectedItems.Any()));

            // create
            hintFx = Instantiate(hintEffect, item.transform.localPosition, Quaternion.identity);
            // The hint is created at the item's local position and then parented with
            // worldPositionStays false, so that position is read in the item's parent space and
            // lands on the item.
            hintFx.transform.SetParent(item.transform.parent, false);
            // KillItemHint finds hint effects by matching the end of this name with the item name;
            // the destroy handler subscribed next frees the slot for the next hint.
            hintFx.name = $"hint_{item.name}";
                
            // connect
            hintFx.GetComponent<ParticleHelper>().DestroyEvent += OnHintFxDestroyed;
        }

        /// <summary>
        /// Clears the hint slot so ShowHint can create a new effect, and unsubscribes from the
        /// destroyed object's helper.
        /// </summary>
        private void OnHintFxDestroyed(GameObject go)
        {
            // clear
            hintFx = null;

            // disconnect
            go.GetComponent<ParticleHelper>().DestroyEvent -= OnHintFxDestroyed;
        }

        /// <summary>
        /// Order matters: the scene prefab is chosen before it is named and instantiated, the
        /// scenes and camera offset exist before SetupItems measures which items are in view, and
        /// the game starts non-interactive until the fade-in and any help dialog finish.
        /// </summary>
        public void Start()
        {
            // setup
            if (gameManager != null)
            {
                // The game manager's prefab wins when it returns one; otherwise the serialized
                // prefab is kept.
                scenePrefab = gameManager.GetScenePrefabForMiniGame() ?? scenePrefab;
            }

            // name
            sceneName = scenePrefab.name;

            // setup
            layout = gameManager.GetLayoutForSpotTheDifference() ?? layout;

            // setup left and right scene
            SetupLeftAndRightScenes();

            // setup items
            SetupItems();

            // connect
            stdView.HintButton.onClick.RemoveAllListeners();
            // Clearing first leaves OnHintButtonClicked as the only listener on the button.
            stdView.HintButton.onClick.AddListener(OnHintButtonClicked);

            // disable button
            stdView.HintButton.interactable = GetCanUseHint(true);

            // setup label
            stdView.ShowRemain(selectedItems.Count, false);

            // reset
            stdView.ShowScore(0);

            // connect
            spotTheDifferenceCursorRegion.ClickedEvent += OnClickedEvent;

            // common setup
            OnPause(false);
            // OnPause(false) disables the view input and cursor region before Setup runs, so no
            // click can register during the fade-in.
            Setup(stdView, OnFadeInComplete, OnPause);

            // cheats
            if (debugCheats != null)
            {
                // load
                debugCheats.RemoveAllListeners();
                // C completes the game at once through OnComplete, without any items being found.
                debugCheats.AddListener(EventModifiers.None, KeyCode.C, OnComplete);

                // D toggles the green debug markers on the selected items.
                debugCheats.AddListener(EventModifiers.None, KeyCode.D, () =>
                {
                    showDebugItems = !showDebugItems;
                    ShowDebugItems();
                });

                // R rerolls the puzzle. Translate adds to the cameras' current positions, so the
                // offsets build up with each press. All items are shown again and the old
                // selection loses its colliders before SetupItems picks new items.
                debugCheats.AddListener(EventModifiers.None, KeyCode.R, () =>
                {
                    // new random position
                    float x = UnityEngine.Random.Range(layout.MinX, layout.MaxX);
                    float y = UnityEngine.Random.Range(layout.MinY, layout.MaxY);

                    // move both cameras
                    leftCamera.transform.Translate(x, y, 0);
                    rightCamera.transform.Translate(x, y, 0);

                    // show all items in both scenes
                    ShowItems(leftScene.Items);
                    ShowItems(rightScene.Items);

                    // clear random items
                    foreach (Item item in selectedItems)
                    {
                        // clear
                        item.SetDebugItem(false, Color.green);

                        // remove
                        Destroy(item.gameObject.GetComponent<BoxCollider2D>());
                    }

                    // clear items
                    selectedItems.Clear();

                    // attempt to get some random items
                    SetupItems();

                    // check
                    foreach (Item item in selectedItems)
                    {
                        item.SetDebugItem(true, Color.green);
                    }
                });

                // items
                AddScoreCheats();
            }
        }

        /// <summary>
        /// Applies the current showDebugItems flag to every remaining selected item.
        /// </summary>
        private void ShowDebugItems()
        {
            foreach (Item item in selectedItems)
            {
                item.SetDebugItem(showDebugItems, Color.green);
            }
        }

        private void OnHintButtonClicked()
        {
            ShowHint();
        }

        /// <summary>
        /// The game becomes interactive either immediately, when dialogs are skipped or the help
        /// menu should not be shown, or only after the help dialog closes.
        /// </summary>
        protected override void OnFadeInComplete()
        {
            // get
            HelpInfo.HelpMenu helpMenu = gameManager.GetHelpMenu("std");

            // check
            if (skipDialogs || !GetCanShowHelpDialog(helpMenu.name))
            {
                // ready!
                OnPause(true);
                return;
            }

            // attempt to create
            dialogHelp.Load();

            // show help
            dialogHelp.Show(helpMenu, null);

            // update count
            dialogHelp.UpdateOpenedCount(helpMenu.name);

            // after close
            dialogHelp.OnAfterClose(help =>
            {
                // ready!
                OnPause(true);
            });

            // show
            dialogHelp.Open();
        }

        /// <summary>
        /// The argument means "interactable", so false pauses the found animations, hides the
        /// cursor region and removes any hint effect. The destroy handler is detached before
        /// Destroy, so hintFx is cleared here directly.
        /// </summary>
        private void OnPause(bool isInteractable)
        {
            // pause active items
            foreach (Item item in activeItems)
            {
                // pause item
                item.Pause(!isInteractable);
            }

            // update
            SetIsInteractable(isInteractable);

            // dim
            if (!isInteractable)
            {
                // attempt to update
                if (hintFx != null && hintFx.activeSelf)
                {
                    // disconnect
                    hintFx.GetComponent<ParticleHelper>().DestroyEvent -= OnHintFxDestroyed;

                    // kill
                    Destroy(hintFx);
                    hintFx = null;
                }
            }
        }

        /// <summary>
        /// Both cameras share one orthographic size, reduced by 1 on screens 600 pixels high or
        /// less (e.g. CameraSize 5 becomes 4). Each scene copy is placed at its camera's x with y 0
        /// under this object's parent. The same random offset then moves both cameras, keeping the
        /// two views aligned on identical content.
        /// </summary>
        private void SetupLeftAndRightScenes()
        {
            // setup size
            float size = layout.CameraSize;

            // smaller resolution?
            if (Screen.height <= 600)
            {
                --size;
            }

            // save
            leftCamera.orthographicSize = size;
            rightCamera.orthographicSize = size;

            // create left scene
            leftScene = Instantiate(scenePrefab, new Vector3(leftCamera.transform.position.x, 0, 0), Quaternion.identity, this.gameObject.transform.parent);

            // create right scene
            rightScene = Instantiate(scenePrefab, new Vector3(rightCamera.transform.position.x, 0, 0), Quaternion.identity, this.gameObject.transform.parent);

            // random position
            float x = UnityEngine.Random.Range(layout.MinX, layout.MaxX);
            float y = UnityEngine.Random.Range(layout.MinY, layout.MaxY);

            // move
            leftCamera.transform.Translate(x, y, 0);
            rightCamera.transform.Translate(x, y, 0);
        }

        /// <summary>
        /// Items come from leftScene's sets and are matched in rightScene by name. If fewer ids are
        /// in view than NumItemsToFind, Take returns only those, e.g. 5 requested with 3 available
        /// selects 3. Each chosen id is shown on one random side and hidden on the other, and only
        /// the shown copy is added to selectedItems.
        /// </summary>
        private void SetupItems()
        {
            // generate items
            leftScene.InitSets();
            rightScene.InitSets();

            // need to hide items?
            if (hideOtherItems)
            {
                HideItems(leftScene.Items);
                HideItems(rightScene.Items);
            }
            else
            {
                // hide items not in set groups
                HideItems(leftScene.HiddenItems);
                HideItems(rightScene.HiddenItems);

                HideItems(leftScene.SpecialItems);
                HideItems(rightScene.SpecialItems);

                HideItems(leftScene.BonusItems);
                HideItems(rightScene.BonusItems);
            }

            // get shuffled list
            List<string> availableItems = GetAvailableItems().Shuffle(random).ToList();

            // determine which items to show
            IEnumerable<string> visibleItems = availableItems.Take(layout.NumItemsToFind);

            // check
            foreach (string id in visibleItems)
            {
                // show on left
                if (UnityEngine.Random.value < 0.50f)
                {
                    // show on the left
                    Item left = leftScene.GetItemById(id);
                    if (left != null)
                    {
                        left.gameObject.SetActive(true);
                    }

                    // hide on the right
                    Item right = rightScene.GetItemById(id);
                    if (right != null)
                    {
                        right.gameObject.SetActive(false);
                    }

                    // selected
                    selectedItems.Add(left);
                }
                else
                {
                    // hide
                    Item left = leftScene.GetItemById(id);
                    if (left != null)
                    {
                        left.gameObject.SetActive(false);
                    }

                    // show
                    Item right = rightScene.GetItemById(id);
                    if (right != null)
                    {
                        right.gameObject.SetActive(true);
                    }

                    // selected
                    selectedItems.Add(right);
                }
            }

            // log
            log.Log($"num to find {layout.NumItemsToFind} available {availableItems.Count} selected {selectedItems.Count}");

            // add collider box
            foreach (Item item in selectedItems)
            {
                // Clicks are tested only against these colliders, so items that were not selected
                // can never be hit.
                item.gameObject.AddComponent<BoxCollider2D>();
            }
        }

        private void HideItems(IEnumerable<Item> items)
        {
            foreach (Item item in items)
            {
                item.gameObject.SetActive(false);
            }
        }

        private void ShowItems(IEnumerable<Item> items)
        {
            foreach (Item item in items)
            {
                item.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Lazily yields the names of set items in leftScene that overlap the left camera's view by
        /// at least the tolerance. Because both scenes sit at their cameras' x and share the
        /// offset, the left view is enough to judge both sides.
        /// </summary>
        private IEnumerable<string> GetAvailableItems()
        {
            // check if object is visible by the camera
            Bounds clipBounds = OrthographicBounds(leftCamera);

            // check
            IEnumerable<Item> sceneItems = leftScene.Sets.SelectMany(set => set.Items);

            // check
            foreach (Item item in sceneItems)
            {
                // object is within camera bounds?
                if (GetIsInBounds(item, clipBounds))
                {
                    // add
                    yield return item.name;
                }
            }
        }

        /// <summary>
        /// Height is twice the orthographic size and width is height times the aspect, e.g. size 4
        /// with aspect 1.5 gives a box 12 wide and 8 high centred on the camera, with zero depth.
        /// </summary>
        private static Bounds OrthographicBounds(Camera camera)
        {
            // height
            float height = camera.orthographicSize * 2;

            // size
            return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
        }

        /// <summary>
        /// Logs each item's overlap as a percentage with IN or OUT, then applies the same tolerance
        /// test.
        /// </summary>
        private bool GetIsInBounds(Item item, Bounds clipBounds)
        {
            // get overlap
            float overlap = BoundsUtility.GetIntersectionPercentage(item.Bounds, clipBounds);

            // check
            string direction = (overlap >= tolerance) ? "IN" : "OUT";

            // log
            log.Log($"item {item.name} {overlap:P} in clip bounds {direction}");

            // check
            return (overlap >= tolerance);
        }

        /// <summary>
        /// The left side is tested first, and the right side only when nothing is hit on the left,
        /// so one click finds at most one item.
        /// </summary>
        private void OnClickedEvent(Vector2 leftScreenPosition, Vector2 rightScreenPosition)
        {
            // check
            Item item = GetItemFromSide(leftSide, leftCamera, leftScreenPosition);
            if (item != null)
            {
                // show
                ShowFound(item);
            }
            else
            {
                // check
                item = GetItemFromSide(rightSide, rightCamera, rightScreenPosition);
                if (item != null)
                {
                    // show
                    ShowFound(item);
                }
            }
        }

        /// <summary>
        /// The IsCompleted guard stops a second found-animation callback from completing the game
        /// again.
        /// </summary>
        public void CheckIsCompleted()
        {
            // done?
            if (IsCompleted)
            {
                return;
            }

            // check
            if (GetIsCompleted())
            {
                // done!
                OnComplete();
            }
        }

        /// <summary>
        /// Reached by a normal finish or the C cheat; it locks input and the cursor before the
        /// complete dialog opens.
        /// </summary>
        private void OnComplete()
        {
            // complete
            IsCompleted = true;

            // stop input
            SetIsInteractable(false);

            // disable view input
            stdView.IsInteractable = false;

            // hide cursor
            spotTheDifferenceCursorRegion.HideCursor();

            // show dialog
            ShowMiniGameCompleteDialog();
        }

        /// <summary>
        /// Called after each found animation ends, so the game finishes only when the last
        /// animation completes.
        /// </summary>
        private bool GetIsCompleted()
        {
            return (selectedItems.Count <= 0);
        }

        /// <summary>
        /// The screen point is turned into a point inside the side's rectangle using Camera.main,
        /// then normalized to viewport coordinates, e.g. a click at the rectangle's centre gives
        /// (0.5, 0.5) and maps to the centre of sideCamera's view. Only x and y of the world point
        /// are used for the hit test.
        /// </summary>
        private Item GetItemFromSide(RectTransform side, Camera sideCamera, Vector2 screenPosition)
        {
            // screen position => local point
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(side, screenPosition, Camera.main, out Vector2 localPoint);

            // point => normalized
            Vector2 normalized = Rect.PointToNormalized(side.rect, localPoint);

            // to world
            Vector3 position = sideCamera.ViewportToWorldPoint(normalized);

            // log
            log.Log($"side {side.name} screenPosition {screenPosition} rect {side.rect} normalized {normalized} position {position}");

            // check
            Item item = GetSelectedItem(new Vector3(position.x, position.y));
            if (item != null)
            {
                // log
                log.Log($"item {item.name} bounds {item.GetComponent<BoxCollider2D>().bounds}");
            }

            return item;
        }

        /// <summary>
        /// Everything here depends on foundFx being assigned; when it is null the click has no
        /// effect. Effects are placed in both scenes at the item's local position, which is read
        /// relative to each scene root because of the false worldPositionStays.
        /// </summary>
        private void ShowFound(Item item)
        {
            // exists?
            if (foundFx == null)
            {
                return;
            }

            // play sound
            PlaySfx("item_found");

            // show score
            UpdateScore(item.transform.localPosition);

            // log
            log.Log($"item {item.name} position {item.transform.localPosition}");

            // show on left scene
            Instantiate(foundFx, item.transform.localPosition, Quaternion.identity).transform.SetParent(leftScene.transform, false);

            // show on right scene
            Instantiate(foundFx, item.transform.localPosition, Quaternion.identity).transform.SetParent(rightScene.transform, false);

            // kill hint
            KillItemHint(item);

            // remove
            selectedItems.Remove(item);

            // remove
            RemoveItems(item.name);

            // items remain
            stdView.ShowRemain(selectedItems.Count, false);
        }

        /// <summary>
        /// Shows the floating score at the item's position, adds itemScore to the running score and
        /// refreshes the view's label.
        /// </summary>
        private void UpdateScore(Vector3 position)
        {
            // show on scene
            scoreFloatManager.ShowScore(itemScore, position);

            // show
            score += itemScore;

            // show
            stdView.ShowScore(score);
        }

        /// <summary>
        /// Speeds up, rather than destroys, every particle effect in either scene whose name ends
        /// with the item name, including the hint_ effect made for it.
        /// </summary>
        private void KillItemHint(Item item)
        {
            // kill left side
            foreach (ParticleHelper helper in leftScene.GetComponentsInChildren<ParticleHelper>().Where(helper => helper.name.EndsWith(item.name)))
            {
                // check
                helper.SetPlaybackSpeed(3.0f);
            }

            // kill right side
            foreach (ParticleHelper helper in rightScene.GetComponentsInChildren<ParticleHelper>().Where(helper => helper.name.EndsWith(item.name)))
            {
                // check
                helper.SetPlaybackSpeed(3.0f);
            }
        }

        /// <summary>
        /// Only copies active in the hierarchy start the found animation, which is the shown side.
        /// Each is tracked in activeItems so it can be paused until OnFoundComplete removes it.
        /// </summary>
        private void RemoveItems(string itemName)
        {
            // play
            Item left = leftScene.GetItemById(itemName);
            if (left != null && left.gameObject.activeInHierarchy)
            {
                // add
                left.ShowFound(OnFoundComplete);

                // add
                activeItems.Add(left);
            }

            // play
            Item right = rightScene.GetItemById(itemName);
            if (right != null && right.gameObject.activeInHierarchy)
            {
                // add
                right.ShowFound(OnFoundComplete);

                // add
                activeItems.Add(right);
            }
        }

        /// <summary>
        /// Completion is checked here rather than in ShowFound so that the last found animation
        /// plays out first.
        /// </summary>
        private void OnFoundComplete(ItemBase itemBase)
        {
            // remove
            activeItems.Remove(itemBase.GetComponent<Item>());

            // done?
            CheckIsCompleted();
        }

        /// <summary>
        /// Returns the first remaining item whose collider contains the point, or null.
        /// </summary>
        private Item GetSelectedItem(Vector3 position)
        {
            // check
            return selectedItems.FirstOrDefault(item => GetItemContainsPosition(position, item));
        }

        /// <summary>
        /// Null items, inactive items and items without the added collider never count as hit.
        /// </summary>
        private static bool GetItemContainsPosition(Vector3 position, Item item)
        {
            // exists?
            if (item == null)
            {
                // no
                return false;
            }

            // valid?
            if (!item.gameObject.activeInHierarchy)
            {
                // no
                return false;
            }

            // get collider
            BoxCollider2D boxCollider2D = item.GetComponent<BoxCollider2D>();
            if (boxCollider2D != null)
            {
                return boxCollider2D.bounds.Contains(position);
            }

            // bad
            return false;
        }

        /// <summary>
        /// Turns the view input and the cursor region on or off together; a disabled region reports
        /// no clicks.
        /// </summary>
        private void SetIsInteractable(bool isInteractable)
        {
            // view input
            stdView.IsInteractable = isInteractable;

            // disable
            spotTheDifferenceCursorRegion.gameObject.SetActive(isInteractable);
        }
    }
}
