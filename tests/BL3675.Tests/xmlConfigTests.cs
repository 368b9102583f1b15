/*
 * Tests that xmlConfig.IniReset creates config.xml in the application's base directory with
 * Language set to en-US, keeps a value saved by an earlier run and replaces a file that is not
 * XML. Both tests use the same file, so each one deletes or overwrites it first.
 */
using System;
using System.IO;
using BL3675;
using Xunit;

namespace BL3675.Tests
{
    public class xmlConfigTests
    {
        static readonly string ConfigFile = AppDomain.CurrentDomain.BaseDirectory + "config.xml";

        [Fact]
        public void IniResetWritesEnglishOnceAndASavedLanguageSurvivesARestart()
        {
            // With no file present, the en-US read after IniReset must be the default it wrote.
            File.Delete(ConfigFile);
            xmlConfig x = new xmlConfig();
            x.IniReset();
            Assert.Equal("en-US", x.ReadConfig("Language"));
            x.WriteConfig("Language", "zh-CN");
            // The next start runs IniReset again, as Window_Loaded does.
            new xmlConfig().IniReset();
            Assert.Equal("zh-CN", new xmlConfig().ReadConfig("Language"));
            // A key that is absent from the file reads as an empty string.
            Assert.Equal("", x.ReadConfig("Missing"));
        }

        [Fact]
        public void IniResetReplacesAnUnreadableFile()
        {
            File.WriteAllText(ConfigFile, "not xml");
            xmlConfig x = new xmlConfig();
            x.IniReset();
            Assert.Equal("en-US", x.ReadConfig("Language"));
        }
    }
}
