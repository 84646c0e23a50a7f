/*
 * Copies a string into a SecureString one character at a time, then makes the result read-only.
 */
using System.Security;

namespace Daldevel.Utils
{
    public static partial class StringUtils
    {
        public static SecureString ToSecureString(string value)
        {
            var secure = new SecureString();
            // A null value gives an empty, read-only SecureString instead of throwing.
            foreach (char c in value ?? string.Empty)
                secure.AppendChar(c);
            // After MakeReadOnly, AppendChar or any other change to the result throws.
            secure.MakeReadOnly();
            return secure;
        }
    }
}
