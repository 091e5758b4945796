namespace WelneVio
{
    /// <summary>
    /// The Windows Runtime instance interface of <see cref="AnalyticsClient"/>: the class has no instance members.
    /// </summary>
    internal interface IAnalyticClientClass
    {
    }

    /// <summary>
    /// The Windows Runtime static interface of <see cref="AnalyticsClient"/>, named by its StaticAttribute.
    /// </summary>
    internal interface IAnalyticClientStatic
    {
    }
}
