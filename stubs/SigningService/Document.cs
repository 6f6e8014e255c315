// Plain stand-in for the signing service client's document state (Dorneno.SigningService.Client.Document).
using System;

namespace Dorneno.SigningService.Client
{
    public class Document
    {
        public DateTime? Signed { get; set; }
    }
}
