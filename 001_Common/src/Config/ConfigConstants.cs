/*
 * Constants for namespaces, file names and folders, plus the per-user configuration location and
 * symmetric string encryption. The static constructor builds CONFIG_FOLDER and CONFIG_PATH once
 * from the USERPROFILE environment variable. Decrypt and Encrypt derive both the key and the IV
 * from a password and salt with Rfc2898DeriveBytes, so a string encrypted with one password and
 * salt decrypts only with the same pair. GetOSMServer and GetGoogleMapsAPIKey are thin wrappers
 * over Decrypt, the latter optionally turning failures into an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Common.Config
{
    public static class ConfigConstants
    {
        //folders
        public const string VIEWS_NS = "Views";
        public const string VIEW_MODELS_NS = "ViewModels";
        public const string MODEL = "Model";
        public const string FALLBACK_PATH = @"C:\";
        public const string USERPROFILE_ENV = "USERPROFILE";
        public const string MAP2X_USER_FOLDER = "Map2X";

        // File
        public const string CONFIG_FILENAME = "Map2X.config";
        public const string LICENSE_FILE = "license.ini";
        public const string HELP_FOLDER = "Help";
        public const string HELP_FILE_BASE = "Braberen_Traffic_Map2X_UserGuide_v1.3.0_";
        public const string HELP_FILE_EXTENSION = "pdf";

        public const string OSM_SERVER = "VNS0Lu/{0}/oSJbB2jafn2KmKJMEBNZulHlKu8Y6g9Ghq42A=";
        public const string OSM_SEARCH_SERVER = "eLAVK3YPcYSu7w4r6k56pLwdu/4kUO1Vj29UYntTsK3yI9TKPe1GcY/{0}";

        // Backup license folder
        public const string BACKUP_LICENSE_FOLDER = "BackupLicense";

        public static readonly string CONFIG_PATH;
        public static readonly string CONFIG_FOLDER;


        /// <summary>
        /// Static constructor
        /// </summary>
        static ConfigConstants()
        {
            string userPath = Environment.GetEnvironmentVariable(USERPROFILE_ENV);

            // Example: with USERPROFILE set to a profile path P, CONFIG_FOLDER is P, a backslash
            // and MAP2X_USER_FOLDER, and CONFIG_PATH adds another backslash and CONFIG_FILENAME;
            // when the variable is missing, FALLBACK_PATH takes the place of P.
            CONFIG_FOLDER = (userPath??FALLBACK_PATH) + "\\"+ MAP2X_USER_FOLDER;
            CONFIG_PATH = CONFIG_FOLDER + "\\" + CONFIG_FILENAME;
        }

        /// <summary>
        /// Get OSM server
        /// </summary>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="encryptedServer"></param>
        /// <returns></returns>
        public static string GetOSMServer(byte[] password, byte[] salt, string encryptedServer)
        {
            return Decrypt(password, salt, encryptedServer);
        }

        /// <summary>
        /// Get Google Ma´ps API Key
        /// </summary>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="encryptedKey"></param>
        /// <returns></returns>
        public static string GetGoogleMapsAPIKey(byte[] password, byte[] salt, string encryptedKey, bool throwEx = true)
        {
            try
            {
                return Decrypt(password, salt, encryptedKey);
            }
            catch (Exception ex)
            {
                // With throwEx false, any exception from Decrypt is swallowed and string.Empty is
                // returned instead.
                if (throwEx)
                {
                    throw ex;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Decryption with Rfc2898DeriveBytes
        /// </summary>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="encryptedString"></param>
        /// <returns></returns>
        public static string Decrypt(byte[] password, byte[] salt, string encryptedString)
        {
            string decryptString = "";
            // Null or empty input returns an empty string without any cryptographic work.
            if (!String.IsNullOrEmpty(encryptedString))
            {
                using (RijndaelManaged rijndael = new RijndaelManaged())
                {
                    // The iteration count must match the one in Encrypt, since it changes every
                    // derived byte.
                    Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, salt, 1699);
                    // With the RijndaelManaged defaults of a 256-bit key and a 128-bit block, the
                    // first 32 derived bytes become the key and the next 16 the IV, so the order
                    // of these two calls matters.
                    rijndael.Key = rfc.GetBytes(rijndael.KeySize / 8);
                    rijndael.IV = rfc.GetBytes(rijndael.BlockSize / 8);

                    ICryptoTransform cryptoTransform = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);

                    // The input must be Base64 or Convert.FromBase64String throws FormatException;
                    // the plaintext is read back as UTF-8, the StreamReader default, which matches
                    // the StreamWriter in Encrypt.
                    using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(encryptedString)))
                    {
                        using (CryptoStream cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Read))
                        {
                            using (StreamReader sr = new StreamReader(cs))
                            {
                                decryptString = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }

            return decryptString;
        }

        /// <summary>
        /// Encrypt with Rfc2898DeriveBytes 
        /// </summary>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="plainString"></param>
        /// <returns></returns>
        public static string Encrypt(byte[] password, byte[] salt, string plainString)
        {
            string encryptVal = "";
            if (!String.IsNullOrEmpty(plainString))
            {
                using (RijndaelManaged rijndael = new RijndaelManaged())
                {
                    Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, salt, 1699);
                    rijndael.Key = rfc.GetBytes(rijndael.KeySize / 8);
                    rijndael.IV = rfc.GetBytes(rijndael.BlockSize / 8);

                    ICryptoTransform cryptoTransform = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                        {
                            // Disposing the StreamWriter also closes the CryptoStream, which
                            // writes the final padded block; reading ms only after this inner
                            // block ends yields the complete ciphertext, and MemoryStream.ToArray
                            // still works once the stream is closed.
                            using (StreamWriter sw = new StreamWriter(cs))
                            {
                                sw.Write(plainString);
                            }
                            encryptVal = Convert.ToBase64String(ms.ToArray());
                        }
                    }
                }
            }
            return encryptVal;
        }
    }
}
