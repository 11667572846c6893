/*
 * Runs the startup splash. Publisher images listed in the config are read from disk and shown one
 * after another, each cross-fading over the last, and then the main scene is loaded additively.
 * When a scene finishes loading, a second coroutine waits until the publisher screens are done,
 * fades the developer group out, waits a delay and unloads the splash scene. The isPubGroupRunning
 * flag couples the two coroutines, and pubGroup holds the most recently built screen.
 */
using DG.Tweening;
using AlroVia.GameKit.Misc;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.Core
{
    public class Splash : MonoBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        /// <summary>
        /// True while publisher screens are showing; ShowSplashThenTitle polls it every frame
        /// before it fades the developer group.
        /// </summary>
        private bool isPubGroupRunning;
        /// <summary>
        /// Null until the first image loads; the last screen is faded out but kept.
        /// </summary>
        private CanvasGroup pubGroup;

        [Inject]
        private Config config;

        [UnityEngine.SerializeField]
        private RectTransform rectTransform;

        [UnityEngine.SerializeField]
        private float delay;

        [UnityEngine.SerializeField]
        private CanvasGroup devGroup;

        [UnityEngine.SerializeField]
        private float fadeIn;

        [UnityEngine.SerializeField]
        private float fadeOut;

        [UnityEngine.SerializeField]
        private CanvasGroup pubGroupPrefab;

        public void Start()
        {
            // Removing the handler first keeps a repeated Start from adding it twice, which would
            // run ShowSplashThenTitle twice.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;

            StartCoroutine(LoadPublisherScreens());
        }

        private IEnumerator LoadPublisherScreens()
        {
            if (config == null)
            {
                // no config available, just load main
                SceneManager.LoadSceneAsync("main", LoadSceneMode.Additive);
                // isPubGroupRunning stays false on this path, so ShowSplashThenTitle begins fading
                // as soon as the scene has loaded.
                yield break;
            }

            isPubGroupRunning = true;
            // The developer group stays hidden while publisher screens play and is restored when
            // the loop ends, before the last screen fades out.
            devGroup.alpha = 0f;

            var splashInfos = config.SplashInfos;
            if (splashInfos != null)
            {
                var rootPath = config.GetPath();
                foreach (var splashInfo in splashInfos)
                {
                    // An entry without an image path names no file, so it is skipped like a missing
                    // one.
                    var imagePath = splashInfo.ImagePath ?? string.Empty;
                    // Backslashes become forward slashes before the path is joined to the config
                    // root, so paths written with either separator resolve; a missing file is
                    // logged and skipped.
                    var fileName = Path.GetFullPath(Path.Combine(rootPath, imagePath.Replace("\\", "/")));
                    var fileFound = File.Exists(fileName);

                    log.LogFormat(LogType.Log, "{0} exists {1}", fileName, fileFound);
                    if (fileFound)
                    {
                        // Screens run one at a time: the loop waits for each screen's fade and
                        // hold before it tries the next.
                        yield return LoadPublisherScreen(fileName, splashInfo);
                    }
                }
            }

            devGroup.alpha = 1f;
            if (pubGroup != null)
            {
                // The last screen fades out over the fadeIn duration and is not destroyed.
                yield return pubGroup.DOFade(0f, fadeIn).WaitForCompletion();
            }

            log.LogFormat(LogType.Log, "done");
            // Cleared before the main scene is requested, so the wait in ShowSplashThenTitle ends
            // once that scene has loaded.
            isPubGroupRunning = false;

            SceneManager.LoadSceneAsync("main", LoadSceneMode.Additive);
        }

        private IEnumerator LoadPublisherScreen(string fileName, Config.SplashInfo splashInfo)
        {
            log.LogFormat(LogType.Log, "loading... {0}", fileName);
            // Kept so that the new screen can fade in over it and then destroy it; the first
            // screen has none, so it appears at the prefab's alpha with no fade.
            var previousGroup = pubGroup;

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // instantiate new group
            pubGroup = Instantiate(pubGroupPrefab, transform);
            pubGroup.name = Path.GetFileNameWithoutExtension(fileName);
            if (previousGroup != null)
            {
                pubGroup.alpha = 0;
            }

            // The 2 by 2 size is only a placeholder, since LoadImage resizes the texture to the
            // decoded image.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(fileName));
            texture.Apply();
            log.LogFormat(LogType.Log, "loaded {0} {1} x {2}, elapsed {3:00}:{4:00}.{5:00}", fileName, texture.width, texture.height, stopWatch.Elapsed.Minutes, stopWatch.Elapsed.Seconds, stopWatch.Elapsed.Milliseconds / 10);

            // apply image
            var imageComponent = pubGroup.transform.GetChild(0).GetComponent<Image>();
            // The image must sit on the prefab's first child; the sprite covers the whole texture
            // with a centred pivot, and preserveAspect keeps its proportions inside the Image
            // rect.
            if (imageComponent != null)
            {
                imageComponent.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                imageComponent.preserveAspect = true;
                imageComponent.color = Color.white;
            }

            var backgroundComponent = pubGroup.GetComponent<Image>();
            if (backgroundComponent != null)
            {
                backgroundComponent.color = splashInfo.BackgroundColor;
            }

            // setup background
            BuildFillSizes(pubGroup.transform, new Vector2(texture.width, texture.height), splashInfo.BackgroundColor);

            // The timing covers instantiation, decoding and bar building, but not the fade or the
            // hold.
            stopWatch.Stop();
            log.LogFormat(LogType.Log, "elapsed {0:00}:{1:00}.{2:00}", stopWatch.Elapsed.Minutes, stopWatch.Elapsed.Seconds, stopWatch.Elapsed.Milliseconds / 10);
            if (previousGroup != null)
            {
                // The old screen is destroyed only once the new one is fully opaque, so no gap
                // shows between them.
                yield return pubGroup.DOFade(1, fadeIn).WaitForCompletion();
                Destroy(previousGroup.gameObject);
            }

            // hold the screen for its duration
            yield return YieldHelpers.Get(splashInfo.Duration);
        }

        /// <summary>
        /// Adds background-coloured bars over the screen area left uncovered by the scaled image.
        /// Example: a 1920 x 1080 screen (aspect 1.78) with a 1000 x 1000 image (aspect 1) takes
        /// the first branch, scale = 1080 / 1000 = 1.08, so each side bar is (1920 - 1080) * 0.5 =
        /// 420 wide. A 1080 x 1920 screen with a 1000 x 500 image gives scale 1.08 and top and
        /// bottom bars of (1920 - 540) * 0.5 = 690.
        /// </summary>
        private void BuildFillSizes(Transform parent, Vector2 imageSize, Color backgroundColor)
        {
            var screenSize = rectTransform.sizeDelta;
            var screenAspect = screenSize.x / screenSize.y;

            var imageAspect = imageSize.x / imageSize.y;


            float scale;
            // On a screen wider than the image the heights limit the fit, so scale matches the
            // heights; otherwise it matches the widths.
            if (screenAspect > imageAspect)
            {
                scale = screenSize.y / imageSize.y;
            }
            else
            {
                scale = screenSize.x / imageSize.x;
            }

            log.LogFormat(LogType.Log, "screenAspectRatio {0} imageAspectRatio {1} scale {2}", screenAspect, imageAspect, scale);
            // Matching aspects leave no gap, so no bars are made.
            if (Mathf.Approximately(screenAspect, imageAspect))
            {
                // do nothing
                return;
            }

            if (screenAspect > imageAspect)
            {
                var width = (screenSize.x - scale * imageSize.x) * 0.5f;
                BuildLeftAndRight(parent, width, backgroundColor, true);
                BuildLeftAndRight(parent, width, backgroundColor, false);
            }
            else
            {
                var height = (screenSize.y - scale * imageSize.y) * 0.5f;
                BuildTopAndBottom(parent, height, backgroundColor, true);
                BuildTopAndBottom(parent, height, backgroundColor, false);
            }
        }

        /// <summary>
        /// Makes a full-width bar anchored to the top or bottom edge. An x sizeDelta of 0 stretches
        /// it across, and moving it half its height inward puts its outer edge on the screen edge,
        /// given the default centre pivot.
        /// </summary>
        private void BuildTopAndBottom(Transform parent, float height, Color backgroundColor, bool isTop)
        {
            var backgroundGameObject = new GameObject(isTop ? "top" : "bottom", typeof(Image));
            backgroundGameObject.transform.SetParent(parent);
            backgroundGameObject.GetComponent<Image>().color = backgroundColor;
            var backgroundRectTransform = backgroundGameObject.GetComponent<RectTransform>();
            // SetParent keeps the world position by default, which can change the local scale, so
            // the scale is reset to one.
            backgroundRectTransform.localScale = Vector3.one;

            if (isTop)
            {
                backgroundRectTransform.anchorMin = new Vector2(0, 1);
                backgroundRectTransform.anchorMax = new Vector2(1, 1);
            }
            else
            {
                backgroundRectTransform.anchorMin = new Vector2(0, 0);
                backgroundRectTransform.anchorMax = new Vector2(1, 0);
            }
            backgroundRectTransform.sizeDelta = new Vector2(0, height);
            backgroundRectTransform.anchoredPosition = new Vector2(0, (isTop ? -height : height) * 0.5f);
        }

        /// <summary>
        /// BuildTopAndBottom turned sideways: a full-height bar anchored to the left or right edge
        /// and moved half its width inward.
        /// </summary>
        private void BuildLeftAndRight(Transform parent, float width, Color backgroundColor, bool isLeft)
        {
            var backgroundGameObject = new GameObject(isLeft ? "left" : "right", typeof(Image));
            backgroundGameObject.transform.SetParent(parent);
            backgroundGameObject.GetComponent<Image>().color = backgroundColor;
            var backgroundRectTransform = backgroundGameObject.GetComponent<RectTransform>();
            backgroundRectTransform.localScale = Vector3.one;

            if (isLeft)
            {
                backgroundRectTransform.anchorMin = new Vector2(0, 0);
                backgroundRectTransform.anchorMax = new Vector2(0, 1);
            }
            else
            {
                backgroundRectTransform.anchorMin = new Vector2(1, 0);
                backgroundRectTransform.anchorMax = new Vector2(1, 1);
            }
            backgroundRectTransform.sizeDelta = new Vector2(width, 0);
            backgroundRectTransform.anchoredPosition = new Vector2((isLeft ? width : -width) * 0.5f, 0);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            // Unhooked at once, so only the first scene load after Start runs the closing
            // sequence.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            StartCoroutine(ShowSplashThenTitle());
        }

        private IEnumerator ShowSplashThenTitle()
        {
            log.LogFormat(LogType.Log, "ShowSplashThenTitle isPubGroupRunning {0}", isPubGroupRunning);
            while (isPubGroupRunning)
            {
                yield return YieldHelpers.EndOfFrame;
            }

            log.LogFormat(LogType.Log, "starting sequence...");
            // The developer group fades out over fadeOut, then the sequence idles for delay before
            // the splash scene is unloaded.
            var sequence = DOTween.Sequence();
            sequence.Append(devGroup.DOFade(0f, fadeOut));
            sequence.AppendInterval(delay);
            yield return sequence.WaitForCompletion();
            log.LogFormat(LogType.Log, "unload splash...");
            SceneManager.UnloadSceneAsync("splash");
        }
    }
}
