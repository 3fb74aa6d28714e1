/*
 * Exception with a fixed message about a PaymentRequired response from the API.
 */
using System;

namespace Doklad.PCL.Shared.Exceptions
{
    public class PaymentRequiredException : Exception
    {
        public PaymentRequiredException() : base("Response from API is PaymentRequired")
        {
        }
    }
}
