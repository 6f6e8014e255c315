using System;

namespace Dorneno.Zgw.Exceptions
{
    /// <summary>A fault the API answers with HTTP 403 (see ExceptionFilter).</summary>
    public class ForbiddenException : Exception
    {
        public ForbiddenException(string message) : base(message) { }
    }
}
