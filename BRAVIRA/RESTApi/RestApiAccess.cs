/*
 * Wraps the iDoklad SDK for invoice export. Each constructor builds a DokladApi whose context
 * passes API results to HandleApiResult. The public methods page, filter and batch SDK calls, and
 * Mapper turns their results into DTOs. A 402 status becomes a PaymentRequiredException. Only
 * GetCurrentUserAgendasAsync catches it here, raising the shared observer and returning null.
 */
using AutoMapper;
using BRAVIRA.Configuration;
using BRAVIRA.Enums;
using BRAVIRA.RESTApi.Authorization;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Exceptions;
using IdokladSdk;
using IdokladSdk.Enums;
using IdokladSdk.Models.Batch;
using IdokladSdk.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public sealed partial class RestApiAccess : IRestApiAccess
    {
        private const string ApplicationName = "iDoklad2Pohoda";
        /// <summary>
        /// Page size passed for every invoice page request.
        /// </summary>
        private const int DefaultPageSize = 20;
        /// <summary>
        /// Maximum number of ids sent in one batch update call.
        /// </summary>
        private const int BatchSize = 50;

        private readonly DokladApi api;

        public RestApiAccess(IApiAuthorization apiAuthorization, string version, IMapper mapper)
        {
            // Credentials are taken once here, so for authorization-code auth the thread's code
            // slot must be set before construction.
            var credentials = apiAuthorization.GetCredentials();
            // In test mode an explicit DokladConfiguration is built from the test URLs; otherwise
            // ApiContext is created without one.
            if (ApiConfigurationProvider.UseConfigurationForTest)
            {
                var apiConfiguration = ApiConfigurationProvider.GetConfiguration();
                var configuration = new DokladConfiguration(apiConfiguration.ApiUrl, apiConfiguration.IdentityServerTokenUrl);
                var ctx = new ApiContext(ApplicationName, version, credentials, configuration)
                {
                    ApiResultHandler = HandleApiResult
                };
                api = new DokladApi(ctx);
            }
            else
            {
                var ctx = new ApiContext(ApplicationName, version, credentials)
                {
                    ApiResultHandler = HandleApiResult
                };
                api = new DokladApi(ctx);
            }
            Mapper = mapper;
        }

        /// <summary>
        /// The caller supplies the configuration directly, and the test flag is not consulted.
        /// </summary>
        public RestApiAccess(IApiAuthorization apiAuthorization, string version, DokladConfiguration configuration, IMapper mapper)
        {
            var credentials = apiAuthorization.GetCredentials();
            var ctx = new ApiContext(ApplicationName, version, credentials, configuration)
            {
                ApiResultHandler = HandleApiResult
            };
            api = new DokladApi(ctx);
            Mapper = mapper;
        }

        public IMapper Mapper { get; set; }

        public async Task<AgendaDTO> GetCurrentUserAgendasAsync()
        {
            try
            {
                var result = await api.AccountClient.Agendas.Current()
                    .GetAsync()
                    .ConfigureAwait(false);

                return Mapper.Map<AgendaDTO>(result.Data);
            }
            catch (PaymentRequiredException)
            {
                // The PaymentRequiredException thrown by HandleApiResult is absorbed here:
                // subscribers are notified and the caller gets null instead of an agenda.
                Observer.PaymentRequiredObserver.Instance.OnShowPaymentRequired(new EventArgs());
                return null;
            }
        }

        public async Task<List<IssuedInvoiceDTO>> GetAllInvoicesExpandedAsync(DateTime startTime, DateTime endTime)
        {
            // The first request also returns totalPages; the remaining pages are then fetched one
            // at a time in order and appended, e.g. totalPages 3 loads pages 2 and 3.
            var (totalPages, invoices) = await GetAllInvoicesExpandedAsync(DefaultPageSize, 1, startTime, endTime)
                .ConfigureAwait(false);

            for (int i = 1; i < totalPages; i++)
            {
                var (_, additionalPageInvoices) = await GetAllInvoicesExpandedAsync(DefaultPageSize, i + 1, startTime, endTime)
                    .ConfigureAwait(false);

                invoices.AddRange(additionalPageInvoices);
            }

            return invoices;
        }

        public async Task<int> GetInvoicesCountInSeasonAsync(DateTime? startDate, DateTime? endDate)
        {
            // Counts only invoices that are not yet exported. Each optional date bound is
            // inclusive and is added only when a value is given.
            var request = api.IssuedInvoiceClient.List()
                .Filter(x => x.Exported.IsEqual(ExportedState.NotExported));

            if (startDate.HasValue)
                request.Filter(x => x.DateOfIssue.IsGreaterThanOrEqual(startDate.Value));

            if (endDate.HasValue)
                request.Filter(x => x.DateOfIssue.IsLowerThanOrEqual(endDate.Value));

            // Only Id is requested, since just TotalItems is used.
            var result = await request.GetAsync(x => x.Id)
                .ConfigureAwait(false);

            return result.Data.TotalItems;
        }

        public async Task<ContactDTO> GetAgendaContactAsync()
        {
            // This is the same current-agenda call as GetCurrentUserAgendasAsync, but its result
            // is mapped to a contact and PaymentRequiredException is not caught.
            var result = await api.AccountClient.Agendas.Current()
                .GetAsync()
                .ConfigureAwait(false);

            return Mapper.Map<ContactDTO>(result.Data);
        }

        public async Task<bool> UpdateExportedFlagAsync(ExportedStateEnum exportedState, IEnumerable<int> invoiceIds)
        {
            // For empty input it returns false without calling the API.
            if (!invoiceIds.Any())
                return false;

            var responses = new List<BatchResultType>();

            // For example, 120 ids give 3 iterations of 50, 50 and 20; invoiceIds is enumerated
            // again for each slice.
            var iterations = Helpers.BatchHelper.GetIterations(invoiceIds.Count(), BatchSize);

            for (int i = 0; i < iterations; i++)
            {
                var skipCount = i * BatchSize;
                // The ExportedStateEnum value is cast by number to the SDK's ExportedState, so the
                // two enums must keep the same order.
                var updateExportedModels = invoiceIds.Skip(skipCount)
                    .Take(BatchSize)
                    .Select(x => new UpdateExportedModel
                    {
                        EntityType = ExportableEntityType.IssuedInvoice,
                        Exported = (ExportedState)exportedState,
                        Id = x
                    })
                    .ToList();

                // Batches are sent one after another, and a non-Ok status does not stop the later
                // ones.
                var result = await api.BatchClient.UpdateAsync(updateExportedModels)
                    .ConfigureAwait(false);

                responses.Add(result.Status);
            }

            // Returns true only if every batch reported Ok; batches that already succeeded stay
            // applied when another fails.
            var updated = responses.All(x => x == BatchResultType.Ok);

            return updated;
        }

        /// <summary>
        /// A 402 status throws PaymentRequiredException, and every other status passes unchanged.
        /// </summary>
        private void HandleApiResult(ApiResult apiResult)
        {
            var statusCode = apiResult.StatusCode;

            switch (statusCode)
            {
                case HttpStatusCode.PaymentRequired:
                    throw new PaymentRequiredException();

                case HttpStatusCode.OK:
                default:
                    break;
            }
        }
    }
}
