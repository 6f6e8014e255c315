using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>The link of a document to an object (a zaak or a besluit).</summary>
    public class ObjectInformatieObject
    {
        public Uri Url { get; set; }
        public Uri Informatieobject { get; set; }
        public Uri Object { get; set; }
        public ObjectInformatieObjectObjectType ObjectType { get; set; }
    }
}
