using System.IO;

namespace Daldevel.Utils
{
    public static partial class ValidationUtils
    {
        /// <summary>
        /// A name the file system takes for a file: not blank, none of its invalid characters.
        /// </summary>
        public static bool IsValidFileName(string fileName)
        {
            return !string.IsNullOrWhiteSpace(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
