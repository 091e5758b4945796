/*
 * Converts a .NET exception, together with its whole chain of inner exceptions, into one
 * MKException. The outer exception fills the structured fields. Each inner exception is then
 * appended in turn as a labelled text block to the StackTrace string.
 */
using System;
using WelneVio.Models.Common;

namespace WelneVio.Internals
{
    /// <summary>
    /// Handles mapping the underlying .NET Exception to the MK Exception objects
    /// </summary>
    internal static class ExceptionHelper
    {
        public static MKException MapException(this Exception ex)
        {
            if (ex != null)
            {
                // Fields are copied as they stand: HResult becomes its decimal string in
                // ErrorCode, HelpLink goes to ErrorDescription and Source goes to LineNumber.
                var mkEx = new MKException() { ErrorMessage = ex.Message, StackTrace = ex.StackTrace, ErrorType = ex.GetType().Name, ErrorCode = ex.HResult.ToString(), ErrorDescription = ex.HelpLink, LineNumber = ex.Source };
                if(ex.InnerException != null)
                    return MapException(mkEx, ex.InnerException);

                return mkEx;
            }
            return null;
        }

        /// <summary>
        /// Recurses once per inner exception. For an exception with two nested inners, the result's
        /// StackTrace holds the outer trace followed by two INNER EXCEPTION blocks, outermost
        /// first. If either argument is null, the first argument is returned unchanged.
        /// </summary>
        public static MKException MapException(MKException mkException, Exception ex)
        {
            if (ex != null && mkException != null)
            {
                if(mkException.StackTrace == null) { mkException.StackTrace = string.Empty; }
                mkException.StackTrace += string.Format("{0}----- INNER EXCEPTION ------{0}", Environment.NewLine);
                mkException.StackTrace += string.Format("Message: {0} {1}", ex.Message ?? "Unknown", Environment.NewLine);
                mkException.StackTrace += string.Format("Source: {0} {1}", ex.Source ?? "Unknown", Environment.NewLine);
                mkException.StackTrace += string.Format("StackTrace: {0} {1}", ex.StackTrace ?? "Unknown", Environment.NewLine);
                mkException.StackTrace += string.Format("HResult: {0} {1}", ex.HResult.ToString(), Environment.NewLine);
                mkException.StackTrace += string.Format("HelpLink: {0} {1}", ex.HelpLink ?? "Unknown", Environment.NewLine);
                if (ex.InnerException != null)
                    return MapException(mkException, ex.InnerException);

                return mkException;
            }
            return mkException;
        }
    }
}
