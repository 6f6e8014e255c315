// Stand-in for the platform's blob (file) item: the file is App.FilesPath/<key>/<name>; each
// version is an ITEM_FILE_VERSION row (VersionMajor, LastModified, FilePath); with version keeping
// on, an older file is moved to App.FilesPath/<key>/v<n>/<name>.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Dorneno.DornenoDBFileStorage;

namespace Dorneno.DornenoItem
{
    public partial class DornenoItem
    {
        public string FileName
        {
            get
            {
                string sName = Convert.ToString(ItemDataRow["FILE_NAME"]);
                return string.IsNullOrEmpty(sName) ? string.Empty : Path.Combine(m_App.FilesPath, ItemKey, sName);
            }
        }

        public bool FileExists { get { return FileName.Length > 0 && File.Exists(FileName); } }
        public bool IsScan { get { return false; } }
        public bool ScanPdfExists { get { return false; } }
        public bool HasSignedPDF { get { return false; } }
        public IDornenoItemBlob SignedBlob { get { return null; } }
        public DatabaseBlob DatabaseBlob { get { return new DatabaseBlob(this); } }

        /// <summary>The stand-in converts nothing to PDF.</summary>
        public bool ToPDF() { return false; }

        public bool NewItem(string sParentKey, string sItemType, string sTemplate, string sLocalFile, string sFileName)
        {
            if (!File.Exists(sLocalFile) || !NewItem(sParentKey, sItemType))
                return false;
            ItemDataRow["FILE_NAME"] = Path.GetFileName(string.IsNullOrEmpty(sFileName) ? sLocalFile : sFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.Copy(sLocalFile, FileName, true);
            AddVersionRow(1, FileName);
            return Commit();
        }

        /// <summary>Replaces the file; with bKeepVersion the old file stays as the previous version.</summary>
        public bool Update(string sLocalFile, bool bKeepVersion)
        {
            int iLast = GetLastVersionNumber();
            if (bKeepVersion)
            {
                string sOld = Path.Combine(m_App.FilesPath, ItemKey, "v" + iLast, Path.GetFileName(FileName));
                Directory.CreateDirectory(Path.GetDirectoryName(sOld));
                File.Copy(FileName, sOld, true);
                m_App.DataConn.Execute("UPDATE ITEM_FILE_VERSION SET FilePath = @p2 WHERE ITEM_KEY = @p0 AND VersionMajor = @p1", ItemKey, iLast, sOld);
                File.Copy(sLocalFile, FileName, true);
                AddVersionRow(iLast + 1, FileName);
            }
            else
            {
                File.Copy(sLocalFile, FileName, true);
                m_App.DataConn.Execute("UPDATE ITEM_FILE_VERSION SET LastModified = @p2 WHERE ITEM_KEY = @p0 AND VersionMajor = @p1", ItemKey, iLast, Now());
            }
            return true;
        }

        private void AddVersionRow(int iVersion, string sPath)
        {
            m_App.DataConn.Execute("INSERT INTO ITEM_FILE_VERSION (ITEM_KEY, VersionMajor, LastModified, FilePath) VALUES (@p0, @p1, @p2, @p3)", ItemKey, iVersion, Now(), sPath);
        }

        private static string Now() { return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture); }

        public string GetFileName() { return FileName; }
        public long GetFileSize() { return FileExists ? new FileInfo(FileName).Length : 0; }
        public DateTime GetFileModifiedDate() { return FileExists ? File.GetLastWriteTime(FileName) : DateTime.MinValue; }

        public int GetLastVersionNumber()
        {
            DataTable dt = m_App.DataConn.Query("SELECT MAX(VersionMajor) FROM ITEM_FILE_VERSION WHERE ITEM_KEY = @p0", ItemKey);
            return dt.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>The stored file of one version, an empty string when that version is absent.</summary>
        public string GetFileVersionName(int iVersion)
        {
            DataTable dt = m_App.DataConn.Query("SELECT FilePath FROM ITEM_FILE_VERSION WHERE ITEM_KEY = @p0 AND VersionMajor = @p1", ItemKey, iVersion);
            return dt.Rows.Count == 0 ? string.Empty : Convert.ToString(dt.Rows[0][0]);
        }

        public DataSet GetFileVersionDataSet()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(m_App.DataConn.Query("SELECT VersionMajor, LastModified, FilePath FROM ITEM_FILE_VERSION WHERE ITEM_KEY = @p0 ORDER BY VersionMajor", ItemKey));
            return ds;
        }
    }
}
