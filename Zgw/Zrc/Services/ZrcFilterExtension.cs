/*
 * Builds filters on an item with one value string per field; a repeat filter on the same field is
 * appended to that field's existing value, joined by AND or OR. AddDateFilter parses a date and
 * passes it on in the NL custom format.
 */
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Exceptions;
using System;

namespace Dorneno.Zgw.Zrc.Services
{
    public static class ZrcFilterExtension
    {
        public enum BinaryOperator
        {
            AND,
            OR
        }

        /// <summary>
        /// A value that DateTime.TryParse rejects adds nothing and raises no error; parsed dates
        /// are always joined with AND.
        /// </summary>
        public static void AddDateFilter(this IDornenoItem dornenoItem, App app, string field, string value, string operatorType = null)
        {
            //date validation.
            if (DateTime.TryParse(value, out DateTime dateValue))
            {
                dornenoItem.AddFilterFieldAndValue(app, ZrcFilterExtension.BinaryOperator.AND, operatorType, field, DornenoDate.CustomDateFormat(dateValue, "NL"));
            }
        }

        public static void AddFilterFieldAndValue(this IDornenoItem di, App app, ZrcFilterExtension.BinaryOperator binaryOperator, string sOperatorChar, string sField, string sValue)
        {
            // The filter is created on first use, so the first call on an item sets it up.
            if (di.Filter == null)
            {
                di.Filter = new DornenoFilter(app, di);
            }

            int idxFilterField = -1;

            if (di.Filter.FilterFields != null)
            {
                idxFilterField = Array.IndexOf(di.Filter.FilterFields, sField);
            }

            // A field that is already present has its value extended in place. For example, a
            // first call with '>' and 5 stores '> 5'; a second call with AND, '<' and 10 gives '>
            // 5 AND < 10'.
            if (idxFilterField >= 0)
            {
                if (App.ItemFieldType(sField) == App.FieldType.ftLetters && sOperatorChar == "=")
                {
                    //bugfix #1173, must use simple '=', not Like, because with Like it will perform a CONTAINS (key word filter)
                    di.Filter.FilterValues[idxFilterField] += " " + binaryOperator.ToString() + " " + sValue;                    
                }
                else
                {
                    di.Filter.FilterValues[idxFilterField] += " " + binaryOperator.ToString() + " " + sOperatorChar + " " + sValue;
                }
                return;
            }

            // For a new field the binary operator is not used. Letter fields compared with '='
            // store only the value; all others store the operator and the value separated by a
            // space.
            if (App.ItemFieldType(sField) == App.FieldType.ftLetters && sOperatorChar == "=")
            {
                //bugfix #1173, must use simple '=', not Like, because because with Like it will perform a CONTAINS (key word filter)
                di.Filter.AddFilter(sField, sValue);
                return;
            }

            di.Filter.AddFilter(sField, sOperatorChar + " " + sValue);
        }
    }
}
