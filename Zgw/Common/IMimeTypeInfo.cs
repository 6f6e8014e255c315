namespace Dorneno.Zgw.Common
{
    /// <summary>A file's content type, extension (with its dot) and name.</summary>
    public interface IMimeTypeInfo
    {
        string MimeType { get; }
        string Extension { get; }
        string FileName { get; set; }
    }
}
