/*
 * A Castle DynamicProxy interceptor for methods returning Task<T>. Intercept reads T from the
 * return type and calls InterceptAsync<T> by reflection, which runs the call and blocks until its
 * task finishes. On an ApplicationException the message is traced, the return value becomes a
 * completed non-generic Task, and a payment-required inner message raises the shared observer.
 */
using Castle.DynamicProxy;
using BRAVIRA.Observer;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public class RestApiInterceptor : IInterceptor
    {
        public static PaymentRequiredObserver PaymentRequiredObserver { get; set; }

        public void Intercept(IInvocation invocation)
        {
            // Only a method with a generic return type has an argument at index 0.
            Type genericType = invocation.Method.ReturnType.GetGenericArguments()[0];
            var task = GetType()?.GetMethod("InterceptAsync")?.MakeGenericMethod(genericType);

            if (task == null)
                return;

            task.Invoke(this, new object[] { invocation });
        }

        public void InterceptAsync<T>(IInvocation invocation)
        {
            try
            {
                // Wait turns the asynchronous call into a blocking one on the calling thread.
                invocation.Proceed();
                ((Task<T>)invocation.ReturnValue).Wait();
            }
            catch (ApplicationException ex)
            {
                Trace.Write(ex.Message);
                invocation.ReturnValue = Task.CompletedTask;

                // Matched by the exact text of the inner exception's message.
                if (ex.InnerException?.Message == "Response from API is PaymentRequired")
                {
                    PaymentRequiredObserver = PaymentRequiredObserver.Instance;
                    PaymentRequiredObserver?.OnShowPaymentRequired(new EventArgs());
                }
            }
        }
    }
}
