// Stand-in for the platform's database upgrade (Dorneno.DornenoApp.DataConn): the schema version
// is a GLOBAL_VAR row; the indexes the schema wants are compared with those SQLite holds.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Dorneno.DornenoApp
{
    public partial class DataConn
    {
        public const int DbVersion = 1;

        private static readonly Dictionary<string, string> RequiredIndexes = new Dictionary<string, string>
        {
            { "IX_DORNENO_USER_ADMIN", "CREATE INDEX IX_DORNENO_USER_ADMIN ON DORNENO_USER (IS_ADMIN)" },
            { "IX_ACCESS_TOKEN_USER", "CREATE INDEX IX_ACCESS_TOKEN_USER ON ACCESS_TOKEN (USER_ID)" },
        };

        /// <summary>Creates the missing tables and records the schema version.</summary>
        public void UpgradeDbVersion()
        {
            CreateMissingTables();
            Execute("INSERT OR REPLACE INTO GLOBAL_VAR (SESSION_VARIABLE, SESSION_VALUE) VALUES ('DBVERSION', @p0)", DbVersion.ToString());
            Trace.WriteLine("Database upgraded to version " + DbVersion);
        }

        /// <summary>The CREATE INDEX lines for missing indexes and DROP INDEX lines for unknown IX_ ones, one a line.</summary>
        public string VerifyIndexes()
        {
            List<string> present = Query("SELECT name FROM sqlite_master WHERE type = 'index' AND name LIKE 'IX\\_%' ESCAPE '\\'").Rows.Cast<DataRow>().Select(dr => (string)dr[0]).ToList();
            IEnumerable<string> lines = RequiredIndexes.Where(kv => !present.Contains(kv.Key)).Select(kv => kv.Value + ";")
                .Concat(present.Where(s => !RequiredIndexes.ContainsKey(s)).Select(s => "DROP INDEX " + s + ";"));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
