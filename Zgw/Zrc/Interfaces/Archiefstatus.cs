/*
 * The four Archiefstatus values, read from case fields by case-insensitive name.
 */
namespace Dorneno.Zgw.Zrc.Interfaces
{
    public enum Archiefstatus
    {
        nog_te_archiveren,
        gearchiveerd,
        gearchiveerd_procestermijn_onbekend,
        overgedragen
    }
}
