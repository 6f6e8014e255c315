// Stand-in for the platform's application object (Dorneno.DornenoApp.App), the part the
// configuration editor adds: string resources and the app of an online customer.
using System.Collections.Generic;

namespace Dorneno.DornenoApp
{
    public partial class App
    {
        private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>
        {
            { "CONFIGAUDITTYPES_AUDITTYPES", "Audited event types" },
            { "CONFIGALMWARNINGCATEGORIES_ALMWARNINGCATEGORIES", "Reported ALM warning categories" },
        };

        /// <summary>Online customer: a database given by path, the settings prefix from sSection when the ini has it.</summary>
        internal App(string sIniPath, string sSection, string sDatabasePath)
        {
            IniPath = sIniPath;
            Section = sSection;
            Connect(sDatabasePath);
        }

        /// <summary>A string resource; empty when unknown.</summary>
        public string LoadString(string sId)
        {
            string s;
            return s_Strings.TryGetValue(sId ?? string.Empty, out s) ? s : string.Empty;
        }
    }
}
