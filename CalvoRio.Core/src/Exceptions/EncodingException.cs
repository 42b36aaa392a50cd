/*
 * Exception whose message names an encoding reported as invalid.
 */
using System;

namespace CalvoRio.Core.Exceptions
{
    public class EncodingException : Exception
    {
        public EncodingException(string encodingName) : base("Invalid encoding: " + encodingName)
        {

        }
    }
}
