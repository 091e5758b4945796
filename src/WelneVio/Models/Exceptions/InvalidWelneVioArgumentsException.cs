/*
 * Exception type for invalid arguments that records the failing method's name.
 */
using System;

namespace WelneVio.Models.Exceptions
{
    internal class InvalidWelneVioArgumentsException : Exception
    {
        public InvalidWelneVioArgumentsException(string message, string methodName) : base(message)
        {
            // Source is overwritten with the method name passed in.
            Source = methodName;
        }
    }
}
