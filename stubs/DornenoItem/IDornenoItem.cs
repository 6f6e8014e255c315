// Stand-in for the platform's item views (Dorneno.DornenoItem.IDornenoItem*): one stored item seen
// as a case folder, a case-type container (book), a document or a blob (file).
using System.Collections;
using System.Data;
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc.Ztc;

namespace Dorneno.DornenoItem
{
    public interface IDornenoItem
    {
        App Application { get; set; }
        string ItemKey { get; }
        string ItemType { get; }
        string ParentItem { get; }
        bool Exists { get; }
        ItemDataRow ItemDataRow { get; }
        DornenoFormFields FormFields { get; }
        DornenoFilter Filter { get; set; }
        string Memo { get; set; }
        bool IsProcessed { get; }
        bool DisableMathMacros { get; set; }
        DornenoItemRights Rights { get; }
        bool Commit();
        bool DeleteItem();
        string[] GetRelItemKeys(string sRelItemType, string sRelType, bool bWithRelKey = false, GetRelItemKeysParameters parameters = null);
        string[] GetRelItemKeys(string sRelItemType, string sRelType, bool bWithRelKey, string sFilter);
    }

    public interface IDornenoItemFolder : IDornenoItem
    {
        CaseType CaseType { get; }
    }

    public interface IDornenoItemContainer : IDornenoItem
    {
        IDictionary DisplayContext { get; }
        string OrderBy { get; set; }
        bool CountFullDataSetCount { get; set; }
        int FullDataSetCount { get; }
        IDornenoItem[] Items { get; }
        void SetItemFromParent(string sItemType, int iRecordIndex, int iRecordCount);
        IDornenoItemContainer ExclusiveParentFolderBook { get; }
        IDornenoItem MetaDataItem { get; }
    }

    public interface IDornenoItemDocument : IDornenoItem
    {
        IDornenoItemContainer Container { get; }
        string CheckedOutBy { get; }
        string UpdateCheckInOutStatus(bool bCheckOut);
    }

    public interface IDornenoItemBlob : IDornenoItem
    {
        string FileName { get; }
        bool FileExists { get; }
        bool IsScan { get; }
        bool ScanPdfExists { get; }
        bool HasSignedPDF { get; }
        IDornenoItemBlob SignedBlob { get; }
        Dorneno.DornenoDBFileStorage.DatabaseBlob DatabaseBlob { get; }
        bool NewItem(string sParentKey, string sItemType, string sTemplate, string sLocalFile, string sFileName);
        bool Update(string sLocalFile, bool bKeepVersion);
        bool ToPDF();
        string GetFileName();
        long GetFileSize();
        System.DateTime GetFileModifiedDate();
        int GetLastVersionNumber();
        string GetFileVersionName(int iVersion);
        DataSet GetFileVersionDataSet();
    }
}
