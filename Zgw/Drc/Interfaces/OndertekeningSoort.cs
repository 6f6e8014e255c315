/*
 * The three kinds of signing an Ondertekening can record.
 */
namespace Dorneno.Zgw.Drc.Interfaces
{
    public enum OndertekeningSoort
    {
        analoog,
        digitaal,
        pki
    }
}
