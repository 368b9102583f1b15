using System;
using System.Xml.Linq;

namespace BL3675
{
    /// <summary>
    /// 配置文件: config.xml beside the program, one element per setting.
    /// </summary>
    public class xmlConfig
    {
        string path = AppDomain.CurrentDomain.BaseDirectory + "config.xml";

        /// <summary>
        /// Writes the default file (Language = en-US) only when it is missing or unreadable, so
        /// a saved choice lasts.
        /// </summary>
        public void IniReset()
        {
            if (Load() == null)
            {
                new XDocument(new XElement("Config", new XElement("Language", "en-US"))).Save(path);
            }
        }

        /// <summary>
        /// The setting's text, "" when it is absent.
        /// </summary>
        public string ReadConfig(string key)
        {
            XDocument doc = Load();
            XElement e = doc == null ? null : doc.Root.Element(key);
            return e == null ? "" : e.Value;
        }

        /// <summary>
        /// Sets or adds the setting and saves the file.
        /// </summary>
        public void WriteConfig(string key, string value)
        {
            XDocument doc = Load() ?? new XDocument(new XElement("Config"));
            doc.Root.SetElementValue(key, value);
            doc.Save(path);
        }

        private XDocument Load()
        {
            try
            {
                return XDocument.Load(path);
            }
            catch (Exception)   //文件不存在或无法读取
            {
                return null;
            }
        }
    }
}
