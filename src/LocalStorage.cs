/*
 * Saves strings to PreviewLabs.PlayerPrefs in shifted form, together with an MD5 hex checksum of
 * the plain text stored under the key plus "_history". Load accepts a value only when both entries
 * exist and the decrypted text hashes to the stored checksum. A value found only in Unity's
 * PlayerPrefs is moved over to the PreviewLabs store. Encrypt and Decrypt share a static key that
 * is built once from the embedded string and the device ID.
 */
using UnityEngine;

public class LocalStorage{

    static string checksum = "_history";

    //The key required for encryption and decryption.
    static string cryptKeyper = "REPLACE_WITH_STORAGE_KEY";

    /// <summary>
    /// Built on first use and cached for the process. Because it includes the device ID, a saved
    /// value only reads back while GetDeviceID returns the same value.
    /// </summary>
    static string actualKey;

    public static void Save (string key, string value) {

        PreviewLabs.PlayerPrefs.SetString(key, Encrypt(value));
        // The checksum is taken over the plain value, so Load can check it after decrypting.
        PreviewLabs.PlayerPrefs.SetString(key + checksum, Md5Sum(value));
        PreviewLabs.PlayerPrefs.Flush();
        Logger.Log("Save.");
    }
    public static bool Load (string key, out string value) {

        bool success = false;
        // On any failure value stays empty and false is returned.
        value = string.Empty;

        if (PreviewLabs.PlayerPrefs.HasKey(key) &&
            PreviewLabs.PlayerPrefs.HasKey(key + checksum)) {
            string decrypted =
              Decrypt(PreviewLabs.PlayerPrefs.GetString(key));

            if (decrypted != null &&
                Md5Sum(decrypted).Equals(PreviewLabs.PlayerPrefs.GetString(key + checksum))) {
                value = decrypted;
                success = true;
            }
        } else if (PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(key + checksum)) {
          // Old save backup
            string decrypted =
              Decrypt(PlayerPrefs.GetString(key));

            if (decrypted != null &&
                Md5Sum(decrypted).Equals(PlayerPrefs.GetString(key + checksum))) {
                value = decrypted;
                success = true;
                // Rewrites the value into the PreviewLabs store, then removes the Unity
                // PlayerPrefs copy so later loads take the first branch.
                Save(key, value);
                PlayerPrefs.DeleteKey(key);
                PlayerPrefs.DeleteKey(key + checksum);
            }
        }
        return success;
    }
    /// <summary>
    /// Removes the value and its checksum from both stores.
    /// </summary>
    public static void Delete (string key) {

        PreviewLabs.PlayerPrefs.DeleteKey(key);
        PreviewLabs.PlayerPrefs.DeleteKey(key + checksum);
        PreviewLabs.PlayerPrefs.Flush();
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + checksum);
    }

    private static string Md5Sum (string strToEncrypt) {
        string md5Stamp = null;
        if (null != strToEncrypt) {
          System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
          byte[] bytes = ue.GetBytes(strToEncrypt);

          // hash bytes
          System.Security.Cryptography.MD5CryptoServiceProvider md5 =
              new System.Security.Cryptography.MD5CryptoServiceProvider();
          byte[] hashBytes = md5.ComputeHash(bytes);

          // Convert the hashed bytes back to a string (base 16)
          string hashString = "";

          for (int i = 0; i < hashBytes.Length; i++) {
          // Each byte becomes two lowercase hex digits, so the 16 MD5 bytes give a 32-character
          // string.
          hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
          }
          md5Stamp = hashString.PadLeft(32, '0');
        }
        return md5Stamp;
    }

    public static string Encrypt (string toEncrypt) {
        if (null == toEncrypt || string.Empty == toEncrypt) {
          return string.Empty;
        }

        if (null == actualKey) {
            actualKey = Utils.UTF8Encode(cryptKeyper) + ExternalInterface.Instance.GetDeviceID();
        }

        string key = actualKey;
        int max = toEncrypt.Length;
        int maxKey = key.Length;
        char[] encrypted = new char[max];
        encrypted[0] = '\0';
        int i = 0;
        int j = 0;
        char begin = (char)33;
        char end = (char)126;
        while (i < max) {
            if (j >= maxKey) {
                j = 0;
            }
            int length = (int)end - (int)begin;
            int myLetterPosition = (int)toEncrypt[i];
            // '~' (end) is kept as it is: the shift wraps over the 93 characters below it, so a
            // shifted '~' came back as '!'. No shift ever wrote a '~', so older saves read the same.
            if (myLetterPosition >= (int)begin && myLetterPosition < (int)end) {
                //shift by key character
                int theirLetterPosition = key[j];
                // Shifts within the 93 codes starting at 33. For example, 'A' (65) with key char
                // 'B' (66) gives (32 + 33) % 93 + 33 = 98, which is 'b'.
                int encryptedVal = ((myLetterPosition - (int)begin) + (theirLetterPosition - (int)begin)) % length + (int)begin;
                encrypted[i] = (char)encryptedVal;
            } else {
                //unencrypted chars
                encrypted[i] = (char)myLetterPosition;
            }

            i++;
            j++;
        }
        string retVal = new string(encrypted);
        // These substitutions run after shifting, so Decrypt must undo them before it shifts back.
        string retValParserSafe = retVal.Replace("\\:", "/*/*");
        retValParserSafe = retValParserSafe.Replace("\\;", "**|**");
        retValParserSafe = retValParserSafe.Replace("\n", "*|n|*");
        retValParserSafe = retValParserSafe.Replace("\r", "*|r|*");
        return retValParserSafe;
    }

    public static string Decrypt (string toDecrypt) {
        if (null == toDecrypt || string.Empty == toDecrypt) {
          return string.Empty;
        }

        if (null == actualKey) {
            actualKey = Utils.UTF8Encode(cryptKeyper) + ExternalInterface.Instance.GetDeviceID();
        }

        string key = actualKey;
        string toDecrypt2 = toDecrypt.Replace("/*/*", "\\:");
        toDecrypt2 = toDecrypt2.Replace("**|**", "\\;");
        toDecrypt2 = toDecrypt2.Replace("*|n|*", "\n");
        toDecrypt2 = toDecrypt2.Replace("*|r|*", "\r");

        int max = toDecrypt2.Length;
        int maxKey = key.Length;
        char[] decrypted = new char[max];
        decrypted[0] = '\0';
        int i = 0;
        int j = 0;
        char begin = (char)33;
        char end = (char)126;
        while (i < max) {
            if (j >= maxKey) {
                j = 0;
            }
            int length = (int)end - (int)begin;
            int myLetterPosition = (int)toDecrypt2[i];
            if (myLetterPosition >= (int)begin && myLetterPosition < (int)end) {
                //shift back by key character
                int theirLetterPosition = key[j];
                // Undoes the shift by adding 93 to a negative result: 98 with key 'B' gives 65 -
                // 33 = 32, and 32 + 33 = 65, which is 'A'.
                int decryptedVal = (myLetterPosition - (int)begin) - (theirLetterPosition - (int)begin);
                if (decryptedVal < 0) {
                    decryptedVal += length;
                }
                decryptedVal += (int)begin;
                decrypted[i] = (char)decryptedVal;
            } else {
                //unencrypted chars
                decrypted[i] = (char)myLetterPosition;
            }

            i++;
            j++;
        }

        return new string(decrypted);
    }

}
