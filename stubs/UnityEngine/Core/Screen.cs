// Stand-ins for UnityEngine.Screen and UnityEngine.Resolution (Unity engine): no window here, so a virtual
// 1920x1080 display at 60 Hz. The values are state: SetResolution and fullScreen change what is read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private const int DisplayWidth = 1920;
        private const int DisplayHeight = 1080;
        private const int DisplayRefreshRate = 60;

        private static int s_Width = DisplayWidth;
        private static int s_Height = DisplayHeight;
        private static bool s_FullScreen = true;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        /// <summary>The display's mode when windowed; the game's resolution when full screen.</summary>
        public static Resolution currentResolution
        {
            get
            {
                if (s_FullScreen)
                {
                    return new Resolution { width = s_Width, height = s_Height, refreshRate = DisplayRefreshRate };
                }
                return new Resolution { width = DisplayWidth, height = DisplayHeight, refreshRate = DisplayRefreshRate };
            }
        }

        /// <summary>The modes of the virtual display, smallest first, up to its native 1920x1080.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list in this stub, whatever the host machine has; Unity asks the monitor
                // for the modes it really supports.
                var sizes = new[] { new[] { 800, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 }, new[] { 1280, 800 },
                    new[] { 1366, 768 }, new[] { 1600, 900 }, new[] { 1680, 1050 }, new[] { 1920, 1080 } };
                var result = new List<Resolution>();
                foreach (var size in sizes)
                {
                    if (size[0] <= DisplayWidth && size[1] <= DisplayHeight)
                    {
                        result.Add(new Resolution { width = size[0], height = size[1], refreshRate = DisplayRefreshRate });
                    }
                }
                return result.ToArray();
            }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, s_Width, s_Height); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Width = DisplayWidth;
            s_Height = DisplayHeight;
            s_FullScreen = true;
        }
    }
}
