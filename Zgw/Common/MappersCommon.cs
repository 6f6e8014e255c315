using System;
using System.Globalization;
using Dorneno.DornenoItem;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Common
{
    /// <summary>
    /// Reads and writes item fields by ZGW name through the book's field map, or by the item field's
    /// own name when isDornenoField is true.
    /// </summary>
    public static class MappersCommon
    {
        /// <summary>The item field mapped to a ZGW name; null when the map lacks it.</summary>
        public static string GetDornenoFieldFromFieldMap(this IDornenoItem item, string zgwName)
        {
            return item.FormFields?.GetDornenoFieldFromFieldMap(zgwName);
        }

        private static string FieldName(IDornenoItem item, string name, bool isDornenoField, bool isThrowFieldMappingMissingException)
        {
            string field = isDornenoField ? name : item.GetDornenoFieldFromFieldMap(name);
            if (string.IsNullOrEmpty(field) && isThrowFieldMappingMissingException)
                throw new MappingNotFoundException(name);
            return field;
        }

        /// <summary>The trimmed value ("" when empty); null when the name is not mapped and no exception is asked.</summary>
        public static string GetStringDornenoFieldValueFromFieldMap(this IDornenoItem item, string name, bool isDornenoField = false, bool isThrowFieldMappingMissingException = true)
        {
            string field = FieldName(item, name, isDornenoField, isThrowFieldMappingMissingException);
            return string.IsNullOrEmpty(field) ? null : item.ItemDataRow[field].ConvertNullAndTrim();
        }

        /// <summary>The date value; null when empty, not a date or not mapped.</summary>
        public static DateTime? GetDateDornenoFieldValueFromFieldMap(this IDornenoItem item, string name, bool isDornenoField = false, bool isThrowFieldMappingMissingException = true)
        {
            string value = item.GetStringDornenoFieldValueFromFieldMap(name, isDornenoField, isThrowFieldMappingMissingException);
            DateTime date;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
        }

        /// <summary>
        /// Writes a value to the mapped field; in a partial update a null value leaves the field as
        /// it is, in a whole update it clears it. An unmapped name is skipped unless an exception is asked.
        /// </summary>
        public static void SetItemFieldForFieldMap(this IDornenoItem item, object value, string name, bool isPartialUpdate, bool isDornenoField = false, bool isThrowFieldMappingMissingException = true)
        {
            string field = FieldName(item, name, isDornenoField, isThrowFieldMappingMissingException);
            if (string.IsNullOrEmpty(field) || (isPartialUpdate && value == null))
                return;
            item.ItemDataRow[field] = value is Enum || value is Uri ? value.ToString() : value;
        }

        /// <summary>The requested value; when it is null, the existing one in a partial update and null in a whole one.</summary>
        public static string GetValueToBeUpdatedAsPerUpdateType(string requestedValue, string existingValue, bool isPartialUpdate)
        {
            return requestedValue ?? (isPartialUpdate ? existingValue : null);
        }

        /// <summary>The RSIN of the item's organisational unit (field SALUTATION); null when it has none.</summary>
        public static string GetOURSINForItem(this IDornenoItem item)
        {
            return item.Application.GetRsinFromUnitId(item.ItemDataRow["SALUTATION"].ConvertNullAndTrim());
        }
    }
}
