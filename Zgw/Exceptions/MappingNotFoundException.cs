using System;

namespace Dorneno.Zgw.Exceptions
{
    /// <summary>A ZGW field that the case type's field map does not map to an item field.</summary>
    public class MappingNotFoundException : Exception
    {
        public MappingNotFoundException(string zgwField) : base($"No field mapping found for '{zgwField}'.") { }
    }
}
