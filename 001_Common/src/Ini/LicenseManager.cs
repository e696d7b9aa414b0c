/*
 * Checks license files by reading them with IniReader and running each static bool method of the
 * class that is marked with LicenseStatusAttribute; the static constructor finds these methods
 * once by reflection. Loading a file stores its reader in the shared _iniReader field, which the
 * getters without a reader parameter then use, so they return null until a file has been loaded.
 * The parameterless VerifyLicense checks the copy in the config folder and the copy in the
 * application folder and keeps one reader. Status codes map to translated messages, and the
 * config-folder copy can be backed up under a timestamped name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Attributes;
using Common.Config;
using Common.Utilities;
using Common.Version;

namespace Common.Ini
{
    public static class LicenseManager
    {
        /// <summary>
        /// Reader of the license last loaded or chosen; set by LoadLicenseFile and VerifyLicense,
        /// and read by GetFacility, GetValue and GetExpirationDate when no reader is passed.
        /// </summary>
        private static IniReader _iniReader;
        public static IReadOnlyCollection<MethodInfo> CheckLicenseMethods { get; private set; }
        static LicenseManager()
        {
            // Three methods qualify: IsKeyValid, IsLicenseActive and the private
            // IsSupportedVersion overload. They run in the order GetMethods returns them, which
            // decides the code reported when several fail.
            var checkLicMethods = typeof(LicenseManager)
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Where(x => x.GetCustomAttribute<LicenseStatusAttribute>() != null)
                .Where(x => x.ReturnType == typeof(bool)).ToList();

            CheckLicenseMethods = checkLicMethods;
            
        }

        /// <summary>
        /// Verifies the license file at <param name="licenseFilePath"/>.
        /// </summary>
        /// <param name="code">Code for Success, Expiration, Duplicate Entry or Key Mismatch</param>
        public static bool VerifyLicense(string licenseFilePath, out LicenseStatusCode code, IniReader iniReader = null)
        {
            code = LoadLicenseFile(licenseFilePath, iniReader);
            return code == LicenseStatusCode.OK;
        }

        /// <summary>
        /// Verifies the license.ini in the executable's folder and .config/Map2x
        /// </summary>
        /// <returns>TRUE if at least one license file is valid</returns>
        public static bool VerifyLicense()
        {
            LicenseStatusCode code;

            string appDataLicPath = ApplicationPathUtility.GetLicenseFileInConfigFolderPath();
            string EXELicPath = ApplicationPathUtility.GetLicenseFileInApplicationFolderPath();


            var appDataIni = new IniReader(appDataLicPath);
            var exeIni = new IniReader(EXELicPath);

            // Each load of an existing file replaces _iniReader, so when the config-folder copy
            // fails, the reader left in place is that of the last file that existed.
            bool result1 = VerifyLicense(appDataLicPath, out code, appDataIni);
            bool result2 = VerifyLicense(EXELicPath, out code, exeIni);

            if (!result1) return result2;

            if (!result2)
            {
                _iniReader = appDataIni;
                return result1;
            }

            // A missing or unparsable date leaves DateTime.MinValue, which sorts before any real
            // date.
            DateTime.TryParse(GetExpirationDate(appDataIni), out DateTime appLFDate);
            DateTime.TryParse(GetExpirationDate(exeIni), out DateTime EXELFDate);

            var compare = DateTime.Compare(appLFDate, EXELFDate);

            // The config-folder reader is kept only when its expiry date sorts strictly before the
            // application-folder one; equal dates keep the application-folder reader.
            _iniReader = compare < 0 ? appDataIni : exeIni;

            return true; 

        }

        /// <summary>
        /// Load a license file with the provided iniReader
        /// </summary>
        /// <param name="licenseFile"></param>
        /// <param name="iniReader"></param>
        /// <returns></returns>
        public static LicenseStatusCode LoadLicenseFile(string licenseFile, IniReader iniReader)
        {
            if (!File.Exists(licenseFile))
            {
                return LicenseStatusCode.FILE_NOT_EXIST;
            }

            // A fresh ISO-8859-1 reader is built from the path and stored in _iniReader before any
            // check runs, so the file stays loaded even when a check fails.
            _iniReader = iniReader = new IniReader(licenseFile, LicenseConstants.ISO_8859_1);
            var code = CheckLicense(iniReader);
            return code;
        }

        /// <summary>
        /// Returns the name of customer's facility.
        /// </summary>
        /// <returns>Name of customer's facility</returns>
        public static string GetFacility()
        {
            return _iniReader?.GetValue(LicenseConstants.VERSION_SECTION, LicenseConstants.FACILITY);
        }

        /// <summary>
        /// Returns the license key.
        /// </summary>
        /// <returns>License key</returns>
        /// <param name="iniReader"></param>
        public static string GetLicenseKey(IniReader iniReader)
        {
            return iniReader?.GetValue(LicenseConstants.LICENSE_SECTION, LicenseConstants.KEY);
        }

        /// <summary>
        /// Returns the license file expiration date. Checks if <param name="iniReader"/>
        /// is null, if so <see cref="LicenseManager._iniReader"/> is used.
        /// </summary>
        /// <param name="iniReader"></param>
        /// <returns>Expiration date</returns>
        public static string GetExpirationDate(IniReader iniReader = null)
        {
            // Falls back to the shared reader, so a call with no argument reports on the license
            // last loaded.
            iniReader = iniReader ?? _iniReader;
            var versionDate = iniReader?.GetValue(LicenseConstants.VERSION_SECTION, LicenseConstants.EXPIRATION_DATE);
            DateTime.TryParse(versionDate, out DateTime expDate1);

            // When the basic-client feature entry exists, its fourth comma-separated field is a
            // second expiry date and the earlier of the two strings is returned. The entry needs
            // at least four fields, or args[3] throws IndexOutOfRangeException.
            var features = iniReader?.GetValue(LicenseConstants.FEATURES_SECTION, LicenseConstants.MAP2X_BASIC_CLIENT);
            var args = features?.Split(',');
            if (args != null)
            {
                DateTime.TryParse(args[3], out DateTime expDate2);
                var compare = DateTime.Compare(expDate1, expDate2);

                // Example: if the version date is later than the feature date, compare is positive
                // and the trimmed feature date is returned. An unparsable date counts as
                // DateTime.MinValue and so wins. The version date is returned as stored, without
                // trimming.
                return compare <= 0 ? versionDate : args[3].Trim();
            }
            return versionDate;
        }

        public static string GetValue(string key)
        {
            return _iniReader?.GetValue(key);
        }

        public static string GetMap2xBasicClient(IniReader iniReader)
        {
            return iniReader?.GetValue(LicenseConstants.FEATURES_SECTION, LicenseConstants.MAP2X_BASIC_CLIENT);
        }

        public static string[] GetLicenseVersion(IniReader iniReader) 
        {
            string[] result = null;
            var features = GetMap2xBasicClient(iniReader);
            if (!string.IsNullOrWhiteSpace(features))
            {
                var args = features.Split(',');
                if(args.Length > 0)
                {
                    // The version is the last comma-separated field of the feature entry, trimmed
                    // and split on dots; a last field "3.2" gives {"3", "2"}. Null is returned
                    // when the entry is missing or blank, or when its last field is blank.
                    var version = args.Last();

                    Logger.GetLog.Invoke().Info("License version: " + version);

                    if (!string.IsNullOrWhiteSpace(version))
                    {
                        result = version.Trim().Split('.');
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks if <param name="iniReader"/>'s license version matches the expected <param name="majorPart"/> & <param name="minorPart"/>.
        /// </summary>
        /// <param name="majorPart"></param>
        /// <param name="minorPart"></param>
        /// <param name="iniReader"></param>
        /// <returns></returns>
        public static bool IsSupportedVersion(int majorPart , int minorPart, IniReader iniReader)
        {
            bool result = false;

            try
            {
                // A null or non-numeric version throws here and is logged by the catch, which
                // gives false.
                var version = GetLicenseVersion(iniReader);
                var major = int.Parse(version[0]);

                // For a license version 3.2, application version 2.x is supported, 3.1 and 3.2 are
                // supported, and 3.3 and 4.x are not. A license version of just "3" or "3.0"
                // accepts every 3.x.
                if (majorPart < major)
                {
                    result = true;
                }
                else if (majorPart == major)
                {
                    if (version.Length == 1)
                    {
                        result = true;
                    }
                    else
                    {
                        var minor = int.Parse(version[1]);

                        if (minor == 0) return true;
                                                
                        result = minorPart <= minor;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.GetLog.Invoke().Error(e.Message, e);
            }
            

            return result;
        }

        public static bool IsSupportedVersion(FileVersionInfo fvi, IniReader iniReader)
        {
            return (fvi != null && IsSupportedVersion(fvi.FileMajorPart, fvi.FileMinorPart, iniReader));
        }

        public static string GetMessage(LicenseStatusCode code)
        {
            // The translation key is the enum type name and member name joined by an underscore,
            // such as LicenseStatusCode_EXPIRED.
            var key = code.GetType().Name + "_" + code.ToString();
            var msg = Utilities.Translator.Instance.GetText(key);
            if (code == LicenseStatusCode.NOT_SUPPORTED_VERSION)
            {
                var version = Common.Version.AssemblyVersion.GetEntryAssemblyVersion();
                // The NOT_SUPPORTED_VERSION text receives the running application's version, as
                // major.minor, in its first placeholder.
                msg = string.Format(msg, $"{version.FileMajorPart}.{version.FileMinorPart}");
            }
            else if (code == LicenseStatusCode.EXPIRED)
            {
                // The EXPIRED text names the expiry date of the licence last loaded.
                msg = string.Format(msg, GetExpirationDate());
            }
            return msg;
        }
        /// <summary>
        /// Each license check method must be labeled with the [LicenseStatus( LicenseStatusCode )] attribute.
        /// </summary>
        /// <param name="iniReader"></param>
        /// <returns></returns>
        [LicenseStatus(LicenseStatusCode.KEY_MISMATCH)]
        private static bool IsKeyValid(IniReader iniReader)
        {
            // Lines are rejoined with CRLF, and everything up to and including the last '=' forms
            // the signed text. Only what follows that sign is left out, which is the key value
            // when the Key line comes last. With no '=' in the file, the signed text is empty.
            string allLines = string.Join("\r\n", iniReader.AllLines);
            var idx = allLines.LastIndexOf("=");

            string signedMsg = allLines.Substring(0, idx + 1);

            return Common.Ini.Signature.CheckSig(signedMsg, GetLicenseKey(iniReader), IsLocalEnhancement(iniReader));
        }

        [LicenseStatus(LicenseStatusCode.EXPIRED)]
        public static bool IsLicenseActive(IniReader iniReader)
        {
            bool isActive = false;
            try
            {
                string licenseDateString = GetExpirationDate(iniReader);
                // The date must match yyyy-MM-dd exactly; a null, padded or differently formatted
                // string throws, and the catch leaves the license inactive.
                var licenseDate = DateTime.ParseExact(licenseDateString, LicenseConstants.ISO_8601_DATE_FORMAT, null);
                // The comparison is strict, so on the expiry day itself the license already counts
                // as expired.
                isActive = DateTime.Today < licenseDate;
            }
            catch
            {
            }

            return isActive;
        }

        [LicenseStatus(LicenseStatusCode.NOT_SUPPORTED_VERSION)]
        private static bool IsSupportedVersion(IniReader iniReader)
        {
            return LicenseManager.IsSupportedVersion(AssemblyVersion.GetEntryAssemblyVersion(), iniReader);
        }

        private static bool IsLocalEnhancement(IniReader iniReader)
        {
            bool local = false;
            try
            {
                // The key is searched across every section. A missing key gives false, and a value
                // that bool.Parse rejects is logged and also gives false.
                var val = iniReader.GetValue(LicenseConstants.LOCAL_ENHANCEMENT);
                if(val != null)
                {
                    local = bool.Parse(val);
                }
                
            }
            catch(Exception e)
            {
                Logger.GetLog?.Invoke().Error(e.Message, e);
            }

            return local;
        }

        private static LicenseStatusCode CheckLicense(IniReader iniReader)
        {
            foreach (var check in CheckLicenseMethods)
            {
                var args = new Object[] { iniReader };

                // Each check receives the same reader; an exception inside a check reaches the
                // caller wrapped in TargetInvocationException.
                var verified = (bool)check.Invoke(null, args);

                if (!verified)
                {
                    // The first failing check decides the code, and later checks are skipped.
                    var attr = check.GetCustomAttribute<LicenseStatusAttribute>();
                    return attr.Code;
                }
            }
            return LicenseStatusCode.OK;
        }

        /// <summary>
        /// Copies the license file in the user's %appdata% Map2x folder.
        /// </summary>
        public static void CopyCurrentLicenseFileToBackupLicenseFolder()
        {
            string userLicenseFile = ApplicationPathUtility.GetLicenseFileInConfigFolderPath();

            string directory = Path.Combine(ConfigConstants.CONFIG_FOLDER, "BackupLicense");

            string backUpFilePath = Path.Combine(directory, LicenseConstants.FILE);
            // The timestamp suffix is year, day, unpadded month, then hours, minutes and seconds.
            // Copies made in different seconds get distinct names, and a second copy in the same
            // second overwrites the first.
            backUpFilePath += "." + DateTime.Now.ToString("yyyyddM-HHmmss");

            // The backup folder is created even when there is no license file to copy.
            Directory.CreateDirectory(directory);

            if (File.Exists(userLicenseFile))
            {
                File.Copy(sourceFileName: userLicenseFile, destFileName: backUpFilePath, overwrite: true);
            }
        }
    }
}
