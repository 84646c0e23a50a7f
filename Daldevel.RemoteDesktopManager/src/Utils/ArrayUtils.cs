/*
 * Tests an array of any element type, treating null the same as a zero-length array.
 */
namespace Daldevel.Utils
{
    public static partial class ArrayUtils
    {
        public static bool IsNullOrEmpty<T>(T[] array)
        {
            return array == null || array.Length == 0;
        }
    }
}
