// Stand-in for UnityEngine.QualitySettings (Unity engine): Unity's default quality levels, with the current
// level as state (nothing is rendered).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private const int DefaultLevel = 5;
        private static int s_Level = DefaultLevel;

        public static string[] names
        {
            get { return (string[])s_Names.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        /// <summary>An index outside the levels is ignored, as in Unity.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < s_Names.Length)
            {
                s_Level = index;
            }
        }

        internal static void Reset()
        {
            s_Level = DefaultLevel;
        }
    }
}
