/*
 * A process-wide singleton that broadcasts a payment-required signal. RestApiAccess and
 * RestApiInterceptor call OnShowPaymentRequired, and subscribers attach through
 * ShowPaymentRequired, whose add and remove are serialized by a lock.
 */
using System;
using System.Runtime.CompilerServices;

namespace BRAVIRA.Observer
{
    public class PaymentRequiredObserver
    {
        public event Action<object, EventArgs> ShowPaymentRequired
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _showPaymentRequired += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _showPaymentRequired -= value;
            }
        }
        private Action<object, EventArgs> _showPaymentRequired;

        public void OnShowPaymentRequired(EventArgs e)
        {
            // With no subscribers this does nothing, and the sender is always the observer itself.
            _showPaymentRequired?.Invoke(this, e);
        }

        public static PaymentRequiredObserver Instance { get; } = new PaymentRequiredObserver();
    }
}
