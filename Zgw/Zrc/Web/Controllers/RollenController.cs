using System.Dynamic;
using System.Web.Http;
using System.Web.Http.Description;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Zrc.Headers;
using Dorneno.Zgw.Zrc.Interfaces;
using Microsoft.Web.Http;
using Swashbuckle.Swagger.Annotations;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// Rol Controller
    /// </summary>
    public class RollenController : ZrcBaseController, IRolController
    {

        /// <summary>
        /// default constructor for RolController
        /// </summary>
        public RollenController()
        {
        }
    }
}
