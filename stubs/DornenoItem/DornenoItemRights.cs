// Stand-in for the platform's item rights; the stand-in keeps no per-user rights, so all is allowed.
namespace Dorneno.DornenoItem
{
    public class DornenoItemRights
    {
        public bool MayView { get { return true; } }
    }
}
