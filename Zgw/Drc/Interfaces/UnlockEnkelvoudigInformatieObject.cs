/*
 * Carries one settable Lock string and no other data.
 */
namespace Dorneno.Zgw.Drc.Interfaces
{
    public class UnlockEnkelvoudigInformatieObject
    {
        public string Lock { get; set; }
    }
}
