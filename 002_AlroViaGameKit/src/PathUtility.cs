using System.Text.RegularExpressions;

namespace AlroVia.GameKit
{
    public static class PathUtility
    {
        public static string GetResourcesRelativePath(string fullPath)
        {
            // Strips the folder prefix and extension; the unescaped dot also matches any character
            // before "asset".
            return Regex.Replace(fullPath, @"Assets\/Resources\/|.asset", "");
        }
    }
}
