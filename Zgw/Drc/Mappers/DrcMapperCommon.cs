using System;
using System.Data;
using Dorneno.DornenoDoc;
using Dorneno.DornenoDoc.Ztc;

namespace Dorneno.Zgw.Drc.Mappers
{
    public static class DrcMapperCommon
    {
        /// <summary>
        /// Picks the row whose LastModified lies closest to the searched date, in either direction.
        /// Returns null when the set is null, has no tables or its first table has no rows.
        /// </summary>
        public static DataRow GetVersionFileRowByClosestModifiedDate(this DataSet ds, DateTime searchedRegistrationDate)
        {
            DataRow versionFileDataRow = null;
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRowCollection versiondataRows = ds.Tables[0].Rows;
                // Starts from the first row so a single-row table still yields a result.
                versionFileDataRow = versiondataRows[0];
                DateTime lastModified = DornenoGlobal.ConvertNullToDate(versiondataRows[0]["LastModified"]);
                long lowerDifference = Math.Abs(searchedRegistrationDate.Ticks - lastModified.Ticks);
                foreach (DataRow dr in versiondataRows)
                {
                    lastModified = DornenoGlobal.ConvertNullToDate(dr["LastModified"]);
                    long modifiedDifference = Math.Abs(searchedRegistrationDate.Ticks - lastModified.Ticks);
                    // The "<=" makes a later row win a tie, so among rows equally distant from the
                    // date the last one in table order is returned.
                    if (modifiedDifference <= lowerDifference)
                    {
                        lowerDifference = modifiedDifference;
                        versionFileDataRow = dr;
                    }
                }
            }
            return versionFileDataRow;
        }
    }
}
