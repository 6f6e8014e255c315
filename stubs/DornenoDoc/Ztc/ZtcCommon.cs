// Stand-in for the platform's case-type (ZTC) helpers: the info is read back from the memo of the
// case-type book that holds the item (or of the book itself).
using System;
using Dorneno.DornenoItem;
using Newtonsoft.Json;

namespace Dorneno.DornenoDoc.Ztc
{
    public static class ZtcCommon
    {
        /// <summary>The case-type info of the nearest book, from the item upwards, that has it; null when none has.</summary>
        public static ZtcInfo GetZtcCaseTypeInfo(IDornenoItem item)
        {
            for (int i = 0; i < 20 && item != null && item.Exists; i++)
            {
                ZtcInfo info = item.ItemType == DECOSITEMTYPE.CONTAINER ? ReadZtcInfo(item) : null;
                if (info != null)
                    return info;
                item = item.ParentItem == null ? null : DornenoItem.DornenoItem.GetIDornenoItemFromKey(item.ParentItem, item.Application);
            }
            return null;
        }

        /// <summary>The case-type info stored in a book's memo; null when the memo holds none.</summary>
        public static ZtcInfo ReadZtcInfo(IDornenoItem book)
        {
            string sMemo = book.Memo;
            if (string.IsNullOrEmpty(sMemo) || !sMemo.TrimStart().StartsWith("{"))
                return null;
            try
            {
                ZtcInfo info = JsonConvert.DeserializeObject<ZtcInfo>(sMemo);
                return info?.CaseType == null ? null : info;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
