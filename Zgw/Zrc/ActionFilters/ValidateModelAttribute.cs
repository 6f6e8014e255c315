/*
 * Stops an action before it runs when model binding failed, answering 400 with a body built by
 * ExceptionFilterAttribute.CreateErrorResponse.
 */
using System.Linq;
using System.Net;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Dorneno.Zgw.Zrc.ActionFilters
{
    /// <summary>Answers 400 with the binding errors when the request's body or parameters do not bind.</summary>
    public class ValidateModelAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (actionContext.ModelState.IsValid)
                return;
            // Each error becomes "key: message", using the exception's message when the error text
            // is empty, and all errors are joined with spaces.
            string detail = string.Join(" ", actionContext.ModelState.SelectMany(kv => kv.Value.Errors.Select(e => kv.Key + ": " + (e.ErrorMessage.Length > 0 ? e.ErrorMessage : e.Exception?.Message))));
            actionContext.Response = ExceptionFilterAttribute.CreateErrorResponse(actionContext.Request, HttpStatusCode.BadRequest, detail);
        }
    }
}
