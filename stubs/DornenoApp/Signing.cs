// Plain stand-in for the platform's signing info (Dorneno.DornenoApp.Signing): there is no signing
// service here, so no item carries signing info.
using Dorneno.DornenoItem;

namespace Dorneno.DornenoApp
{
    public static class Signing
    {
        public enum InfoType { Undefined, HasSigningInfo, Signed }

        public static bool HasSigningInfo(IDornenoItem item, bool bRefresh) { return false; }
    }
}
