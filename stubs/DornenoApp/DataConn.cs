// Stand-in for the platform's database connection (Dorneno.DornenoApp.DataConn) over one SQLite
// file. SQL handed in by the callers runs as it is; SQL written here takes parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Dorneno.DornenoApp
{
    public partial class DataConn
    {
        private readonly App m_App;
        private const string UserTable = "DORNENO_USER";
        /// <summary>Length of the user key column that long user names need.</summary>
        private const int LongUserNameLength = 255;

        public DataConn(App app)
        {
            m_App = app;
            CommandTimeout = 30;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(app.DatabasePath));
                CreateMissingTables();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                DatabaseConnectionError = true;
            }
        }

        /// <summary>Every table the stand-in keeps; the other parts' tables are declared beside the code that uses them.</summary>
        private static readonly List<string> CreateTables = new List<string>
        {
            "CREATE TABLE IF NOT EXISTS GLOBAL_VAR (SESSION_VARIABLE VARCHAR(255) PRIMARY KEY, SESSION_VALUE TEXT)",
            "CREATE TABLE IF NOT EXISTS " + UserTable + " (USER_ID VARCHAR(20) PRIMARY KEY, PASSWORD_HASH TEXT, IS_ADMIN INTEGER DEFAULT 0, ACCOUNT_LOCKED INTEGER DEFAULT 0, USE_DDWE_AUTH INTEGER DEFAULT 1)",
            AccessToken.CreateTable,
            User.AppStatusTable,
        }.Concat(Item.AppItem.Tables).ToList();

        /// <summary>Creates the stand-in's tables that are missing.</summary>
        private void CreateMissingTables()
        {
            using (SqliteConnection conn = Open())
                foreach (string sSql in CreateTables)
                    Execute(conn, sSql);
        }

        public bool DatabaseConnectionError { get; private set; }
        public int CommandTimeout { get; set; }
        public int SqlExceptions { get; private set; }

        internal SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + m_App.DatabasePath + ";Version=3;");
            conn.Open();
            return conn;
        }

        private SqliteCommand Command(SqliteConnection conn, string sSql, object[] args)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sSql;
            cmd.CommandTimeout = CommandTimeout;
            for (int i = 0; args != null && i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        private int Execute(SqliteConnection conn, string sSql, params object[] args)
        {
            using (SqliteCommand cmd = Command(conn, sSql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Runs a statement with parameters @p0, @p1, ... and returns the rows it changed.</summary>
        internal int Execute(string sSql, params object[] args)
        {
            using (SqliteConnection conn = Open())
                return Execute(conn, sSql, args);
        }

        /// <summary>Runs a query with parameters @p0, @p1, ... into a new table.</summary>
        internal DataTable Query(string sSql, params object[] args)
        {
            DataTable dt = new DataTable();
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, sSql, args))
            using (SqliteDataReader reader = cmd.ExecuteReader())
                dt.Load(reader);
            return dt;
        }

        public string SqlEncode(string sValue)
        {
            return "'" + (sValue ?? string.Empty).Replace("'", "''") + "'";
        }

        public int SqlQuery(string sSql, DataSet ds, string sTable)
        {
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = Command(conn, sSql, null))
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
                    return adapter.Fill(ds, sTable);
            }
            catch (Exception ex)
            {
                SqlExceptions++;
                Trace.WriteLine(ex);
                return -1;
            }
        }

        public int SqlFirstNum(string sSql)
        {
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = Command(conn, sSql, null))
                {
                    object o = cmd.ExecuteScalar();
                    return o == null || o == DBNull.Value ? 0 : Convert.ToInt32(o);
                }
            }
            catch (Exception ex)
            {
                SqlExceptions++;
                Trace.WriteLine(ex);
                return 0;
            }
        }

        public int SqlExec(string sSql)
        {
            try
            {
                using (SqliteConnection conn = Open())
                    return Execute(conn, sSql);
            }
            catch (Exception ex)
            {
                SqlExceptions++;
                Trace.WriteLine(ex);
                return -1;
            }
        }

        /// <summary>
        /// The user key column must hold long user names. sMessage tells the declared column type
        /// found, which DornenoUserPrimaryKeyUpdate reports on.
        /// </summary>
        public bool DornenoUserPrimaryKeyIsUpdated(out string sMessage)
        {
            int iLength = UserKeyLength();
            sMessage = "USER_ID length " + iLength;
            Trace.WriteLine("User table check: " + sMessage + (iLength >= LongUserNameLength ? " (up to date)" : " (update needed)"));
            return iLength >= LongUserNameLength;
        }

        /// <summary>Rebuilds the user table with a long key column; returns an empty string on success, else the error.</summary>
        public string DornenoUserPrimaryKeyUpdate(string sMessage)
        {
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteTransaction tr = conn.BeginTransaction())
                {
                    Execute(conn, "ALTER TABLE " + UserTable + " RENAME TO " + UserTable + "_OLD");
                    Execute(conn, CreateTables[1].Replace("VARCHAR(20)", "VARCHAR(" + LongUserNameLength + ")").Replace(" IF NOT EXISTS", ""));
                    Execute(conn, "INSERT INTO " + UserTable + " SELECT * FROM " + UserTable + "_OLD");
                    Execute(conn, "DROP TABLE " + UserTable + "_OLD");
                    tr.Commit();
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return sMessage + ": " + ex.Message;
            }
        }

        private int UserKeyLength()
        {
            foreach (DataRow dr in Query("PRAGMA table_info(" + UserTable + ")").Rows)
            {
                if (string.Equals(Convert.ToString(dr["name"]), "USER_ID", StringComparison.OrdinalIgnoreCase))
                {
                    string sType = Convert.ToString(dr["type"]);
                    int i = sType.IndexOf('(');
                    return i < 0 ? int.MaxValue : int.Parse(sType.Substring(i + 1, sType.IndexOf(')') - i - 1));
                }
            }
            return 0;
        }
    }
}
