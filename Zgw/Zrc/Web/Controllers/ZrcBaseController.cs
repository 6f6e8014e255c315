using Dorneno.Zgw.Base.Controllers;
using Dorneno.Zgw.Zrc.ActionFilters;
using Dorneno.Zgw.Zrc.Services;

namespace Dorneno.Zgw.Zrc.Web.Controllers
{
    /// <summary>
    /// Registratiecomponent <br>
    /// - Objecten: https://github.com/VNG-Realisatie/gemma-zaken#441-resultaat <br>
    /// </summary>
    [ValidateModel]
    [ExceptionFilter]
    public class ZrcBaseController : BaseController
    { }
}
