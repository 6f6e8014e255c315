// Stand-in for the platform's database file storage (Dorneno.DornenoDBFileStorage): the versions
// of a blob read from the same stored files the file storage keeps.
using System.IO;
using Dorneno.DornenoItem;

namespace Dorneno.DornenoDBFileStorage.Interfaces
{
    public enum IDBinaryAccess { Read, Write }
}

namespace Dorneno.DornenoDBFileStorage
{
    public class DatabaseBlob
    {
        private readonly IDornenoItemBlob m_Blob;
        public DatabaseBlob(IDornenoItemBlob blob) { m_Blob = blob; }
        public DBFileVersion CurrentFileVersion { get { return new DBFileVersion(m_Blob.GetLastVersionNumber(), m_Blob.GetFileVersionName(m_Blob.GetLastVersionNumber())); } }

        /// <summary>One stored version, null when it is absent.</summary>
        public DBFileVersion GetFileVersion(int iMajor, int iMinor)
        {
            string sPath = m_Blob.GetFileVersionName(iMajor);
            return string.IsNullOrEmpty(sPath) ? null : new DBFileVersion(iMajor, sPath);
        }
    }

    public class DBFileVersion
    {
        public DBFileVersion(int iMajor, string sPath) { Major = iMajor; DFile = new DFile(this, sPath); }
        public int Major { get; private set; }
        public DFile DFile { get; private set; }
        public DFileRepresentation DefaultFileRepresentation { get { return DFile.Representation; } }
    }

    public class DFile
    {
        internal DFile(DBFileVersion version, string sPath) { CurrentFileVersion = version; Representation = new DFileRepresentation(sPath); }
        public DBFileVersion CurrentFileVersion { get; private set; }
        internal DFileRepresentation Representation { get; private set; }
    }

    public class DFileRepresentation
    {
        internal DFileRepresentation(string sPath) { DBinary = new DBinary(sPath); }
        public DBinary DBinary { get; private set; }
    }

    public class DBinary
    {
        private readonly string m_sPath;
        internal DBinary(string sPath) { m_sPath = sPath; }
        public Stream GetStream(Interfaces.IDBinaryAccess access, bool bBuffered) { return File.OpenRead(m_sPath); }
    }
}
