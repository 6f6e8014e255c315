using System;

namespace Dorneno.Zgw.Exceptions
{
    /// <summary>A fault the API answers with HTTP 400 (see ExceptionFilter).</summary>
    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message) { }
    }
}
