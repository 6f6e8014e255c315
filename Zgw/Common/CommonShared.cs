using System.IO;
using Dorneno.DornenoDoc;
using Dorneno.DornenoItem;

namespace Dorneno.Zgw.Common
{
    /// <summary>Older versions of a blob's file, read through a temporary copy.</summary>
    public static class CommonShared
    {
        /// <summary>Copies a stored version file to the temp folder; the copy's path, or an empty string when the version file is absent.</summary>
        public static string ExtractVersion(IDornenoItemBlob blob, string versionFileName)
        {
            if (string.IsNullOrEmpty(versionFileName) || !DornenoGlobal.FileSystem.File.Exists(versionFileName))
                return string.Empty;
            string tempPath = Path.Combine(blob.Application.Config.TempPath, DornenoGlobal.TimestampString() + "-" + Path.GetFileName(versionFileName));
            DornenoGlobal.FileSystem.File.Copy(versionFileName, tempPath, true);
            return tempPath;
        }

        public static void RemoveVersionTempFile(IDornenoItemBlob blob, string tempFileName)
        {
            DornenoFSO.DeleteFile(tempFileName);
        }
    }
}
