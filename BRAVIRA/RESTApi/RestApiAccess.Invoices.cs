/*
 * Fetches one page of issued invoices that are not yet exported and whose issue date lies between
 * startTime and endTime. It then loads each one's detail and maps it to IssuedInvoiceDTO. The list
 * request asks only for ids, so each invoice costs one more detail request, and these are awaited
 * one after another. The page's total page count is returned with the list so that a caller can
 * ask for the remaining pages.
 */
using Doklad.PCL.DAL.Models;
using IdokladSdk.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public sealed partial class RestApiAccess
    {
        private async Task<(int totalPages, List<IssuedInvoiceDTO> invoices)> GetAllInvoicesExpandedAsync(int pageSize, int page, DateTime startTime, DateTime endTime)
        {
            var result = await api.IssuedInvoiceClient.List()
                .Filter(x => x.Exported.IsEqual(ExportedState.NotExported))
                .Filter(x => x.DateOfIssue.IsGreaterThanOrEqual(startTime))
                .Filter(x => x.DateOfIssue.IsLowerThanOrEqual(endTime))
                .Page(page)
                .PageSize(pageSize)
                .GetAsync(x => x.Id)
                .ConfigureAwait(false);

            var invoices = new List<IssuedInvoiceDTO>();
            foreach (var id in result.Data.Items)
            {
                var detail = await api.IssuedInvoiceClient.Detail(id)
                    .GetAsync()
                    .ConfigureAwait(false);

                // Invoices keep the order of the ids in the page, and Mapper needs a map from the
                // detail model to IssuedInvoiceDTO.
                invoices.Add(Mapper.Map<IssuedInvoiceDTO>(detail.Data));
            }

            return (result.Data.TotalPages, invoices);
        }
    }
}
