using System;

namespace Dorneno.Zgw.Exceptions
{
    /// <summary>A fault the API answers with HTTP 404 (see ExceptionFilter).</summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message) { }
    }
}
