/*
 * Holds the whole configuration in one eagerly created instance made of general, editor and
 * graphic sections, and loads it from or saves it to an XML file. ReadConfigFile deserializes a
 * complete ConfigurationSet and merges it into the instance through the sections' Overload
 * methods, so values missing from the file keep the instance's defaults. WriteConfigFile
 * serializes the instance with the same XmlSerializer.
 */
using Common.Attributes;
using Common.Utilities;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Common.Config
{
    public class ConfigurationSet
    {
        private const string CURRENT_CONFIG_VERSION = "1.1.0";
        private static readonly ConfigurationSet instance = new ConfigurationSet();
        
        public static ConfigurationSet GetInstance()
        {
            return instance;
        }
        
        public string ConfigVersion { get; set; }
        public GeneralConfiguration GeneralConfig { get; set; }
        public EditorConfiguration EditorConfig { get; set; }
        public GraphicConfiguration GraphicConfig { get; set; }

        private XmlSerializer serializer;

        /// <summary>
        /// Read Config File
        /// </summary>
        /// <param name="configPath"></param>
        public void ReadConfigFile(String configPath)
        {
            Object configObj = null;
            // Only IOException, which includes a missing file or folder, is swallowed and leaves
            // the defaults in place; other failures such as malformed XML propagate.
            try
            {
                using (FileStream fs = File.OpenRead(configPath))
                {
                    configObj = serializer.Deserialize(fs);
                }
            }
            catch (IOException)
            {
            }

            ConfigurationSet configSet = configObj as ConfigurationSet;

            if (configSet != null)
            {
                Overload(configSet);
            }
        }

        /// <summary>
        /// Write Config File
        /// </summary>
        /// <param name="configPath"></param>
        public void WriteConfigFile(String configPath)
        {
            // Creates the target folder first, since File.Create fails when it does not exist; an
            // existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            using (FileStream fs = File.Create(configPath))
            {
                serializer.Serialize(fs, this);
            }
        }

        /// <summary>
        /// Constructor, hide public
        /// </summary>
        private ConfigurationSet()
        {
            serializer = new XmlSerializer(GetType());

            GeneralConfig = new GeneralConfiguration();
            EditorConfig = new EditorConfiguration();
            GraphicConfig = new GraphicConfiguration();
            ConfigVersion = CURRENT_CONFIG_VERSION;

        }

        /// <summary>
        /// update only updated value 
        /// </summary>
        private void Overload(ConfigurationSet configSet)
        {
            if (configSet == null) return;
            // ConfigVersion is not merged, so the instance keeps CURRENT_CONFIG_VERSION whatever
            // version the file recorded.
            GeneralConfig.Overload(configSet.GeneralConfig);
            EditorConfig.Overload(configSet.EditorConfig);
            GraphicConfig.Overload(configSet.GraphicConfig);
        }

    }
}
