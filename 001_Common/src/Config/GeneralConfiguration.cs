/*
 * General program settings: language, recent projects, default region and country codes, and an
 * expiration-notice value. Language, DefaultRegion and DefaultCountryCode substitute a default
 * when unset, while GetDefaultRegion and GetDefaultCountryCode expose the raw stored values.
 * AddRecentLocation keeps a most-recent-first list of projects and, on updates, persists it
 * through the shared ConfigurationSet. Overload merges values from a deserialized configuration
 * into this one.
 */
using Common.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Common.Config
{
    public class GeneralConfiguration
    {
        public const string LANGUAGE_EN_US = "en-US";
        public const string LANGUAGE_DE_DE = "de-DE";
        public const string DEFAULT_LANGUAGE = LANGUAGE_EN_US;
        public const ushort DEFAULT_REGION_CODE = 49;
        public const string DEFAULT_COUNTRY_CODE = "DE";

        /// <summary>
        /// Language of program
        /// </summary>
        private string language = null;
        /// <summary>
        /// The getter returns en-US when nothing is set, so serialization always writes a language;
        /// GetLangType reads the field instead and treats null as English.
        /// </summary>
        public string Language
        {
            get
            {
                return language ?? DEFAULT_LANGUAGE;
            }
            set
            {
                language = value;
            }
        }

        /// <summary>
        /// Recent projects location
        /// </summary>
        public List<RecentProjectLocation> RecentProjectLocations { get; set; }


        /// <summary>
        /// Add recent location path
        /// </summary>
        /// <param name="path"></param>
        public void AddRecentLocation(string path)
        {
            // Only the else branch goes on to write the configuration file.
            if (RecentProjectLocations == null)
            {
                // Add new location 
                RecentProjectLocations = new List<RecentProjectLocation>()
                {
                    new RecentProjectLocation(path)
                };
            }
            else
            {
                UpdateRecentLocation(path);
            }
        }

        /// <summary>
        /// UpdateRecentLocation
        /// </summary>
        /// <param name="path"></param>
        private void UpdateRecentLocation(string path)
        {
            RecentProjectLocation recentLocation = new RecentProjectLocation(path);

            // The new entry goes first; the older entries are appended after it in their previous
            // order.
            List<RecentProjectLocation> recentProjectLocations = new List<RecentProjectLocation>()
            {
                recentLocation
            };

            // Remove existing item
            foreach (RecentProjectLocation rpl in RecentProjectLocations)
            {
                // Paths compare with case-sensitive string equality and only the first match is
                // removed; breaking right after Remove avoids continuing an enumeration over a
                // modified list.
                if (rpl.LocationPath.Equals(recentLocation.LocationPath))
                {
                    RecentProjectLocations.Remove(rpl);
                    break;
                }
            }

            // Update new recent project locations item for each
            for (int i = 0; i < RecentProjectLocations.Count; i++)
            {
                recentProjectLocations.Add(RecentProjectLocations[i]);
            }

            // Remove oldest, if exceed 5
            if (recentProjectLocations.Count > 5)
                recentProjectLocations.RemoveAt(5);

            // Example: with [A,B,C,D,E], adding F builds [F,A,B,C,D,E] and the trim above drops E;
            // adding C instead gives [C,A,B,D,E]. Only one entry is trimmed, so a longer list
            // loaded from the file stays longer.
            RecentProjectLocations = recentProjectLocations;

            UpdateConfig();
        }

        /// <summary>
        /// Update recent locations
        /// </summary>
        private void UpdateConfig()
        {
            // Copies the list onto the shared ConfigurationSet's general section before writing,
            // so it is saved even when this object is not that section.
            ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations = RecentProjectLocations;
            ConfigurationSet.GetInstance().WriteConfigFile(ConfigConstants.CONFIG_PATH);
        }

        /// <summary>
        /// Default RegionIdentifier
        /// </summary>
        private ushort defaultRegion;
        /// <summary>
        /// A stored 0 counts as unset and reads as 49. Because the XML serializer writes this
        /// property, an unset region is saved as 49 and is stored as 49 after reloading.
        /// </summary>
        public ushort DefaultRegion
        {
            get
            {
                if (defaultRegion == 0)
                {
                    return DEFAULT_REGION_CODE;
                }
                return defaultRegion;
            }
            set
            {
                defaultRegion = value;
            }
        }

        /// <summary>
        /// Get default region identifier
        /// </summary>
        /// <returns></returns>
        public ushort GetDefaultRegion()
        {
            // Returns the raw field, so 0 here means unset rather than the default 49.
            return defaultRegion;
        }

        /// <summary>
        /// Set default region identifier
        /// </summary>
        /// <param name="regionId"></param>
        public void SetDefaultRegion(ushort regionId)
        {
            defaultRegion = regionId;
        }

        /// <summary>
        /// Default Country Code
        /// </summary>
        private string defaultCountryCode;
        public string DefaultCountryCode
        {
            get
            {
                // Null or empty reads as DE; a whitespace-only code is returned as it is.
                return defaultCountryCode == null || defaultCountryCode.Equals(string.Empty) ? DEFAULT_COUNTRY_CODE : defaultCountryCode;
            }
            set
            {
                defaultCountryCode = value;
            }
        }

        /// <summary>
        /// Get default country code
        /// </summary>
        /// <returns></returns>
        public string GetDefaultCountryCode()
        {
            // Raw field: null when unset, unlike the DefaultCountryCode property.
            return defaultCountryCode;
        }

        /// <summary>
        /// Set default country code
        /// </summary>
        /// <param name="countryCode"></param>
        public void SetDefaultCountryCode(string countryCode)
        {
            defaultCountryCode = countryCode;
        }


        /// <summary>
        /// Get Language type
        /// </summary>
        /// <returns></returns>
        public LanguageType GetLangType()
        {
            // Compares the raw field, so only exactly de-DE gives German.
            if (LANGUAGE_DE_DE.Equals(language))
            {
                return LanguageType.German;
            }
            else
            {
                return LanguageType.English;
            }
        }

        /// <summary>
        /// Set language type
        /// </summary>
        /// <param name="type"></param>
        public void SetLangType(LanguageType type)
        {
            if (type == LanguageType.German)
            {
                language = LANGUAGE_DE_DE;
            }
            else
            {
                language = LANGUAGE_EN_US;
            }
        }

        /// <summary>
        /// Update general configuration only with defined value
        /// </summary>
        /// <param name="generalConfig"></param>
        public void Overload(GeneralConfiguration generalConfig)
        {
            if (generalConfig == null) return;
            // Only language is guarded against null; region, country code and the expiration value
            // are copied as they are, so a file lacking them resets them to 0 or null.
            if (generalConfig.language != null) language = generalConfig.language;
            defaultRegion = generalConfig.defaultRegion;
            defaultCountryCode = generalConfig.defaultCountryCode;
            NotifiedAboutExpirationOnDate = generalConfig.NotifiedAboutExpirationOnDate;
            if (generalConfig.RecentProjectLocations != null)
            {
                RecentProjectLocations = generalConfig.RecentProjectLocations;
            }
        }

        [Browsable(false)]
        public string NotifiedAboutExpirationOnDate { get; set; }
    }
}
