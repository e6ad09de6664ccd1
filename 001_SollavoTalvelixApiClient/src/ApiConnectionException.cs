/*
 * Reports connection failures either with a fixed default message wrapping the original exception,
 * or with a caller-supplied message and no inner exception.
 */
using System;

namespace Sollavo.TalvelixApiClient
{
    public class ApiConnectionException : System.Exception
    {
        private const string DEFAULT_MESSAGE = "An error occurred while connecting to the Caldera server.";

        public ApiConnectionException(System.Exception innerException) : base(ApiConnectionException.DEFAULT_MESSAGE, innerException)
        {
        }

        public ApiConnectionException(string message)
            : base(message)
        {
        }
    }
}
