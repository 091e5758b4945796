namespace WelneVio
{
    /// <summary>
    /// A single log entry sent to the WelneVio catalog.
    /// </summary>
    public sealed partial class MKLog
    {
    }
}
