/*
 * Encrypts a string under a password and reverses it, carrying everything decryption needs in one
 * Base64 string. Encrypt draws a random 32-byte salt, derives a 256-bit key from it with PBKDF2
 * and encrypts with AES-CBC under a random IV, and the output is salt, then IV, then ciphertext.
 * Decrypt splits the data at those fixed offsets and derives the key again, so both sides must
 * agree on the sizes and the iteration count.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Zenvelia.SDK.Support
{
    public static class AES
    {
        /// <summary>
        /// PBKDF2 round count shared by Encrypt and Decrypt; changing it means text encrypted
        /// earlier no longer decrypts with the same password.
        /// </summary>
        private static readonly int iterations = 10000;

        public static string Encrypt(string input, string password)
        {
            var salt = GetSalt();
            var key = CreateKey(password, salt);

            byte[] encrypted;
            byte[] iv;
            using (var aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                aesAlg.GenerateIV(); //true random iv
                iv = aesAlg.IV;

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(input);
                    }
                    // The array is read only after the CryptoStream is disposed, because disposal
                    // writes the final padded block, and reading inside the inner using would drop
                    // it.
                    encrypted = msEncrypt.ToArray();
                }
            }

            // For input "abc" the UTF-8 text is 3 bytes, padded to one 16-byte block, so joined is
            // 32 + 16 + 16 = 64 bytes and the Base64 result is 88 characters.
            var joined = new byte[salt.Length + iv.Length + encrypted.Length];
            Array.Copy(salt, 0, joined, 0, salt.Length);
            Array.Copy(iv, 0, joined, salt.Length, iv.Length);
            Array.Copy(encrypted, 0, joined, salt.Length + iv.Length, encrypted.Length);

            return Convert.ToBase64String(joined.ToArray());
        }

        public static string Decrypt(string input, string password)
        {
            string text = null;
            // Any failure, such as bad Base64, input under 48 bytes or a padding error from a
            // wrong password, yields an empty string, the same result as decrypting an empty
            // input.
            try
            {
                byte[] data = Convert.FromBase64String(input);
                var salt = new byte[256 / 8];
                var iv = new byte[128 / 8];
                var encrypted = new byte[data.Length - salt.Length - iv.Length];

                Array.Copy(data, 0, salt, 0, salt.Length);
                Array.Copy(data, salt.Length, iv, 0, iv.Length);
                Array.Copy(data, salt.Length + iv.Length, encrypted, 0, encrypted.Length);

                var key = CreateKey(password, salt);

                using (var aesAlg = Aes.Create())
                {
                    aesAlg.Key = key;
                    aesAlg.IV = iv;
                    aesAlg.Mode = CipherMode.CBC;
                    aesAlg.Padding = PaddingMode.PKCS7;

                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    using (var msDecrypt = new MemoryStream(encrypted))
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        // Read the decrypted bytes from the decrypting stream
                        // and place them in a string.
                        text = srDecrypt.ReadToEnd();
                    }
                }
                return text;
            }
            catch (Exception)
            {
                // Error decrypted string; return empty string
                return "";
            }
        }

        /// <summary>
        /// Returns 32 bytes, an AES-256 key; the same password and salt always give the same key.
        /// </summary>
        public static byte[] CreateKey(string password, byte[] salt)
        {
            using (var keyDeriveFunction = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                return keyDeriveFunction.GetBytes(256 / 8);
            }
        }

        private static byte[] GetSalt()
        {
            var salt = new byte[256 / 8];
            using (RandomNumberGenerator rngCsp = RandomNumberGenerator.Create())
            {
                // Fill the array with a random value.
                rngCsp.GetBytes(salt);
            }
            return salt;
        }
    }
}
