// Stand-in namespace Dorneno.DornenoWAPL that the document service opens with `using` but takes no member from.
namespace Dorneno.DornenoWAPL { internal static class NamespaceMarker { } }
