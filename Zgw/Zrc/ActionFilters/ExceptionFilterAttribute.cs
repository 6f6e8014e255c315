/*
 * Turns an exception thrown by an action into a JSON error answer, with StatusCodeOf choosing the
 * status from the exception's type. CreateErrorResponse builds the body and is shared with
 * ValidateModelAttribute, so binding errors and thrown faults have the same shape.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Filters;
using Dorneno.Zgw.Exceptions;

namespace Dorneno.Zgw.Zrc.ActionFilters
{
    /// <summary>
    /// Answers the API's faults as JSON: BadRequestException 400, NotFoundException 404,
    /// ForbiddenException 403, any other fault (MappingNotFoundException too) 500.
    /// </summary>
    public class ExceptionFilterAttribute : System.Web.Http.Filters.ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext context)
        {
            // An AggregateException is unwrapped to its innermost fault, so the inner type, not
            // the wrapper, picks the status.
            Exception ex = context.Exception is AggregateException ? context.Exception.GetBaseException() : context.Exception;
            // An HttpResponseException already carries its own response, so it is not replaced
            // here.
            if (ex is HttpResponseException)
                return;
            context.Response = CreateErrorResponse(context.Request, StatusCodeOf(ex), ex.Message);
        }

        public static HttpStatusCode StatusCodeOf(Exception ex)
        {
            if (ex is BadRequestException) return HttpStatusCode.BadRequest;
            if (ex is NotFoundException) return HttpStatusCode.NotFound;
            if (ex is ForbiddenException) return HttpStatusCode.Forbidden;
            return HttpStatusCode.InternalServerError;
        }

        /// <summary>The error body: status, title and detail (the message).</summary>
        public static HttpResponseMessage CreateErrorResponse(HttpRequestMessage request, HttpStatusCode status, string detail)
        {
            // Example: NotFound with message m gives { status: 404, title: "NotFound", detail: m
            // }, since title is the enum member's name.
            return request.CreateResponse(status, new { status = (int)status, title = status.ToString(), detail });
        }
    }
}
