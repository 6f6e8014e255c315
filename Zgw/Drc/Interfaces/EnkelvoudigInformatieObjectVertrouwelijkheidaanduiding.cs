/*
 * Lists the eight confidentiality levels a document can carry, from openbaar to zeer_geheim.
 */
namespace Dorneno.Zgw.Drc.Interfaces
{
    public enum EnkelvoudigInformatieObjectVertrouwelijkheidaanduiding
    {
        openbaar,
        beperkt_openbaar,
        intern,
        zaakvertrouwelijk,
        vertrouwelijk,
        confidentieel,
        geheim,
        zeer_geheim
    }
}
