/*
 * Holds the program's per-user settings as one lazily created instance that is read from and
 * written to a single XML file. GetConfig loads the instance on its first call. If loading fails,
 * it uses defaults and writes them out. SetConfig saves the current instance and needs GetConfig
 * to have run first, since that is where the file path is set.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Globalization;

namespace SyvaTo.Manager.User
{
    public class CConfig
    {
        private static CConfig _config;

        private static string _strConfigFile;

        public enum EPath
        {
            LAN,
            USB,
            NRF, 
        }

        public string strCultureInfo;
        
        public bool m_fSelectFirmwareEnabled;

        public EPath m_Path;

        public string strNRFIP;

        public string strLanPass;

        public static CConfig GetConfig()
        {
            if (_config == null)
            {
                // Taking the directory of LocalUserAppDataPath drops its last folder, so the file
                // sits one level above the per-user data folder.
                _strConfigFile = Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), "SwiftFirmwareLoader.config");
     
                try
                {
                    using (StreamReader sr = new StreamReader(_strConfigFile, Encoding.GetEncoding(1251)))
                    {
                    XmlSerializer s = new XmlSerializer(typeof(CConfig));
                    _config = (CConfig)s.Deserialize(sr);
                    sr.Close();
                    }
                }
                catch (Exception)
                {
                    // Any failure to open or parse, including a missing file, gives the
                    // constructor's defaults and rewrites the file with them.
                    _config = new CConfig();
                    SetConfig();
                }
            }
            return _config;
        }

        public static void SetConfig()
        {
            // Writes in the same 1251 code page used for reading, and false overwrites the whole
            // file.
            StreamWriter sr = new StreamWriter(_strConfigFile, false, Encoding.GetEncoding(1251));
            XmlSerializer s = new XmlSerializer(typeof(CConfig));
            s.Serialize(sr, _config);
            sr.Close();

        }
 
        private CConfig()
        {
            strCultureInfo = CultureInfo.CurrentCulture.Name;
            
            m_fSelectFirmwareEnabled = false;

            m_Path = EPath.LAN;

            strNRFIP = "";

            strLanPass = "";
        }
    }   
}
