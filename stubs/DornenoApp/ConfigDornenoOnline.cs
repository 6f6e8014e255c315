// Stand-in for the platform's online-customer server (Dorneno.DornenoApp.ConfigDornenoOnline).
// Online mode is off unless the environment variable DORNENO_ONLINE_CUSTOMERS lists customers
// (database names separated by '|'); a customer's data is <name>.db beside DornenoAdmin.ini and
// its settings prefix comes from the ini section whose CONNECT holds DATABASE=<name>.
using System;
using System.IO;
using System.Linq;

namespace Dorneno.DornenoApp
{
    public static class ConfigDornenoOnline
    {
        public const string CustomersVariable = "DORNENO_ONLINE_CUSTOMERS";

        public enum CustomerAppType { JOIN }

        public static bool IsDornenoOnlineServer { get { return Customers.Length > 0; } }

        private static string[] Customers
        {
            get { return (Environment.GetEnvironmentVariable(CustomersVariable) ?? string.Empty).Split('|').Where(s => s.Trim().Length > 0).Select(s => s.Trim()).ToArray(); }
        }

        public static string[] ListCustomers(CustomerAppType type) { return Customers; }

        public static void ConnectDornenoOnlineCustomerApp(ref App app, string sDBName)
        {
            if (Array.IndexOf(Customers, sDBName) < 0)
                throw new ArgumentException("Unknown online customer " + sDBName);
            string sIni = App.GetDornenoAdminIniPath();
            app = new App(sIni, FindSection(sIni, sDBName), Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sIni)), sDBName + ".db"));
        }

        /// <summary>Connects the customer after sDBName (the first when empty), and names it in sDBName.</summary>
        public static void GetNextDornenoOnlineCustomer(ref App app, ref string sDBName)
        {
            string[] asCustomers = Customers;
            int i = string.IsNullOrEmpty(sDBName) ? 0 : (Array.IndexOf(asCustomers, sDBName) + 1) % asCustomers.Length;
            sDBName = asCustomers[i];
            ConnectDornenoOnlineCustomerApp(ref app, sDBName);
        }

        private static string FindSection(string sIni, string sDBName)
        {
            foreach (string sConfig in App.ReadIni(sIni, "Config List", "CONFIG").Split('|'))
                if (sConfig.Length > 0 && App.ReadIni(sIni, sConfig, "CONNECT").Split(';').Contains("DATABASE=" + sDBName))
                    return sConfig;
            return sDBName;
        }
    }
}
