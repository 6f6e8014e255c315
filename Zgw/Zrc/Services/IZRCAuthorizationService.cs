/*
 * Declares the authorization checks the case registration API runs before acting on cases, their
 * properties, statuses, results and case-document links. It also declares the lookup of the case
 * types the caller may list. Checks take a case UUID, a case URL or a case-type URL, and several
 * return nothing instead of a task.
 */
using Dorneno.Zgw.Base.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorneno.Zgw.Zrc.Services
{
    public interface IZRCAuthorizationService : IBaseApiService
    {
        Task AuthorizeCaseCreateAsync(string typeUrl);
        void AuthorizeCaseReadAsync(Guid uuid);
        void AuthorizeCaseCustomPropertyReadAsync(Guid uuid);
        void AuthorizeCaseCustomPropertyCreateAsync(Uri caseUri);
        void AuthorizeStatusReadAsync(Guid uuid);
        void AuthorizeResultReadAsync(Guid uuid);
        /// <summary>
        /// When checkCaseCreateClaim is true, the case-create claim is added to the accepted update
        /// claims for a case that is not yet processed.
        /// </summary>
        void AuthorizeCaseUpdateAsync(Guid uuid, bool checkCaseCreateClaim = false);
        void AuthorizeCaseDeleteAsync(Guid uuid);
        Task AuthorizeCaseListAsync(Uri zaakTypeUrl);
        Task<IList<Uri>> GetAuthorizedCaseTypesListAsync();
        void AuthorizeResultUpdateAsync(string zaakUri);
        void AuthorizeStatusUpdateAsync(string zaakUri);
        void AuthorizeCaseReadAsync(Uri caseUrl);
        void AuthorizeLinkCaseToCaseDocumentCreateAsync(Uri caseUrl);
        void AuthorizeLinkCaseToCaseDocumentUpdateAsync(Uri caseUrl);
    }
}
