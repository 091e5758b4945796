/*
 * Result of one API send: a success flag, the HTTP status and the OutboundMessage involved.
 */
namespace WelneVio.Internals.Networking
{
    internal class ApiResponse
    {
        public bool IsSuccess { get; set; }

        public int HttpStatus { get; set; }

        public OutboundMessage Message { get; set; }
    }
}
