/*
 * Encrypts text with AES-CBC under a password and packs the result as Base64 of salt, IV and
 * ciphertext; a Base64 SHA-512 helper sits alongside. CreateKey stretches the password with the
 * salt to make the key. Encrypt and Decrypt share the public static IV and Salt fields. Decrypt
 * overwrites both with the values read from its input, while Encrypt reuses whatever they hold and
 * creates new ones only when they are empty. Supplying an earlier salt and IV therefore reproduces
 * that ciphertext exactly, and the order of calls decides which salt and IV the next Encrypt uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Zenvelia.SDK.Networking.Licensing
{
    public static class AES
    {
        /// <summary>
        /// The number of iterations used by Rfc2898DeriveBytes. The higher this value, the more difficult to brute-force the password.
        /// The recommended minimum is 1000, 10,000 is a reasonable value for reasonable performance. Setting this number higher will increase security
        /// while decreasing performance.
        /// </summary>
        private static readonly int iterations = 10000;

        /// <summary>
        /// Store the IV for the purposes of testing to generate a key from decrypted content.
        /// </summary>
        public static byte[] IV = null;

        /// <summary>
        /// Shared with IV: Decrypt always replaces it with a new 32-byte array, and Encrypt
        /// generates one only when it is null or empty.
        /// </summary>
        public static byte[] Salt = null;

        /// <summary>
        /// Hashes the UTF-8 bytes of the phrase with SHA-512 and returns the 64-byte digest as
        /// Base64, an 88-character string that callers can take prefixes of.
        /// </summary>
        public static string CreateSHAHash(string Phrase)
        {
            SHA512Managed HashTool = new SHA512Managed();
            Byte[] PhraseAsByte = System.Text.Encoding.UTF8.GetBytes(string.Concat(Phrase));
            Byte[] EncryptedBytes = HashTool.ComputeHash(PhraseAsByte);
            HashTool.Clear();
            return Convert.ToBase64String(EncryptedBytes);
        }

        /// <summary>
        /// Encrypt an input string using a password.
        /// </summary>
        /// <param name="salt">a hash value needed to regain the same encryption</param>
        /// <param name="iv">a hash value needed to regain the same encryption</param>
        public static string Encrypt(string input, string password, byte[] salt, byte[] iv)
        {
            // stores the IV and salt
            IV = iv;
            Salt = salt;

            return Encrypt(input, password);
        }

        /// <summary>
        /// Encrypt an input string using a password.
        /// </summary>
        public static string Encrypt(string input, string password)
        {
            // Generate a salt
            if (Salt == null || Salt.Length == 0)
                Salt = GetSalt();

            // Derive a key from the password and salt
            byte[] key = CreateKey(password,
                Salt); // Note, you can cache the key and salt statically so this doesn't have to be done
            byte[] encryptedString;
            using (Aes aesAlgorithm = Aes.Create())
            {
                aesAlgorithm.Key = key;
                aesAlgorithm.Mode = CipherMode.CBC; // Note: ECB mode is unsafe, do not use
                aesAlgorithm.Padding = PaddingMode.PKCS7;

                // The IV needs to be random. Generate a random IV.
                aesAlgorithm.GenerateIV();

                // If an IV is saved in the AES object, reuse
                // this key (recreate the encryptor to reset the stream).
                if (IV == null || IV.Length == 0)
                    IV = aesAlgorithm.IV;

                // The shared IV is used instead of the one GenerateIV just made, so the same
                // input, password, salt and IV always give the same output; the license check
                // depends on this.
                ICryptoTransform encryptor = aesAlgorithm.CreateEncryptor(aesAlgorithm.Key, IV);
                // Encrypt to a muteable byte array
                using (MemoryStream memoryStreamEncryptor = new MemoryStream())
                {
                    using (CryptoStream cryptoStreamEncryptor =
                        new CryptoStream(memoryStreamEncryptor, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter streamWriter = new StreamWriter(cryptoStreamEncryptor))
                    {
                        streamWriter.Write(input);
                    }

                    // The array is read only after the writer and crypto stream are disposed,
                    // because disposing them flushes the final PKCS7-padded block; reading earlier
                    // would drop it.
                    encryptedString = memoryStreamEncryptor.ToArray();
                }
            }

            // The layout is salt, then IV, then ciphertext. With a 32-byte salt from GetSalt and a
            // 16-byte IV, 20 bytes of text pad to 32 ciphertext bytes, giving 80 bytes and 108
            // Base64 characters.
            byte[] outputMessage = new byte[Salt.Length + IV.Length + encryptedString.Length];

            System.Array.Copy(Salt, 0, outputMessage, 0, Salt.Length);
            System.Array.Copy(IV, 0, outputMessage, Salt.Length, IV.Length);
            System.Array.Copy(encryptedString, 0, outputMessage, Salt.Length + IV.Length, encryptedString.Length);

            return Convert.ToBase64String(outputMessage.ToArray());
        }

        /// <summary>
        /// Expects the layout that Encrypt produces, with the salt fixed at 32 bytes and the IV at
        /// 16, and leaves both in the shared fields for later calls.
        /// </summary>
        public static string Decrypt(string input, string password)
        {
            string decryptedString = null;
            try
            {
                byte[] encryptedMessage = Convert.FromBase64String(input);

                // Extract salt and iv
                Salt = new byte[32];
                IV = new byte[16];
                // Input shorter than 48 bytes gives a negative length here, which throws and ends
                // in the empty-string result.
                var encryptedBytes = new byte[encryptedMessage.Length - Salt.Length - IV.Length];

                System.Array.Copy(encryptedMessage, 0, Salt, 0, Salt.Length);
                System.Array.Copy(encryptedMessage, Salt.Length, IV, 0, IV.Length);
                System.Array.Copy(encryptedMessage, Salt.Length + IV.Length, encryptedBytes, 0, encryptedBytes.Length);

                // Derive a key from the password and salt
                byte[] key = CreateKey(password, Salt);

                // Create the AES algorithm
                using (Aes aesAlgorithm = Aes.Create())
                {
                    aesAlgorithm.Key = key;
                    aesAlgorithm.IV = IV;
                    aesAlgorithm.Mode = CipherMode.CBC; // Note: ECB mode is unsafe, do not use
                    aesAlgorithm.Padding = PaddingMode.PKCS7;

                    ICryptoTransform decryptor = aesAlgorithm.CreateDecryptor(aesAlgorithm.Key, aesAlgorithm.IV);

                    // Create the streams used for decryption.                
                    using (MemoryStream memoryStreamDecryptor = new MemoryStream(encryptedBytes))
                    {
                        using (CryptoStream cryptoStreamDecryptor =
                            new CryptoStream(memoryStreamDecryptor, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader streamReader = new StreamReader(cryptoStreamDecryptor))
                            {
                                decryptedString = streamReader.ReadToEnd();
                            }
                        }
                    }
                }

                return decryptedString;
            }
            catch (Exception)
            {
                // Any failure, such as bad Base64 or a padding error, yields an empty string
                // instead of an exception, so callers must treat an empty result as failure.
                return "";
            }
        }

        public static byte[] CreateKey(string password, byte[] salt)
        {
            // Generate the key from the shared secret and the salt
            using (Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, salt, iterations))
            {
                // Derives 32 bytes with PBKDF2 over the password and salt, which gives a 256-bit
                // AES key; the same password and salt always give the same key.
                return keyGenerator.GetBytes(32);
            }
        }

        private static byte[] GetSalt()
        {
            // Generate a salt
            byte[] salt = new byte[32];
            RandomNumberGenerator.Create().GetBytes(salt);
            return salt;
        }
    }
}
