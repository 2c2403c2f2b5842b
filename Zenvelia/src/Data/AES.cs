namespace Zenvelia.Data
{
    using Zenvelia.Data.Logging;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    public class AES
    {
        /// <summary>
        /// Each call takes a new random salt and IV, which lead the ciphertext, so identical text
        /// and password give a different result every time.
        /// </summary>
        private static readonly int saltSize = 16;
        private static readonly int iterations = 100000;

        /// <summary>
        /// Encrypt Input
        /// </summary>
        /// <param name="plainText"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string Encrypt(string plainText, string password)
        {
            try
            {
                byte[] encrypted;

                // UTF-16 encoding here must match the Unicode decoding in Decrypt.
                byte[] bytesToBeEncrypted = Encoding.Unicode.GetBytes(plainText);

                // Get Key
                Aes AESalg = Aes.Create();
                // The AES-256 key comes from PBKDF2 over a random salt; the IV is the random one
                // Aes.Create made. Both are written ahead of the ciphertext for Decrypt.
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, saltSize, iterations, HashAlgorithmName.SHA256);
                AESalg.Key = key.GetBytes(32);

                // Encrypt Stream
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(key.Salt, 0, saltSize);
                    ms.Write(AESalg.IV, 0, AESalg.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, AESalg.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                    }
                    encrypted = ms.ToArray();
                }

                return Convert.ToBase64String(encrypted);

            }
            catch (Exception ex)
            {
                Logger.TraceLine("Encryption error: " + ex.Message);
            }

            // Any failure is logged and yields null instead of throwing, so callers must check for
            // null.
            return null;
        }

        /// <summary>
        /// Decrypt Input
        /// </summary>
        /// <param name="cryptoText"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string Decrypt(string cryptoText, string password)
        {
            try
            {
                byte[] decrypted;

                byte[] bytesToBeDecrypted = Convert.FromBase64String(cryptoText);
                
                // Get key
                Aes AESalg = Aes.Create();
                
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, bytesToBeDecrypted.Take(saltSize).ToArray(), iterations, HashAlgorithmName.SHA256);
                
                AESalg.Key = key.GetBytes(32);
                AESalg.IV = bytesToBeDecrypted.Skip(saltSize).Take(AESalg.IV.Length).ToArray();

                // Decrypt Stream
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, AESalg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // A wrong password usually surfaces as a padding exception when the
                        // CryptoStream is disposed, which the catch turns into null.
                        cs.Write(bytesToBeDecrypted, saltSize + AESalg.IV.Length, bytesToBeDecrypted.Length - saltSize - AESalg.IV.Length);
                    }
                    decrypted = ms.ToArray();
                }

                return Encoding.Unicode.GetString(decrypted);

            }
            catch (Exception ex)
            {
                Logger.TraceLine("Decryption error: " + ex.Message);
            }

            // Returns null for invalid Base64, a wrong password or corrupt data alike.
            return null;
        }
    }
}
