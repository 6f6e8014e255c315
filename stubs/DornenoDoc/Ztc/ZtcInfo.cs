// Stand-in for the platform's case-type (ZTC) info: what a case-type book stores about its case
// type (id, description, confidentiality, statuses, results, properties, document types). The
// book keeps it as JSON in its memo; ZtcCommon reads it back.
using System.Collections.Generic;

namespace Dorneno.DornenoDoc.Ztc
{
    public class ZtcInfo
    {
        public CaseType CaseType { get; set; }
    }

    public class CaseType
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Confidentiality { get; set; }
        public CaseTypeStatusses CaseTypeStatusses { get; set; }
        public CaseTypeResults CaseTypeResults { get; set; }
        public CaseTypeProperties CaseTypeProperties { get; set; }
        public CaseTypeDocuments CaseTypeDocuments { get; set; }
    }

    public class CaseTypeStatusses { public List<CaseTypeStatus> Statusses { get; set; } }

    public class CaseTypeStatus
    {
        public string StatusId { get; set; }
        public int Sequence { get; set; }
        public string Description { get; set; }
    }

    public class CaseTypeResults { public List<CaseTypeResult> Results { get; set; } }

    public class CaseTypeResult
    {
        public string ResultId { get; set; }
        public string Description { get; set; }
    }

    public class CaseTypeProperties { public List<CaseTypeProperty> Properties { get; set; } }

    public class CaseTypeProperty
    {
        public string PropertyId { get; set; }
        public string VersionId { get; set; }
        public string Name { get; set; }
        public int SeqNo { get; set; }
        public string DeletedOn { get; set; }
    }

    public class CaseTypeDocuments { public List<CaseTypeDocument> CaseTypeDocument { get; set; } }

    public class CaseTypeDocument { public CaseTypeDocumentData CaseTypeDocumentData { get; set; } }

    public class CaseTypeDocumentData
    {
        public string DocumentId { get; set; }
        public string Description { get; set; }
        public string Confidentiality { get; set; }
    }
}
