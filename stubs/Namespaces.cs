// Stand-in namespaces the editor's files open with `using` but take no member from
// (Dorneno.ML.Config, Dorneno.Diagnostics, Dorneno.DornenoDoc.Orm); each needs one type to exist.
namespace Dorneno.ML.Config { internal static class NamespaceMarker { } }
namespace Dorneno.Diagnostics { internal static class NamespaceMarker { } }
namespace Dorneno.DornenoDoc.Orm { internal static class NamespaceMarker { } }
