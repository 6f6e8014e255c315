using System.Collections.Generic;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>One page of documents: the full count, the next and previous page URLs and the results.</summary>
    public class Response
    {
        public int Count { get; set; }
        public string Next { get; set; }
        public string Previous { get; set; }
        public ICollection<EnkelvoudigInformatieObject> Results { get; set; } = new List<EnkelvoudigInformatieObject>();
    }
}
