/*
 * Holds a content type and extension, and gives the file name a default of "document" plus the
 * extension; Unknown builds a new instance on each read.
 */
namespace Dorneno.Zgw.Common
{
    public class MimeTypeInfo : IMimeTypeInfo
    {
        /// <summary>No known type: no extension.</summary>
        public static IMimeTypeInfo Unknown { get { return new MimeTypeInfo("application/octet-stream", string.Empty); } }

        public MimeTypeInfo(string mimeType, string extension)
        {
            MimeType = mimeType;
            Extension = extension ?? string.Empty;
            // For example ".pdf" gives "document.pdf", and a null extension gives plain
            // "document".
            FileName = "document" + Extension;
        }

        public string MimeType { get; private set; }
        public string Extension { get; private set; }
        public string FileName { get; set; }
    }
}
