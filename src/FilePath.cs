/*
 * Holds process-wide static path settings and a helper that creates a missing directory and
 * returns the same string, so callers can build paths inline.
 */
using System.IO;

namespace LFAOIRecipe
{
    class FilePath
    {
        public static ReferenceRecipe iniRecipe;
        public static string ProductDirectory { get; set; }
        public static string DieGroupsDirectory { get; set; } = "";
        public static string RecipeLoadProductDirectory { get; set; } = string.Empty;

        public static string EnsureDirectoryExisted(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
