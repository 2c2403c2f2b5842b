namespace Zenvelia.Data
{
    using Zenvelia.Data.Logging;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class AES
    {
        /// <summary>
        /// The salt is a fixed byte array shared by every call, so identical text and password
        /// always yield the same ciphertext.
        /// </summary>
        private static readonly byte[] salt = Encoding.Unicode.GetBytes("yyyyMMdd");
        private static readonly int iterations = 2000;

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
                // Key and IV both come from one PBKDF2 stream: first 32 bytes make the AES-256
                // key, the next 16 the IV. Changing this order, the salt or the iteration count
                // makes stored values undecryptable.
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, salt, iterations);
                AESalg.Key = key.GetBytes(32);
                AESalg.IV = key.GetBytes(16);

                // Encrypt Stream
                using (MemoryStream ms = new MemoryStream())
                {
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
                
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, salt, iterations);
                
                AESalg.Key = key.GetBytes(32);
                AESalg.IV = key.GetBytes(16);

                // Decrypt Stream
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, AESalg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // A wrong password usually surfaces as a padding exception when the
                        // CryptoStream is disposed, which the catch turns into null.
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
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
