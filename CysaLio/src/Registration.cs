using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CysaLio
{
    public static class EncryptionHelper
    {
        /// <summary>
        /// Derives the AES key and IV from the product's seed.
        /// </summary>
        public static (byte[] Key, byte[] IV) GenerateIV(string seed)
        {
            byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes(seed));
            byte[] iv = SHA256.HashData(Encoding.UTF8.GetBytes("iv:" + seed))[..16];
            return (key, iv);
        }

        internal static Aes Create(byte[] key, byte[] iv)
        {
            var aes = Aes.Create();
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }
    }

    public static class RegistrationKeyGenerator
    {
        /// <summary>
        /// Builds the registration key that belongs to the product and the board and returns it
        /// encrypted with key and iv, so it is never held in plain text.
        /// </summary>
        public static string GenerateAndEncryptKey(string productName, string bbsName, byte[] key, byte[] iv)
        {
            byte[] mac = HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(productName.Trim() + "\n" + bbsName.Trim().ToUpperInvariant()));
            byte[] plain = Encoding.UTF8.GetBytes(Convert.ToHexString(mac, 0, 10));
            using var aes = EncryptionHelper.Create(key, iv);
            return Convert.ToBase64String(aes.EncryptCbc(plain, iv));
        }
    }

    public class FeatureUnlocker
    {
        private readonly string _encryptedKey;
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public FeatureUnlocker(string encryptedKey, byte[] key, byte[] iv)
        {
            _encryptedKey = encryptedKey;
            _key = key;
            _iv = iv;
        }

        /// <summary>
        /// True only when regKey is the board's registration key (case and outer spaces aside).
        /// </summary>
        public bool CheckKeyAndUnlock(string regKey)
        {
            try
            {
                using var aes = EncryptionHelper.Create(_key, _iv);
                string expected = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(_encryptedKey), _iv));
                return regKey.Trim().Equals(expected, StringComparison.OrdinalIgnoreCase);
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
