/*
 * Contract for the export API layer: looking up the agenda and its contact, retrieving invoices
 * over a date range, counting unexported invoices and setting exported state in bulk. Mapper
 * converts SDK models to DTOs.
 */
using AutoMapper;
using BRAVIRA.Enums;
using Doklad.PCL.DAL.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public interface IRestApiAccess
    {
        IMapper Mapper { get; set; }

        Task<AgendaDTO> GetCurrentUserAgendasAsync();

        Task<List<IssuedInvoiceDTO>> GetAllInvoicesExpandedAsync(DateTime startTime, DateTime endTime);

        Task<int> GetInvoicesCountInSeasonAsync(DateTime? startDate, DateTime? endDate);

        Task<ContactDTO> GetAgendaContactAsync();

        Task<bool> UpdateExportedFlagAsync(ExportedStateEnum exportedState, IEnumerable<int> invoiceIds);
    }
}
