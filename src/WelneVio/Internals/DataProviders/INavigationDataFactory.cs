/*
 * Exposes one query that returns the current page name as a string.
 */
namespace WelneVio.Internals.DataProviders
{
    internal interface INavigationDataFactory
    {
        string GetCurrentPageName();
    }
}
