using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A file of entries encrypted with a master key: salt, IV, then the entries' XML encrypted with AES,
    /// the key derived from the master key with PBKDF2.
    /// </summary>
    public static partial class SecureRdmFile
    {
        private const int SaltSize = 16;

        public static void Save(string path, Connection[] connections, SecureString masterKey)
        {
            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);

            using (var aes = CreateAes(masterKey, salt))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(BaseConnectionDataSource.SerializeConnections(connections));
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);

                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = File.Create(path))
                {
                    stream.Write(salt, 0, salt.Length);
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    stream.Write(cipher, 0, cipher.Length);
                }
            }
        }

        /// <summary>
        /// The entries of the file; throws when the master key is not the one it was saved with.
        /// </summary>
        public static Connection[] Load(string path, SecureString masterKey)
        {
            byte[] data = File.ReadAllBytes(path);
            var salt = new byte[SaltSize];
            System.Array.Copy(data, salt, SaltSize);

            using (var aes = CreateAes(masterKey, salt))
            {
                var iv = new byte[aes.BlockSize / 8];
                System.Array.Copy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltSize + iv.Length;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, offset, data.Length - offset);
                return BaseConnectionDataSource.DeserializeConnections(Encoding.UTF8.GetString(plain));
            }
        }

        private static Aes CreateAes(SecureString masterKey, byte[] salt)
        {
            var aes = Aes.Create();
            using (var pbkdf2 = new Rfc2898DeriveBytes(new NetworkCredential(string.Empty, masterKey).Password, salt, 100000, HashAlgorithmName.SHA256))
                aes.Key = pbkdf2.GetBytes(32);
            return aes;
        }
    }
}
