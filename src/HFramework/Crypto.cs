/*
 * Stores PlayerPrefs entries with both key and value AES-CBC encrypted and Base64-encoded under
 * s_cryptoKey. Each call builds a fresh Aes whose key and IV are hashed from that string, so equal
 * plain text always gives equal cipher text; lookups rely on this, since a key is found by
 * encrypting it again. Entries written before a SetCryptoKey call are out of reach afterwards.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HFramework
{
    // PlayerPrefs whose keys and values are stored encrypted (AES) with the game's crypto key.
    public static class Crypto
    {
        private static string s_cryptoKey = "HFramework.Crypto";

        public static string GetCryptoKey() { return s_cryptoKey; }

        public static void SetCryptoKey(string _key) { s_cryptoKey = _key; }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            // SHA-256 yields the 32 bytes of an AES-256 key; the MD5 below yields the 16-byte IV.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(s_cryptoKey));
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(s_cryptoKey));
            return aes;
        }

        private static string Encrypt(string _plain)
        {
            using (Aes aes = CreateAes())
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(_plain), aes.IV));
        }

        private static string Decrypt(string _cipher)
        {
            using (Aes aes = CreateAes())
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(_cipher), aes.IV));
        }

        public static bool HasPrefsKey(string _key)
        {
            return PlayerPrefs.HasKey(Encrypt(_key));
        }

        public static void SetPrefsString(string _key, string _value)
        {
            PlayerPrefs.SetString(Encrypt(_key), Encrypt(_value ?? string.Empty));
        }

        public static string GetPrefsString(string _key, string _default = "")
        {
            string key = Encrypt(_key);
            if (!PlayerPrefs.HasKey(key)) return _default;
            // A stored value that isn't Base64 or fails to decrypt returns _default instead of
            // throwing.
            try { return Decrypt(PlayerPrefs.GetString(key, string.Empty)); }
            catch (FormatException) { return _default; }
            catch (CryptographicException) { return _default; }
        }

        public static void SetPrefsInt(string _key, int _value)
        {
            SetPrefsString(_key, _value.ToString());
        }

        public static int GetPrefsInt(string _key, int _default)
        {
            // The null default lets TryParse fail on an absent entry; a stored "abc" also yields
            // _default.
            string value = GetPrefsString(_key, null);
            return int.TryParse(value, out int result) ? result : _default;
        }
    }
}
