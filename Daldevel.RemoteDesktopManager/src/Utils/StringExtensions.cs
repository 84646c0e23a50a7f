namespace Daldevel.Utils
{
    public static partial class StringExtensions
    {
        /// <summary>
        /// The path with a '\' at its end; an empty path (the root) stays empty.
        /// </summary>
        public static string EnsureTraillingSlash(this string path)
        {
            return string.IsNullOrEmpty(path) || path.EndsWith("\\") ? path : path + "\\";
        }
    }
}
