/*
 * Checks that CConfig loads, saves and recovers its settings file, with the per-user data location
 * moved into a fresh temporary directory for each test. The constructor points XDG_DATA_HOME there
 * and clears the cached CConfig instance; each test then calls GetConfig, which reads the file or
 * creates it. Dispose clears the cache again, restores the variable and deletes the directory.
 * Forget has to run between a save and a reread, or GetConfig hands back the cached object.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SyvaTo.Manager.User;
using Xunit;

namespace GarnoTor.Tests
{
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance, so runs never see each other's files.
        /// </summary>
        readonly string m_strDir = Path.Combine(Path.GetTempPath(), "garnotor-cfg-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can put back the earlier value, null included.
        /// </summary>
        readonly string m_strOldHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ConfigTests()
        {
            // The config lives beside Application.LocalUserAppDataPath, which Mono puts under XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_strDir);
            // Any instance cached by an earlier test would carry its settings over, so it is
            // dropped after the variable changes.
            Forget();
        }

        public void Dispose()
        {
            Forget();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_strOldHome);
            Directory.Delete(m_strDir, true);
        }

        // Drops the shared instance so the next GetConfig reads the file again.
        static void Forget()
        {
            // The field is private and static, so it is reached by reflection, with a null target.
            typeof(CConfig).GetField("_config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static string ConfigFile
        {
            // The file sits in the parent of LocalUserAppDataPath, not inside it.
            get { return Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), "SwiftFirmwareLoader.config"); }
        }

        [Fact]
        public void MissingFileGivesDefaultsAndIsCreated()
        {
            // Proves the redirection worked before anything is created, so the file under test is
            // always inside the temporary directory.
            Assert.StartsWith(m_strDir, ConfigFile);
            Assert.False(File.Exists(ConfigFile));

            CConfig c = CConfig.GetConfig();

            Assert.Equal(CultureInfo.CurrentCulture.Name, c.strCultureInfo);
            Assert.False(c.m_fSelectFirmwareEnabled);
            Assert.Equal(CConfig.EPath.LAN, c.m_Path);
            Assert.Equal("", c.strNRFIP);
            Assert.Equal("", c.strLanPass);
            Assert.True(File.Exists(ConfigFile));
        }

        [Fact]
        public void SavedSettingsAreReadBack()
        {
            CConfig c = CConfig.GetConfig();
            c.m_fSelectFirmwareEnabled = true;
            c.m_Path = CConfig.EPath.NRF;
            c.strNRFIP = "127.0.0.1";
            c.strLanPass = "пароль";
            CConfig.SetConfig();
            Forget();

            CConfig back = CConfig.GetConfig();

            // A different object shows the values came from the file rather than the cache; the
            // non-ASCII password checks that the text survives being saved and read back.
            Assert.NotSame(c, back);
            Assert.True(back.m_fSelectFirmwareEnabled);
            Assert.Equal(CConfig.EPath.NRF, back.m_Path);
            Assert.Equal("127.0.0.1", back.strNRFIP);
            Assert.Equal("пароль", back.strLanPass);
        }

        [Fact]
        public void UnreadableFileIsReplacedByDefaults()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // Truncated XML that cannot be parsed.
            File.WriteAllText(ConfigFile, "<CConfig><m_Path>nowhere");

            CConfig c = CConfig.GetConfig();

            Assert.Equal(CConfig.EPath.LAN, c.m_Path);
            // The defaults are written back, so the broken file is replaced rather than left in
            // place.
            Assert.Contains("<m_Path>LAN</m_Path>", File.ReadAllText(ConfigFile));
        }
    }
}
