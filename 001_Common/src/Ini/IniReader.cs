using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace Common.Ini
{
    /// <summary>
    /// Section keys keep their brackets, e.g. "[FILE]". GetValue and GetSection also accept the
    /// bare name.
    /// </summary>
    public class IniReader
    {
        public string IniFile { get; private set; }

        public string[] AllLines { get; private set; }

        private readonly IDictionary<string, IDictionary<string, string>> iniDict;

        /// <summary>
        /// Creates an instance of an IniReader with path and filename of the INI file.
        /// Builds a dicionary with INI file sections and parameters in <see cref="IniReader.BuildIniDictionary" />
        /// </summary>
        /// <param name="iniFile">Full path to an ini file</param>
        public IniReader(string iniFile)
        {
            IniFile = iniFile;
            iniDict = new Dictionary<string, IDictionary<string, string>>();

            // A missing file leaves AllLines null, and every lookup then returns null rather than
            // throwing.
            if (!File.Exists(iniFile))
            {
                return;
            }

            AllLines = File.ReadAllLines(iniFile, LicenseConstants.ISO_8859_1);
            BuildIniDictionary();
        }

        /// <summary>
        /// Creates an instance of an IniReader with path and filename of the INI file. Lines are read with specified encoding.
        /// Builds a dicionary with INI file sections and parameters in <see cref="IniReader.BuildIniDictionary" />
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="encoding"></param>
        public IniReader(string iniFile, Encoding encoding)
        {
            IniFile = iniFile;
            iniDict = new Dictionary<string, IDictionary<string, string>>();
            // There is no existence check here, so a missing file throws FileNotFoundException. A
            // null encoding means ISO-8859-1.
            AllLines = File.ReadAllLines(iniFile, encoding ?? LicenseConstants.ISO_8859_1);
            BuildIniDictionary();
        }

        
        /// <summary>
        /// A section followed by a list of $key = $value pairs
        /// Anything starting with ; is considered a comment and won't be counted
        /// Section should be surrounded by brackets: []
        /// Key value pair should follow the format: $key = $value pairs
        ///
        /// Example in file.ini:
        /// [FILE]
        /// row_year = 1900
        /// rows = 1000
        ///
        /// can be retrieved with:
        /// GetValue("FILE", "row_year");
        /// GetValue("FILE", "rows");
        /// </summary>
        private void BuildIniDictionary()
        {
            string currentSection = null;

            foreach (var line in AllLines)
            {
                // Only a ';' in the first column marks a comment.
                if (string.IsNullOrWhiteSpace(line) || line.StartsWith(LicenseConstants.COMMENT_MARK))
                {
                    continue;
                }

                // A section line must begin with '[' and end with ']'. Surrounding spaces make it
                // an ordinary line.
                if (IsSection(line))
                {
                    currentSection = line;
                    // A repeated header starts the section afresh, dropping the keys read before
                    // it.
                    iniDict[currentSection] = new Dictionary<string, string>();
                }
                else if (currentSection != null)
                {
                    // Lines before the first section are ignored without a warning.
                    var split = line.Split('=');
                    // A value containing '=' splits into more than two parts, so the line is
                    // dropped.
                    if (split.Length == 2)
                    {
                        var key = split[0].Trim();
                        // Only the key is trimmed: "rows = 1000" stores " 1000". A repeated key
                        // keeps the last value.
                        var val = split[1];
                        iniDict[currentSection][key] = val;
                    }
                    else
                    {
                        Common.Logger.GetLog.Invoke().Warn("Expected format is key=value: " + line);
                    }
                }

                
            }
        }

        /// <summary>
        /// Gets the value from a file parameter with the specified section and key
        /// </summary>
        /// <param name="section">File section</param>
        /// <param name="key">Key of parameter</param>
        public string GetValue(string section, string key)
        {
            string v = null;
            try
            {
                // A missing section or key ends in the catch and yields null.
                if (IsSection(section))
                {
                    v = iniDict[section][key];
                }
                else
                {
                    v = iniDict[LicenseConstants.SECTION_MARK_BEGIN + section + LicenseConstants.SECTION_MARK_END][key];
                }
                    
            }
            catch (Exception e)
            {
                Common.Logger.GetLog.Invoke().Error("Could not get info for section=" + section + " and key=" + key, e);
            }

            return v;
        }

        /// <summary>
        /// Gets the value from a file parameter with the specified key
        /// </summary>
        /// <param name="key">Key of parameter</param>
        public string GetValue(string key)
        {
            string v = null;
            // Dictionary order is not defined, so when several sections hold the key, which value
            // is returned is not fixed.
            foreach (var item in iniDict.Values)
            {
                if (item.ContainsKey(key))
                {
                    return item[key];
                }
            }

            return v;
        }

        /// <summary>
        /// Determines if a string is a section in a file
        /// </summary>
        /// <param name="section">Section to check for</param>
        /// <returns>Whether this string is a section or not</returns>
        private bool IsSection(string section)
        {
            return section != null && section.StartsWith(LicenseConstants.SECTION_MARK_BEGIN) && section.EndsWith(LicenseConstants.SECTION_MARK_END);
        }

        public IReadOnlyDictionary<string,string> GetSection(string section)
        {
            var dict = new Dictionary<string, string>();

            IDictionary<string,string> iDict = dict;
            // Tries the name as given, then in brackets. A null name or no match gives an empty
            // dictionary.
            if (section != null)
            if (!iniDict.TryGetValue(section, out iDict))
                if (!iniDict.TryGetValue(LicenseConstants.SECTION_MARK_BEGIN + section + LicenseConstants.SECTION_MARK_END, out iDict))
                    iDict = new Dictionary<string, string>();
            // Wraps the live section rather than copying it.
            return new ReadOnlyDictionary<string, string>(iDict);
        }

    }
}
