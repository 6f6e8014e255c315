// Stand-in for the platform settings the ZGW services read (GLOBAL_VAR rows <prefix>_<name>).
using System.ComponentModel;

namespace Dorneno.DornenoApp
{
    public partial class Config
    {
        [Browsable(false)] public int ZgwDefaultPageSize { get { return GetInt("ZGWDEFAULTPAGESIZE", 100); } }
        [Browsable(false)] public string ZtcRootExclusiveDocumentBookKey { get { return GetString("ZTCROOTEXCLUSIVEDOCUMENTBOOKKEY", string.Empty); } }
        [Browsable(false)] public bool DatabaseFileStorageEnabled { get { return GetBool("DATABASEFILESTORAGEENABLED", false); } }
        [Browsable(false)] public string DisallowedFileExtensions { get { return GetString("DISALLOWEDFILEEXTENSIONS", string.Empty); } }
        [Browsable(false)] public bool UseVersionManagement { get { return GetBool("USEVERSIONMANAGEMENT", true); } }
        [Browsable(false)] public string FileHashField { get { return GetString("FILEHASHFIELD", "TEXT9"); } }
        [Browsable(false)] public bool SignedPdfReplacesOriginalFile { get { return GetBool("SIGNEDPDFREPLACESORIGINALFILE", false); } }
        [Browsable(false)] public bool SigningServiceEnabled { get { return GetBool("SIGNINGSERVICEENABLED", false); } }
    }
}
