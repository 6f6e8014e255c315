namespace Dorneno.Zgw.Base.Models
{
    /// <summary>
    /// What one access check asks: the caller (ApplicationId), the component and the claims of which
    /// one must be held, for a type URL at a confidentiality level.
    /// </summary>
    public class ClaimsAuthorizationModel
    {
        public ClaimsAuthorizationModel() { }

        public ClaimsAuthorizationModel(string vertrouwelijkheidaanduiding, string typeUrl)
        {
            Vertrouwelijkheidaanduiding = vertrouwelijkheidaanduiding;
            TypeUrl = typeUrl;
        }

        public string Vertrouwelijkheidaanduiding { get; set; }
        public string TypeUrl { get; set; }
        public string ZgwComponent { get; set; }
        public string[] Claims { get; set; }
        public string ApplicationId { get; set; }
    }
}
