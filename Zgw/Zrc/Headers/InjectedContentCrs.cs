namespace Dorneno.Zgw.Zrc.Headers
{
    /// <summary>The Content-Crs header of a request; the parameter is null when the header is absent.</summary>
    [FromHeader("Content-Crs")]
    public class InjectedContentCrs
    {
        public InjectedContentCrs(string value) { Value = value; }
        public string Value { get; private set; }
    }
}
