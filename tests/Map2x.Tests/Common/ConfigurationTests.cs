using System;
using System.IO;
using Common.Config;
using Xunit;

namespace Map2x.Tests.Common
{
    public class ConfigurationTests
    {
        [Fact]
        public void ConfigurationIsWrittenIntoANewFolderAndReadBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var path = Path.Combine(folder, "Map2X", "Map2X.config");
            var config = ConfigurationSet.GetInstance();
            try
            {
                config.GeneralConfig.DefaultCountryCode = "AT";
                config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl = "http://127.0.0.1/wms";
                config.WriteConfigFile(path);

                config.GeneralConfig.DefaultCountryCode = "FR";
                config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl = null;
                config.ReadConfigFile(path);

                Assert.Equal("AT", config.GeneralConfig.DefaultCountryCode);
                Assert.Equal("http://127.0.0.1/wms", config.EditorConfig.WebMapServiceConfig.WebMapServiceUrl);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
