namespace WelneVio
{
    /// <summary>
    /// Describes a completed conversion from trial to full version.
    /// </summary>
    public sealed class TrialConversion
    {
    }
}
