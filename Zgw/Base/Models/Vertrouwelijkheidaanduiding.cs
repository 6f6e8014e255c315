namespace Dorneno.Zgw.Base.Models
{
    /// <summary>Confidentiality levels, from least to most confidential; the order is compared.</summary>
    public enum Vertrouwelijkheidaanduiding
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
