/*
 * Carries a download: its file name, a content stream and the file's size.
 */
using System.IO;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>A document's content to download.</summary>
    public class FileResponse
    {
        public string FileName { get; set; }
        public Stream Stream { get; set; }
        public long FileSize { get; set; }
    }
}
