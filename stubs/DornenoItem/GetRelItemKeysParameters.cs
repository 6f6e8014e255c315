// Stand-in for the platform's relation query options: FilterKeys is a condition on the related item
// key (for example "= 'KEY'").
namespace Dorneno.DornenoItem
{
    public class GetRelItemKeysParameters
    {
        public string FilterKeys { get; set; }
    }
}
