// Stand-in for IdokladSdk's DokladApi: the iDoklad service cannot be reached here, so one agenda and its issued
// invoices are held in memory (IdokladServer) and the calls do their work on them. Every call reports its status
// to the ApiContext's ApiResultHandler; while the agenda's tariff is unpaid, every call answers 402 Payment Required.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IdokladSdk.Authentication;
using IdokladSdk.Enums;
using IdokladSdk.Models.Account;
using IdokladSdk.Models.Batch;
using IdokladSdk.Models.IssuedInvoice;
using IdokladSdk.Response;

namespace IdokladSdk
{
    // The agenda that the stand-in serves; only tests set it, its invoices and the paid mark.
    internal static class IdokladServer
    {
        internal static AgendaGetModel Agenda { get; set; }

        internal static List<IssuedInvoiceGetModel> IssuedInvoices { get; } = new List<IssuedInvoiceGetModel>();

        internal static bool Paid { get; set; }
    }

    public class DokladConfiguration
    {
        public DokladConfiguration() : this("https://api.idoklad.example/v3", "https://identity.idoklad.example/server/connect/token")
        {
        }

        public DokladConfiguration(string apiUrl, string identityServerTokenUrl)
        {
            ApiUrl = new Uri(apiUrl);
            IdentityServerTokenUrl = new Uri(identityServerTokenUrl);
        }

        public Uri ApiUrl { get; }

        public Uri IdentityServerTokenUrl { get; }
    }

    public class ApiContext
    {
        public ApiContext(string appName, string appVersion, IAuthentication authentication)
            : this(appName, appVersion, authentication, new DokladConfiguration())
        {
        }

        /// <summary>
        /// This stub ignores every argument, so no credentials are used and no token is fetched,
        /// whereas the real ApiContext authenticates its requests through the given
        /// IAuthentication.
        /// </summary>
        public ApiContext(string appName, string appVersion, IAuthentication authentication, DokladConfiguration configuration)
        {
        }

        public Action<ApiResult> ApiResultHandler { get; set; }

        internal Task<TResult> SendAsync<TResult>(Func<TResult> answer) where TResult : ApiResult, new()
        {
            // Answers here come from the in-memory IdokladServer without any HTTP request, while
            // the real SDK sends each call to the iDoklad API.
            var result = IdokladServer.Paid ? answer() : new TResult { StatusCode = HttpStatusCode.PaymentRequired };
            ApiResultHandler?.Invoke(result);
            return Task.FromResult(result);
        }

        internal Task<ApiResult<T>> GetAsync<T>(Func<T> find) => SendAsync(() =>
        {
            var data = find();
            return new ApiResult<T> { Data = data, StatusCode = data == null ? HttpStatusCode.NotFound : HttpStatusCode.OK };
        });
    }

    public class DokladApi
    {
        public DokladApi(ApiContext apiContext)
        {
            AccountClient = new AccountClient(apiContext);
            IssuedInvoiceClient = new IssuedInvoiceClient(apiContext);
            BatchClient = new BatchClient(apiContext);
        }

        public AccountClient AccountClient { get; }

        public IssuedInvoiceClient IssuedInvoiceClient { get; }

        public BatchClient BatchClient { get; }
    }

    public class DetailRequest<T>
    {
        private readonly ApiContext context;
        private readonly Func<T> find;

        internal DetailRequest(ApiContext context, Func<T> find)
        {
            this.context = context;
            this.find = find;
        }

        public Task<ApiResult<T>> GetAsync() => context.GetAsync(find);
    }

    public class AccountClient
    {
        internal AccountClient(ApiContext context)
        {
            Agendas = new AgendaClient(context);
        }

        public AgendaClient Agendas { get; }
    }

    public class AgendaClient
    {
        private readonly ApiContext context;

        internal AgendaClient(ApiContext context)
        {
            this.context = context;
        }

        public DetailRequest<AgendaGetModel> Current() => new DetailRequest<AgendaGetModel>(context, () => IdokladServer.Agenda);
    }

    public class IssuedInvoiceClient
    {
        private readonly ApiContext context;

        internal IssuedInvoiceClient(ApiContext context)
        {
            this.context = context;
        }

        public IssuedInvoiceListRequest List() => new IssuedInvoiceListRequest(context);

        public DetailRequest<IssuedInvoiceGetModel> Detail(int id) =>
            new DetailRequest<IssuedInvoiceGetModel>(context, () => IdokladServer.IssuedInvoices.FirstOrDefault(x => x.Id == id));
    }

    public class FilterItem<T> where T : IComparable
    {
        private readonly Func<IssuedInvoiceListGetModel, T> value;

        internal FilterItem(Func<IssuedInvoiceListGetModel, T> value)
        {
            this.value = value;
        }

        public Func<IssuedInvoiceListGetModel, bool> IsEqual(T other) => x => value(x).CompareTo(other) == 0;

        public Func<IssuedInvoiceListGetModel, bool> IsGreaterThanOrEqual(T other) => x => value(x).CompareTo(other) >= 0;

        public Func<IssuedInvoiceListGetModel, bool> IsLowerThanOrEqual(T other) => x => value(x).CompareTo(other) <= 0;
    }

    public class IssuedInvoiceFilter
    {
        public FilterItem<ExportedState> Exported { get; } = new FilterItem<ExportedState>(x => x.Exported);

        public FilterItem<DateTime> DateOfIssue { get; } = new FilterItem<DateTime>(x => x.DateOfIssue);
    }

    public class IssuedInvoiceListRequest
    {
        private readonly ApiContext context;
        private readonly List<Func<IssuedInvoiceListGetModel, bool>> filters = new List<Func<IssuedInvoiceListGetModel, bool>>();
        private int page = 1;
        private int pageSize = 20;

        internal IssuedInvoiceListRequest(ApiContext context)
        {
            this.context = context;
        }

        public IssuedInvoiceListRequest Filter(Func<IssuedInvoiceFilter, Func<IssuedInvoiceListGetModel, bool>> filter)
        {
            filters.Add(filter(new IssuedInvoiceFilter()));
            return this;
        }

        public IssuedInvoiceListRequest Page(int page)
        {
            this.page = page;
            return this;
        }

        public IssuedInvoiceListRequest PageSize(int pageSize)
        {
            this.pageSize = pageSize;
            return this;
        }

        public Task<ApiResult<Page<TResult>>> GetAsync<TResult>(Func<IssuedInvoiceListGetModel, TResult> selector) => context.GetAsync(() =>
        {
            var found = IdokladServer.IssuedInvoices.Where(x => filters.All(filter => filter(x))).OrderBy(x => x.Id).ToList();
            return new Page<TResult>
            {
                Items = found.Skip((page - 1) * pageSize).Take(pageSize).Select(selector).ToList(),
                TotalItems = found.Count,
                TotalPages = (found.Count + pageSize - 1) / pageSize
            };
        });
    }

    public class BatchClient
    {
        private readonly ApiContext context;

        internal BatchClient(ApiContext context)
        {
            this.context = context;
        }

        public Task<ApiBatchResult> UpdateAsync(List<UpdateExportedModel> models) => context.SendAsync(() =>
        {
            var updated = 0;
            foreach (var model in models)
            {
                var invoice = IdokladServer.IssuedInvoices.FirstOrDefault(x => x.Id == model.Id);
                if (invoice != null)
                {
                    invoice.Exported = model.Exported;
                    updated++;
                }
            }

            return new ApiBatchResult { StatusCode = HttpStatusCode.OK, Status = updated == models.Count ? BatchResultType.Ok : BatchResultType.Failure };
        });
    }
}
