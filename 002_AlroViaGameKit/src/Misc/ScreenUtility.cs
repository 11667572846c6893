/*
 * Chooses a window or full-screen size and applies it. The full-screen size is read back from two
 * PlayerPrefs keys that SetFullScreenResolution writes while in full screen, with 2560 x 1600 used
 * when none are stored. The windowed size comes from a fixed table of desktop sizes. The largest
 * monitor mode that fits inside the stored full-screen size, less a 75 pixel margin, caps the
 * window. The tallest table entry under that cap with a 1.6 aspect ratio wins. WaitForScreenChange
 * applies a chosen size across several frames as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.GameKit.Misc
{
    public static class ScreenUtility
    {
        /// <summary>
        /// Width and height pair. As a struct, its default equality compares both fields, so
        /// Distinct folds monitor modes that differ only in refresh rate.
        /// </summary>
        private readonly struct DesktopResolution
        {
            public DesktopResolution(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }

            /// <summary>
            /// Width over height as a float, so 1920 x 1200 gives 1.6. A zero height gives infinity
            /// or NaN rather than an exception.
            /// </summary>
            public float AspectRatio => (float) Width / Height;

            public override string ToString()
            {
                return string.Format("{0} x {1} {2}", Width, Height, AspectRatio);
            }
        }
        private static readonly ILogger log = Debug.unityLogger;
        /// <summary>
        /// Candidate window sizes. Their order does not matter, because GetResolution4Windowed
        /// sorts the filtered entries by height and then by width.
        /// </summary>
        private static readonly List<DesktopResolution> resolutions = new List<DesktopResolution>
        {
            new DesktopResolution(360, 240),
            new DesktopResolution(480, 320),
            new DesktopResolution(960, 640),
            new DesktopResolution(1152, 768),
            new DesktopResolution(1440, 960),
            new DesktopResolution(1920, 1280),
            new DesktopResolution(2160, 1440),
            new DesktopResolution(2736, 1824),
            new DesktopResolution(3000, 2000),
            new DesktopResolution(4500, 3000),
            new DesktopResolution(320, 240),
            new DesktopResolution(640, 480),
            new DesktopResolution(768, 576),
            new DesktopResolution(800, 600),
            new DesktopResolution(1024, 768),
            new DesktopResolution(1152, 864),
            new DesktopResolution(1400, 1050),
            new DesktopResolution(1600, 1200),
            new DesktopResolution(2048, 1536),
            new DesktopResolution(3200, 2400),
            new DesktopResolution(400, 240),
            new DesktopResolution(800, 480),
            new DesktopResolution(1280, 768),
            new DesktopResolution(1280, 1024),
            new DesktopResolution(2560, 2048),
            new DesktopResolution(5120, 4096),
            new DesktopResolution(854, 480),
            new DesktopResolution(1024, 576),
            new DesktopResolution(1152, 648),
            new DesktopResolution(1280, 720),
            new DesktopResolution(1600, 900),
            new DesktopResolution(1920, 1080),
            new DesktopResolution(2048, 1152),
            new DesktopResolution(2560, 1440),
            new DesktopResolution(3200, 1800),
            new DesktopResolution(3840, 2160),
            new DesktopResolution(5120, 2880),
            new DesktopResolution(7680, 4320),
            new DesktopResolution(768, 480),
            new DesktopResolution(960, 600),
            new DesktopResolution(1040, 650),
            new DesktopResolution(1088, 680),
            new DesktopResolution(1120, 700),
            new DesktopResolution(1152, 720),
            new DesktopResolution(1200, 750),
            new DesktopResolution(1280, 800),
            new DesktopResolution(1360, 850),
            new DesktopResolution(1440, 900),
            new DesktopResolution(1520, 950),
            new DesktopResolution(1600, 1000),
            new DesktopResolution(1680, 1050),
            new DesktopResolution(1760, 1100),
            new DesktopResolution(1840, 1150),
            new DesktopResolution(1920, 1200),
            new DesktopResolution(2000, 1250),
            new DesktopResolution(2080, 1300),
            new DesktopResolution(2160, 1350),
            new DesktopResolution(2240, 1400),
            new DesktopResolution(2320, 1450),
            new DesktopResolution(2400, 1500),
            new DesktopResolution(2480, 1550),
            new DesktopResolution(2560, 1600),
            new DesktopResolution(2640, 1650),
            new DesktopResolution(2720, 1700),
            new DesktopResolution(2800, 1750),
            new DesktopResolution(2880, 1800),
            new DesktopResolution(1360, 768),
            new DesktopResolution(1366, 768),
            new DesktopResolution(3200, 2048),
            new DesktopResolution(3840, 2400),
            new DesktopResolution(1136, 640),
            new DesktopResolution(1334, 750)
        };

        /// <summary>
        /// Full screen returns the stored size. Windowed passes the current display mode to the
        /// table search.
        /// </summary>
        public static Resolution GetResolution(bool isFullScreen)
        {
            return isFullScreen
                ? GetFullScreenResolution()
                : GetResolution4Windowed(Screen.currentResolution);
        }

        /// <summary>
        /// Must be run as a coroutine, for example through StartCoroutine. The mode switch and the
        /// resize happen in separate frames, with two end-of-frame waits before the resize and two
        /// more before onComplete, which may be null.
        /// </summary>
        public static IEnumerator WaitForScreenChange(int width, int height, bool isFullScreen, Action onComplete)
        {
            Screen.fullScreen = isFullScreen;
            yield return YieldHelpers.EndOfFrame;

            yield return YieldHelpers.EndOfFrame;
            Screen.SetResolution(width, height, isFullScreen);

            yield return YieldHelpers.EndOfFrame;
            yield return YieldHelpers.EndOfFrame;

            onComplete?.Invoke();
        }

        /// <summary>
        /// Records the current screen size as the full-screen size, but only while full screen is
        /// on. In windowed mode the stored values stay as they are.
        /// </summary>
        public static void SetFullScreenResolution()
        {
            if (!Screen.fullScreen)
            {
                return;
            }
            PlayerPrefs.SetInt("fullscreen.width", Screen.width);
            PlayerPrefs.SetInt("fullscreen.height", Screen.height);

            log.Log(string.Format("stored fullscreen resolution {0} x {1}", Screen.width, Screen.height));
        }

        /// <summary>
        /// Reads the values SetFullScreenResolution stored, falling back to 2560 x 1600 for either
        /// key that is missing.
        /// </summary>
        private static Resolution GetFullScreenResolution()
        {
            return new Resolution
            {
                width = PlayerPrefs.GetInt("fullscreen.width", 2560),
                height = PlayerPrefs.GetInt("fullscreen.height", 1600)
            };
        }

        public static Resolution GetResolution4Windowed(Resolution currentResolution)
        {
            int width;
            int height;
            // The two log loops only write the table and the distinct monitor modes to the log;
            // the result does not depend on them.
            log.LogFormat(LogType.Log, "resolutions");
            foreach (var resolution in resolutions)
            {
                log.Log(LogType.Log, string.Format("{0} x {1}", resolution.Width, resolution.Height));
            }

            var monitorResolutions = Screen.resolutions
                .Select(resolution => new DesktopResolution(resolution.width, resolution.height)).Distinct().ToList();
            log.LogFormat(LogType.Log, "monitor resolutions");
            foreach (var resolution in monitorResolutions)
            {
                log.Log(LogType.Log, string.Format("{0} x {1}", resolution.Width, resolution.Height));
            }

            const float idealAspectRatio = 1.6f;
            // Used only for logging. The choice below uses the fixed 1.6 target, not the current
            // ratio.
            var currentAspectRatio = (float) currentResolution.width / currentResolution.height;

            // Example: with the default stored 2560 x 1600 and a monitor mode of that size, the
            // cap becomes 2485 x 1525.
            GetMaxWindowSize(monitorResolutions, out width, out height);
            log.Log(string.Format("finding resolutions below {0} x {1}", width, height));

            // Sorting tallest first, then widest, makes the first 1.6 match the largest such
            // entry. Under a 2485 x 1525 cap that entry is 2400 x 1500.
            var acceptable = resolutions
                .Where(resolution => resolution.Width <= width && resolution.Height <= height)
                .OrderByDescending(resolution => resolution.Height)
                .ThenByDescending(resolution => resolution.Width)
                .ToList();
            log.Log(LogType.Log, string.Format("currentAspectRatio {0} idealAspectRation {1}", currentAspectRatio, idealAspectRatio));
            foreach (var resolution in acceptable)
            {
                log.Log(string.Format("{0} x {1} @ {2}", resolution.Width, resolution.Height, resolution.AspectRatio));
                // Approximately is used rather than == because the ratio comes from float
                // division.
                if (Mathf.Approximately(idealAspectRatio, resolution.AspectRatio))
                {
                    return new Resolution
                    {
                        width = resolution.Width,
                        height = resolution.Height
                    };
                }
            }

            // When no 1.6 entry fits, this falls back to the tallest, widest entry under the cap.
            var nextSize = acceptable.First();
            return new Resolution
            {
                width = nextSize.Width,
                height = nextSize.Height
            };
        }

        /// <summary>
        /// Shrinks the largest usable monitor mode by 75 pixels on each axis so the window stays
        /// smaller than the desktop.
        /// </summary>
        private static void GetMaxWindowSize(List<DesktopResolution> monitorResolutions, out int width, out int height)
        {
            GetMaxScreenResolution(monitorResolutions, out var maxWidth, out var maxHeight);

            // keep window from full size of desktop
            const int safetyBuffer = 75;
            width = maxWidth - safetyBuffer;
            height = maxHeight - safetyBuffer;
        }

        private static void GetMaxScreenResolution(List<DesktopResolution> monitorResolutions, out int width,
            out int height)
        {
            // Only modes no larger than the stored full-screen size count. Last takes the final
            // one in Screen.resolutions order.
            Resolution fullScreenResolution = GetFullScreenResolution();
            var maxResolution = monitorResolutions
                .Where(res => res.Width <= fullScreenResolution.width && res.Height <= fullScreenResolution.height)
                .Last();
            width = maxResolution.Width;
            height = maxResolution.Height;
        }
    }
}
