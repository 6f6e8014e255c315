namespace Dorneno.Zgw.Zrc.Headers
{
    /// <summary>The Accept-Crs header of a request; the parameter is null when the header is absent.</summary>
    [FromHeader("Accept-Crs")]
    public class InjectedAcceptCrs
    {
        public InjectedAcceptCrs(string value) { Value = value; }
        public string Value { get; private set; }
    }
}
