/*
 * The two Archiefnominatie values, sent in JSON by their names.
 */
namespace Dorneno.Zgw.Zrc.Interfaces
{
    public enum Archiefnominatie
    {
        blijvend_bewaren,
        vernietigen
    }
}
