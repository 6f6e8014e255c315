using Dorneno.DornenoApp;

namespace Dorneno.Zgw.Base.Services
{
    /// <summary>A service that is started from a controller's request context before its first use.</summary>
    public interface IBaseApiService
    {
        /// <summary>Null until InitServiceFromController has run.</summary>
        App App { get; }
        void InitServiceFromController(ServiceContext serviceContext);
    }
}
