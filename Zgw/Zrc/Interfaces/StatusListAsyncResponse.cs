using System.Collections.Generic;

namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>One page of a list: the full count, the next and previous page URLs and the results.</summary>
    public class StatusListAsyncResponse
    {
        public int Count { get; set; }
        public string Next { get; set; }
        public string Previous { get; set; }
        public ICollection<Status> Results { get; set; } = new List<Status>();
    }
}
