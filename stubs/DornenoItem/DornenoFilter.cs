// Stand-in for the platform's item search filter: per field a condition text such as "value",
// ">= 01-02-2020 AND <= 31-12-2020" or "a OR b", evaluated over the stored field values. A bare
// value matches a letter field ignoring case, spaces and underscores, as the platform's search does;
// an empty field matches no comparison but "= " (empty) and "<> value".
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Dorneno.DornenoApp;

namespace Dorneno.DornenoItem
{
    public class DornenoFilter
    {
        public DornenoFilter(App app, IDornenoItem item)
        {
            FilterFields = new string[0];
            FilterValues = new string[0];
        }

        public string[] FilterFields { get; private set; }
        public string[] FilterValues { get; private set; }

        public void AddFilter(string sField, string sValue)
        {
            string[] asFields = FilterFields, asValues = FilterValues;
            Array.Resize(ref asFields, asFields.Length + 1);
            Array.Resize(ref asValues, asValues.Length + 1);
            asFields[asFields.Length - 1] = sField;
            asValues[asValues.Length - 1] = sValue;
            FilterFields = asFields;
            FilterValues = asValues;
        }

        internal bool Matches(ItemDataRow row)
        {
            for (int i = 0; i < FilterFields.Length; i++)
                if (!MatchesCondition(FilterFields[i], Convert.ToString(row[FilterFields[i]]), FilterValues[i]))
                    return false;
            return true;
        }

        internal static bool MatchesCondition(string sField, string sStored, string sCondition)
        {
            string[] asParts = Regex.Split(sCondition ?? string.Empty, @"\s+(AND|OR)\s+");
            bool bResult = MatchesTerm(sField, sStored, asParts[0]);
            for (int i = 1; i + 1 < asParts.Length; i += 2)
            {
                bool bTerm = MatchesTerm(sField, sStored, asParts[i + 1]);
                bResult = asParts[i] == "AND" ? bResult && bTerm : bResult || bTerm;
            }
            return bResult;
        }

        private static bool MatchesTerm(string sField, string sStored, string sTerm)
        {
            Match m = Regex.Match(sTerm.Trim(), @"^(<>|>=|<=|=|<|>)\s*(.*)$");
            string sOperator = m.Success ? m.Groups[1].Value : "=";
            string sValue = m.Success ? m.Groups[2].Value.Trim() : sTerm.Trim();
            if (string.IsNullOrEmpty(sStored))
                return sOperator == "=" ? sValue.Length == 0 : sOperator == "<>" && sValue.Length > 0;
            int iCompare = Compare(sField, sStored, sValue);
            switch (sOperator)
            {
                case "<>": return iCompare != 0;
                case ">=": return iCompare >= 0;
                case "<=": return iCompare <= 0;
                case "<": return iCompare < 0;
                case ">": return iCompare > 0;
                default: return iCompare == 0;
            }
        }

        /// <summary>Compares a stored value with a filter value by the field's type; an empty stored value sorts first.</summary>
        internal static int Compare(string sField, string sStored, string sValue)
        {
            if (string.IsNullOrEmpty(sStored))
                return string.IsNullOrEmpty(sValue) ? 0 : -1;
            switch (App.ItemFieldType(sField))
            {
                case App.FieldType.ftDate:
                    DateTime dtStored, dtValue;
                    if (ParseDate(sStored, out dtStored) && ParseDate(sValue, out dtValue))
                        return dtStored.Date.CompareTo(dtValue.Date);
                    break;
                case App.FieldType.ftNumber:
                    decimal dStored, dValue;
                    if (decimal.TryParse(sStored, NumberStyles.Any, CultureInfo.InvariantCulture, out dStored) && decimal.TryParse(sValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue))
                        return dStored.CompareTo(dValue);
                    break;
            }
            return string.Compare(Normalize(sStored), Normalize(sValue), StringComparison.OrdinalIgnoreCase);
        }

        private static string Normalize(string s) { return (s ?? string.Empty).Replace(" ", string.Empty).Replace("_", string.Empty); }

        internal static bool ParseDate(string s, out DateTime dt)
        {
            return DateTime.TryParseExact(s, new[] { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "dd-MM-yyyy", "d-M-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }
    }
}
