// Stand-in for the platform's file helpers (Dorneno.DornenoDoc.DornenoFSO).
namespace Dorneno.DornenoDoc
{
    public static class DornenoFSO
    {
        public static bool DeleteFile(string sPath)
        {
            if (!DornenoGlobal.FileSystem.File.Exists(sPath))
                return false;
            DornenoGlobal.FileSystem.File.Delete(sPath);
            return true;
        }

        /// <summary>The file's length, 0 when it is absent.</summary>
        public static long FileLength(string sPath)
        {
            return !string.IsNullOrEmpty(sPath) && DornenoGlobal.FileSystem.File.Exists(sPath) ? DornenoGlobal.FileSystem.FileInfo.FromFileName(sPath).Length : 0;
        }
    }
}
