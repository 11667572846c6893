using UnityEngine;

namespace AlroVia.Host
{
    /// <summary>
    /// The start. Unity would load the main scene and run its installers; this builds that scene
    /// from the game's own classes and steps the player loop until Application.Quit() or the
    /// number of frames given as the first numeric argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var frames = int.MaxValue;
            foreach (var arg in args)
            {
                if (int.TryParse(arg, out var value))
                {
                    frames = value;
                }
            }

            MainScene.Create();
            EngineLoop.Run(frames);
            return 0;
        }
    }
}
