/*
 * The query-string filters for listing ZAAKen, all kept as raw strings and not parsed here.
 */
namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>The search values of a list request for ZAAKen, as given in the query string.</summary>
    public class ZaakZoek
    {
        public string Identificatie { get; set; }
        public string Bronorganisatie { get; set; }
        public string Zaaktype { get; set; }
        public string Archiefnominatie { get; set; }
        /// <summary>
        /// ZaakMapper.PageUrl copies every non-empty property into the next and previous page
        /// links, lower-casing only the first letter, so Archiefnominatie__in goes out as
        /// archiefnominatie__in.
        /// </summary>
        public string Archiefnominatie__in { get; set; }
        public string Archiefactiedatum { get; set; }
        public string Archiefactiedatum__lt { get; set; }
        public string Archiefactiedatum__gt { get; set; }
        public string Archiefstatus { get; set; }
        public string Archiefstatus__in { get; set; }
        public string Startdatum { get; set; }
        public string Startdatum__gt { get; set; }
        public string Startdatum__gte { get; set; }
        public string Startdatum__lt { get; set; }
        public string Startdatum__lte { get; set; }
        public string Ordering { get; set; }
    }
}
