using System.Linq;
using System.Numerics;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks of cryptocurrency wallet values.
    /// </summary>
    public static partial class CryptocurrencyManager
    {
        private const string BASE58_ALPHABET = "123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";

        /// <summary>
        /// True for a private key in Wallet Import Format: Base58Check text whose payload is the
        /// version byte 0x80, the 32-byte key and, for a compressed key, the byte 0x01, followed by
        /// the first four bytes of the payload's double SHA-256.
        /// </summary>
        public static bool IsWIFKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;

            BigInteger value = BigInteger.Zero;
            foreach (char c in key)
            {
                int digit = BASE58_ALPHABET.IndexOf(c);
                if (digit < 0)
                    return false;
                value = value * 58 + digit;
            }

            // Each leading '1' stands for a leading zero byte.
            byte[] bytes = value.ToByteArray().Reverse().SkipWhile(b => b == 0).ToArray();
            byte[] data = new byte[key.TakeWhile(c => c == '1').Count()].Concat(bytes).ToArray();
            if (data.Length < 5)
                return false;

            byte[] payload = data.Take(data.Length - 4).ToArray();
            if (payload[0] != 0x80 || !(payload.Length == 33 || (payload.Length == 34 && payload[33] == 0x01)))
                return false;

            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(sha.ComputeHash(payload));
                return hash.Take(4).SequenceEqual(data.Skip(payload.Length));
            }
        }
    }
}
