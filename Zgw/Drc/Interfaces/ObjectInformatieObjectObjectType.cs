/*
 * The two kinds of object a document can be linked to.
 */
namespace Dorneno.Zgw.Drc.Interfaces
{
    public enum ObjectInformatieObjectObjectType
    {
        besluit,
        zaak
    }
}
