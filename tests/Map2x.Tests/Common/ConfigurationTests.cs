using System;
using System.IO;
using Common.Config;
using Xunit;

namespace Map2x.Tests.Common
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Map2X.config is written into a folder that does not exist yet, as at the first start,
        /// and the next start reads back what was chosen, the language of the settings included.
        /// </summary>
        [Fact]
        public void ConfigurationIsWrittenIntoANewFolderAndReadBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var path = Path.Combine(folder, "Map2X", "Map2X.config");
            var config = ConfigurationSet.GetInstance();
            try
            {
                config.GeneralConfig.DefaultCountryCode = "AT";
                config.GeneralConfig.Language = "de-DE";
                config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl = "http://127.0.0.1/wms";
                config.WriteConfigFile(path);

                config.GeneralConfig.DefaultCountryCode = "FR";
                config.GeneralConfig.Language = "en-US";
                config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl = null;
                config.ReadConfigFile(path);

                Assert.Equal("AT", config.GeneralConfig.DefaultCountryCode);
                Assert.Equal("de-DE", config.GeneralConfig.Language);
                Assert.Equal("http://127.0.0.1/wms", config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
