using System.Text.RegularExpressions;

namespace AlroVia.GameKit
{
    public static class PathUtility
    {
        public static string GetResourcesRelativePath(string fullPath)
        {
            // Strips the folder prefix and the ".asset" extension at the end.
            return Regex.Replace(fullPath, @"Assets\/Resources\/|\.asset$", "");
        }
    }
}
