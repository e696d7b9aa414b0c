/*
 * Runs LicenseManager's licence checks against INI files written into a temporary folder that each
 * test instance creates for itself and deletes in Dispose. WriteLicense gives every file the same
 * layout: a [Version] section with the expiry date, a [Features] line carrying the date and a
 * version, and a [License] key. No test holds a valid key, so the tests expect refusals, the
 * EXPIRED message text, the expiry day, and which program versions a licensed version covers.
 */
using System;
using System.IO;
using Common.Ini;
using Xunit;

namespace Map2x.Tests.Common
{
    /// <summary>
    /// The licence rules that hold without a valid key; no key is ever made here.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        /// <summary>
        /// Created in the field initializer, so the folder exists before any test body runs and
        /// each test instance has its own.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(folder, true);

        private string WriteLicense(string expirationDate, string version, string key)
        {
            var path = Path.Combine(folder, "license.ini");
            // The expiry date goes both into [Version] and into the feature line as its fourth
            // comma field, with the version as the fifth, so the two dates never disagree.
            File.WriteAllLines(path, new[]
            {
                "[Version]", "Facility=Test facility", "ExpirationDate=" + expirationDate,
                "[Features]", "map2x.basic.client=a,b,c," + expirationDate + "," + version,
                "[License]", "Key=" + key
            });
            return path;
        }

        [Fact]
        public void MissingFileIsReported()
        {
            Assert.False(LicenseManager.VerifyLicense(Path.Combine(folder, "none.ini"), out LicenseStatusCode code));
            Assert.Equal(LicenseStatusCode.FILE_NOT_EXIST, code);
        }

        [Fact]
        public void WrongKeyIsAMismatch()
        {
            // The expiry date lies a year ahead and the version is high, so the test expects the
            // key to be the reason given.
            var path = WriteLicense(DateTime.Today.AddYears(1).ToString("yyyy-MM-dd"), "99.0", "0123456789abcdef0123456789abcdef");
            Assert.False(LicenseManager.VerifyLicense(path, out LicenseStatusCode code));
            Assert.Equal(LicenseStatusCode.KEY_MISMATCH, code);
        }

        /// <summary>
        /// A licence refused on import is reported with GetMessage of its code; the EXPIRED text
        /// names the expiry date of the licence file just read.
        /// </summary>
        [Fact]
        public void ExpiredTextNamesTheExpiryDateOfTheLicenceRead()
        {
            // The result is ignored; the call only has the file read, whose date GetMessage is
            // then expected to name.
            LicenseManager.VerifyLicense(WriteLicense("2020-01-31", "1.3", "x"), out _);
            Assert.Contains("2020-01-31", LicenseManager.GetMessage(LicenseStatusCode.EXPIRED));
        }

        [Fact]
        public void LicenceIsActiveUntilItsExpiryDate()
        {
            var active = new IniReader(WriteLicense(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "1.0", "x"));
            Assert.True(LicenseManager.IsLicenseActive(active));
            // An expiry date of today already counts as inactive.
            var expired = new IniReader(WriteLicense(DateTime.Today.ToString("yyyy-MM-dd"), "1.0", "x"));
            Assert.False(LicenseManager.IsLicenseActive(expired));
        }

        [Fact]
        public void VersionRules()
        {
            var reader = new IniReader(WriteLicense("2099-01-01", "3.2", "x"));
            // A licence for 3.2 is expected to cover 2.9 and 3.2 itself but not 3.3 or 4.0.
            Assert.True(LicenseManager.IsSupportedVersion(2, 9, reader));
            Assert.True(LicenseManager.IsSupportedVersion(3, 2, reader));
            Assert.False(LicenseManager.IsSupportedVersion(3, 3, reader));
            Assert.False(LicenseManager.IsSupportedVersion(4, 0, reader));
        }
    }
}
