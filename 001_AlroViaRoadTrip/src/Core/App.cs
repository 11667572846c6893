/*
 * Acts as the app-wide host for scene loading and unloading, screen-mode changes and startup
 * setup. Awake loads the injected Config and sets its language, then applies an optional
 * localization CSV from streaming assets; Start logs build, device and screen details. Each scene
 * request stores one pending callback per direction in a field that the SceneManager event
 * handlers read, clear and invoke. While subscribed, every newly loaded scene is made active, and
 * OnActiveSceneChanged records the name of the scene it replaced in PreviousActiveScene.
 */
using System.Collections;
using I2.Loc;
using AlroVia.GameKit.Misc;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace AlroVia.RoadTrip.Core
{
    public class App : MonoBehaviour
    {
        /// <summary>
        /// Raised from ChangeScreen's completion callback, just before the caller's own onComplete.
        /// </summary>
        public System.Action OnFullScreenSwitch { get; set; }

        /// <summary>
        /// Name of the scene that was active before the latest active-scene change; null until the
        /// first change is seen.
        /// </summary>
        public string PreviousActiveScene { get; private set; }

        /// <summary>
        /// Fixed at true; Start only logs it.
        /// </summary>
        public bool IsCollectorsEdition => true;

        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Only one pending callback each is kept, and it runs once; starting a new load or unload
        /// before the previous one finishes replaces the earlier callback, so it never runs.
        /// </summary>
        System.Action onSceneLoaded;
        System.Action onSceneUnloaded;

        /// <summary>
        /// Injected by Zenject; LoadConfig skips loading and language setup when this stays null.
        /// </summary>
        [Zenject.Inject]
        Config config;

        /// <summary>
        /// Each handler is removed before it is added, so enabling again after a disable, or a
        /// repeated OnEnable call, leaves exactly one subscription and no callback fires twice.
        /// </summary>
        public void OnEnable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;

            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;

            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        /// <summary>
        /// Unsubscribes so the static SceneManager events stop calling into this object once it is
        /// disabled.
        /// </summary>
        public void OnDisable()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Config comes first so the configured language is already set when a CSV import calls
        /// LocalizeAll.
        /// </summary>
        public void Awake()
        {
            log.LogFormat(LogType.Log, "App.Awake");
            LoadConfig();
            LoadLocalizationUpdates();
        }

        public void Start()
        {
            log.LogFormat(LogType.Log, "App.Start");

            log.Log(LogType.Log, new BuildManifest().GetInfo());

            log.Log($"CE {IsCollectorsEdition}");

            log.LogFormat(LogType.Log, "DEVICE INFORMATION");
            log.LogFormat(LogType.Log, "Model {0} Name {1}", SystemInfo.deviceModel, SystemInfo.deviceName);
            log.LogFormat(LogType.Log, "Type {0}", SystemInfo.deviceType);
            log.LogFormat(LogType.Log, "Id {0}", SystemInfo.deviceUniqueIdentifier);
            log.LogFormat(LogType.Log, "RAM {0}", SystemInfo.systemMemorySize);

            log.LogFormat(LogType.Log, "OS INFORMATION");
            log.LogFormat(LogType.Log, "{0} {1}", SystemInfo.operatingSystemFamily, SystemInfo.operatingSystem);

            log.LogFormat(LogType.Log, "PROCESSOR INFORMATION");
            log.LogFormat(LogType.Log, "Type {0}", SystemInfo.processorType);
            log.LogFormat(LogType.Log, "Num {0} Freq {1}", SystemInfo.processorCount, SystemInfo.processorFrequency);

            log.LogFormat(LogType.Log, "GRAPHICS INFORMATION");
            log.LogFormat(LogType.Log, "Id {0}", SystemInfo.graphicsDeviceID);
            log.LogFormat(LogType.Log, "Type {0} Name {1}", SystemInfo.graphicsDeviceType, SystemInfo.graphicsDeviceName);
            log.LogFormat(LogType.Log, "Vendor {0} Id {1} Version {2}", SystemInfo.graphicsDeviceVendor, SystemInfo.graphicsDeviceVendorID, SystemInfo.graphicsDeviceVersion);
            log.LogFormat(LogType.Log, "MultiThreaded {0}", SystemInfo.graphicsMultiThreaded);
            log.LogFormat(LogType.Log, "Shader Level {0}", SystemInfo.graphicsShaderLevel);
            log.LogFormat(LogType.Log, "Max Texture Size {0}", SystemInfo.maxTextureSize);
            log.LogFormat(LogType.Log, "V-RAM {0}", SystemInfo.graphicsMemorySize);

            // Gets the display name of the current quality level by using its index into
            // QualitySettings.names.
            log.LogFormat(LogType.Log, "Screen {0} x {1} full screen {2} graphics quality {3}", Screen.width, Screen.height, Screen.fullScreen, QualitySettings.names[QualitySettings.GetQualityLevel()]);
            log.LogFormat(LogType.Log, "SafeArea {0}", Screen.safeArea);
            log.LogFormat(LogType.Log, "Application.dataPath {0}", Application.dataPath);
            log.LogFormat(LogType.Log, "Application.persistentDataPath {0}", Application.persistentDataPath);
            log.LogFormat(LogType.Log, "Application.streamingAssetsPath {0}", Application.streamingAssetsPath);
            ScreenUtility.SetFullScreenResolution();
        }

        /// <summary>
        /// GetSceneByName only searches loaded scenes, so a name that is not loaded yields an
        /// invalid Scene whose isLoaded is false rather than an error.
        /// </summary>
        public bool GetIsSceneWithNameLoaded(string sceneName)
        {
            var scene = SceneManager.GetSceneByName(sceneName);
            return scene.isLoaded;
        }

        /// <summary>
        /// The resolution comes from ScreenUtility for the requested mode; the wait runs as a
        /// coroutine on this component and stops if this object is deactivated or destroyed.
        /// </summary>
        public void ChangeScreen(bool isFullScreen, System.Action onComplete)
        {
            log.Log($"Screen.currentResolution {Screen.currentResolution} Screen.width {Screen.width} Screen.height {Screen.height}");
            var resolution = ScreenUtility.GetResolution(isFullScreen);
            log.Log($"new resolution settings {resolution.width} x {resolution.height} full screen {isFullScreen}");
            // The completion lambda raises OnFullScreenSwitch before onComplete, and both use ?.
            // so either may be null.
            StartCoroutine(ScreenUtility.WaitForScreenChange(resolution.width, resolution.height, isFullScreen, () =>
            {
                OnFullScreenSwitch?.Invoke();
                onComplete?.Invoke();
            }));
        }

        /// <summary>
        /// The caller must run this as a coroutine: as an iterator, its body, including storing the
        /// callback and starting the load, only begins on the first MoveNext. It then reports
        /// progress once per frame until the operation is done. The completion callback comes from
        /// OnSceneLoaded, not from the end of this loop.
        /// </summary>
        public IEnumerator LoadSceneAsyncWithProgress(string sceneName, System.Action onSceneLoadedAction, System.Action<float> onLoadingAction, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            onSceneLoaded = onSceneLoadedAction;
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, mode);

            while (operation.isDone == false)
            {
                // Unity reports load progress only up to 0.9 until activation, so dividing by 0.9
                // rescales it to 0..1: 0.45 becomes 0.5 and 0.9 becomes 1. Clamp01 caps anything
                // higher at 1, for example 1.0 / 0.9 = 1.11.
                float progress = Mathf.Clamp01(operation.progress / 0.9f);
                log.LogFormat(LogType.Log, "Loading progress: {0}%", progress * 100);
                onLoadingAction?.Invoke(progress);
                yield return null;
            }
        }

        /// <summary>
        /// Starts the load without waiting and without checking whether the scene is already
        /// loaded. The callback runs from OnSceneLoaded on the next sceneLoaded event, whichever
        /// scene raises it.
        /// </summary>
        public void LoadSceneAsync(string sceneName, System.Action onSceneLoadedAction, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            onSceneLoaded = onSceneLoadedAction;
            SceneManager.LoadSceneAsync(sceneName, mode);
        }

        public void LoadSceneByNameAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            // Clearing drops any callback still pending from an earlier load, so that callback
            // never runs; if the scene is already loaded, nothing is started.
            onSceneLoaded = null;
            var scene = SceneManager.GetSceneByName(sceneName);
            if (scene.isLoaded == false)
            {
                SceneManager.LoadSceneAsync(sceneName, mode);
            }
        }

        /// <summary>
        /// Reports completion whether or not an unload is needed: for a loaded scene the callback
        /// runs from OnSceneUnloaded, and for a scene that is not loaded it runs right away, inside
        /// this call.
        /// </summary>
        public void UnloadSceneAsync(string sceneName, System.Action onSceneUnloadedAction)
        {
            onSceneUnloaded = onSceneUnloadedAction;
            var scene = SceneManager.GetSceneByName(sceneName);
            if (scene.isLoaded == true)
            {
                SceneManager.UnloadSceneAsync(sceneName);
            }
            else
            {
                // Cleared before invoking so that no later sceneUnloaded event, for any scene, can
                // run this callback a second time.
                onSceneUnloaded = null;
                onSceneUnloadedAction?.Invoke();
            }
        }

        public void UnloadSceneByNameAsync(string sceneName)
        {
            // Drops any pending unload callback even when nothing is unloaded here.
            onSceneUnloaded = null;
            var scene = SceneManager.GetSceneByName(sceneName);
            if (scene.isLoaded == true)
            {
                SceneManager.UnloadSceneAsync(sceneName);
            }
        }

        public void UnloadSceneByPathAsync(string scenePath)
        {
            onSceneUnloaded = null;
            // Looks the scene up by asset path instead of name, which tells apart scenes that
            // share a name in different folders.
            var scene = SceneManager.GetSceneByPath(scenePath);
            if (scene.isLoaded == true)
            {
                SceneManager.UnloadSceneAsync(scenePath);
            }
        }

        private void LoadConfig()
        {
            if (config != null)
            {
                config.Load();
                config.SetDefaultLanguage();
            }
        }

        /// <summary>
        /// A missing file leaves the built-in translations in place; any read or import exception
        /// is only logged as a warning, so Awake carries on.
        /// </summary>
        private void LoadLocalizationUpdates()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "localization.csv");
            if (File.Exists(path))
            {
                try
                {
                    var localizationCsv = File.ReadAllText(path);
                    UseLocalizationCSV(localizationCsv);
                }
                catch (System.Exception)
                {
                    Debug.LogWarning("Unable to load Localization data");
                }
            }
        }

        private void UseLocalizationCSV(string csv)
        {
            // Imports the CSV into the first registered language source in Replace mode, then
            // LocalizeAll refreshes localized components so text already on screen picks up the
            // new terms.
            LocalizationManager.Sources[0].Import_CSV(string.Empty, csv, eSpreadsheetUpdateMode.Replace);
            LocalizationManager.LocalizeAll();
        }

        /// <summary>
        /// Runs on every scene unload, including ones not requested through App, and hands the
        /// pending callback to the first such event.
        /// </summary>
        private void OnSceneUnloaded(Scene sceneUnloaded)
        {
            log.LogFormat(LogType.Log, "sceneUnloaded {0} {1}", sceneUnloaded.name, sceneUnloaded.path);
            // Cleared before it runs, so a callback that starts another unload keeps its own.
            var onSceneUnloadedAction = onSceneUnloaded;
            onSceneUnloaded = null;
            onSceneUnloadedAction?.Invoke();
        }

        private void OnSceneLoaded(Scene sceneLoaded, LoadSceneMode mode)
        {
            log.LogFormat(LogType.Log, "sceneLoaded {0} {1} mode {2}", sceneLoaded.name, sceneLoaded.path, mode);
            // Every scene loaded while subscribed becomes the active one, including additive loads
            // started elsewhere; with "title" active, loading "map" makes map active and leaves
            // PreviousActiveScene as "title".
            SceneManager.SetActiveScene(sceneLoaded);

            // Copied and cleared before invoking, so a callback that starts another load keeps its
            // new callback instead of having it wiped.
            var onSceneLoadedAction = onSceneLoaded;
            onSceneLoaded = null;
            onSceneLoadedAction?.Invoke();
        }

        private void OnActiveSceneChanged(Scene previousActiveScene, Scene activeScene)
        {
            log.LogFormat(LogType.Log, "active scene changed {0} -> {1}", previousActiveScene.name, activeScene.name);
            PreviousActiveScene = previousActiveScene.name;
        }
    }
}
