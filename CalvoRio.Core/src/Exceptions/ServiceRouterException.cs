/*
 * Exception for service router failures that carries only the message it is given.
 */
using System;

namespace CalvoRio.Core.Exceptions
{
    public class ServiceRouterException : Exception
    {
        public ServiceRouterException(string message) : base(message)
        {

        }
    }
}
