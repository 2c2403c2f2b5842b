/*
 * Checks a five-part license key by decrypting its first and fourth parts into license data,
 * rebuilding the whole key from that data, and accepting it only if the rebuilt key matches
 * exactly. The rebuild reuses the salt and IV read from the first part, because Encrypt produces
 * the same ciphertext for the same inputs.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Zenvelia.SDK.Networking.Licensing
{
    public class LicenseValidator
    {
        private string _privateKey = "LICENSE_PRIVATE_KEY_PLACEHOLDER";

        public License Valid(string licenseKey)
        {
            // Splitting on '-' works for the Base64 parts because the Base64 alphabet has no '-'.
            string[] key = licenseKey.Split('-');

            // check if we got the right amount of parameters from the google sheet.
            if (key.Count() != 5)
                throw new Exception("Decryption license failed!");

            string firstKey = AES.Decrypt(key[0], _privateKey);
            // Copies are taken here because the next Decrypt overwrites the shared IV and Salt
            // with the fourth part's values.
            byte[] aesIV = AES.IV.ToArray();
            byte[] aesSalt = AES.Salt.ToArray();
            // A failed Decrypt returns an empty string, so the parsing below throws rather than
            // returning null. firstKey must read like "25_pro", giving Amount 25 and level "pro";
            // thirdKey must hold a yyyyMMdd date, an underscore and a company name.
            string thirdKey = AES.Decrypt(key[3], _privateKey);

            // return the finished license object. we still have to check the hashed licenses.
            License license = new License
            {
                Amount = Convert.ToInt32(firstKey.Split('_')[0]),
                SubscriptionLevel = firstKey.Split('_')[1],
                SubscriptionExpirationDate = DateTime.ParseExact(thirdKey.Split('_')[0], "yyyyMMdd",
                    CultureInfo.InvariantCulture),
                CompanyName = Convert.ToString(thirdKey.Split('_')[1])
            };

            // now compare password with salt to hash of the given license key

            // generate the first 8 characters from the original key
            string firstReferenceKeyEncrypted = AES.Encrypt(firstKey, _privateKey, aesSalt, aesIV);
            // Only the first 8 of the 88 Base64 characters of the SHA-512 digest are kept.
            string firstReferenceKeyHashed = AES.CreateSHAHash(firstReferenceKeyEncrypted)
                .Substring(0,
                    8);

            // do the same for the third key.
            string thirdReferenceKeyEncrypted = AES.Encrypt(thirdKey, _privateKey, aesSalt, aesIV);
            // The fourth part is re-encrypted with the first part's salt and IV, so a key whose
            // fourth part used a different salt or IV never matches.
            string thirdReferenceKeyHashed = AES.CreateSHAHash(thirdReferenceKeyEncrypted)
                .Substring(0,
                    8);

            // then generate the 10 (second) separate hash key
            string combinedStringHashedReferenceKey = AES.CreateSHAHash(firstReferenceKeyEncrypted + "-" +
                                                                        firstReferenceKeyHashed + "-" +
                                                                        thirdReferenceKeyEncrypted + "-" +
                                                                        thirdReferenceKeyHashed)
                .Substring(0,
                    10);

            // finally we have to combine the 4 parts with "-" and compare to the given license key to see 
            // if everything is alright.
            string generatedReferenceKey =
                $"{firstReferenceKeyEncrypted}-{firstReferenceKeyHashed}-{combinedStringHashedReferenceKey}-{thirdReferenceKeyEncrypted}-{thirdReferenceKeyHashed}";

            // One changed character in any part makes the strings differ and gives null.
            return generatedReferenceKey == licenseKey ? license : null;
        }
    }

    public class License
    {
        public int Amount { get; set; }
        public string SubscriptionLevel { get; set; }
        public DateTime SubscriptionExpirationDate { get; set; }
        public string CompanyName { get; set; }
    }
}
