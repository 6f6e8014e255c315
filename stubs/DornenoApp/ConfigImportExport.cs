// Stand-in for the platform's settings import/export (Dorneno.DornenoApp.ConfigImportExport):
// the settings of the current prefix as <Settings prefix=".."><Setting name="..">value</Setting>.
using System.Data;
using System.Xml;

namespace Dorneno.DornenoApp
{
    public static class ConfigImportExport
    {
        public static App m_App;

        public static void ExportSettings(Config config, string sFile)
        {
            string sPrefix = config.SettingsPrefix + "_";
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Settings");
            root.SetAttribute("prefix", config.SettingsPrefix);
            doc.AppendChild(root);
            DataTable dt = m_App.DataConn.Query("SELECT SESSION_VARIABLE, SESSION_VALUE FROM GLOBAL_VAR WHERE substr(SESSION_VARIABLE, 1, @p1) = @p0 ORDER BY SESSION_VARIABLE", sPrefix, sPrefix.Length);
            foreach (DataRow dr in dt.Rows)
            {
                XmlElement el = doc.CreateElement("Setting");
                el.SetAttribute("name", ((string)dr[0]).Substring(sPrefix.Length));
                el.InnerText = dr[1] as string ?? string.Empty;
                root.AppendChild(el);
            }
            doc.Save(sFile);
        }

        /// <summary>Writes every setting of the file under the current prefix.</summary>
        public static void ImportSettings(Config config, string sFile)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(sFile);
            foreach (XmlElement el in doc.DocumentElement.SelectNodes("Setting"))
                config.SetGlobalConfigVar(config.SettingsPrefix + "_" + el.GetAttribute("name"), el.InnerText);
        }
    }
}
