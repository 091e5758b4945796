/*
 * Records page, orientation and session activity and forwards each as a call to every reporting
 * stream in ReportingStreams. The explicit ISessionApi members are async void wrappers around the
 * public Task methods, so callers of that interface cannot await them or see their exceptions.
 * Each public method runs its stream calls through AsParallelTasks and awaits them.
 * AggregateException is passed to HandleAggregateException together with the method's name.
 * Entering a page and changing orientation also update the shared BackingStore before the streams
 * are called.
 */
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelneVio.Clients.Composite
{
      internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
      {
          /// <summary>
          /// A null page is dropped here before any state changes, but calling EnterPageAsync
          /// directly skips this check.
          /// </summary>
          async void ISessionApi.EnterPage(string page)
          {
              if (page == null) return;
              await EnterPageAsync(page).ConfigureAwait(false);
          }

          public async Task EnterPageAsync(string page)
          {
              try
              {
                  // Stored before the fan-out, so the page name stays updated even if a stream
                  // then fails.
                  BackingStore.CurrentPageName = page; //set the current page
                  await ReportingStreams.AsParallelTasks(x => x.EnterPage(page)).ConfigureAwait(false);
              }
              catch (AggregateException e)
              {
                  // The string names the failing operation, and exceptions of other types are not
                  // caught here.
                  HandleAggregateException("EnterPageAsync", e);
              }
          }

          /// <summary>
          /// Null pages are ignored, as with EnterPage.
          /// </summary>
          async void ISessionApi.ExitPage(string page)
          {
              if (page == null) return;
              await ExitPageAsync(page).ConfigureAwait(false);
          }

          public async Task ExitPageAsync(string page)
          {
              try
              {
                  await ReportingStreams.AsParallelTasks(x => x.ExitPage(page)).ConfigureAwait(false);
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("ExitPageAsync", e);
              }
          }

          async void ISessionApi.OrientationChanged(string page, DeviceOrientation orientation)
          {
              await OrientationChangedAsync(page, orientation).ConfigureAwait(false);
          }

          public async Task OrientationChangedAsync(string page, DeviceOrientation orientation)
          {
              try
              {
                  // Both values are written before the streams run, so they persist even when
                  // reporting throws.
                  BackingStore.CurrentPageName = page; //set the current page
                  BackingStore.DeviceOrientation = orientation; //set the orientation of the page
                  await ReportingStreams.AsParallelTasks(x => x.OrientationChanged(page, orientation));
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("OrientationChangedAsync", e);
              }
          }

          async void ISessionApi.SessionEvent(string eventName)
          {
              if (eventName == null) return;
              await SessionEventAsync(eventName).ConfigureAwait(false);
          }

          /// <summary>
          /// Only the event name is checked, so a null parameters dictionary is passed on to the
          /// streams unchanged.
          /// </summary>
          async void ISessionApi.SessionEvent(string eventName, IDictionary<string, string> parameters)
          {
              if (eventName == null) return;
              await SessionEventAsync(eventName, parameters).ConfigureAwait(false);
          }

          async void ISessionApi.StartSession()
          {
              await StartSessionAsync().ConfigureAwait(false);
          }

          /// <summary>
          /// Every stream gets the same dictionary instance.
          /// </summary>
          public async Task SessionEventAsync(string eventName, IDictionary<string, string> parameters)
          {
              try
              {
                  await ReportingStreams.AsParallelTasks(x => x.SessionEvent(eventName, parameters)).ConfigureAwait(false);
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("SessionEventAsync", e);
              }
          }

          public async Task SessionEventAsync(string eventName)
          {
              try
              {
                  await ReportingStreams.AsParallelTasks(x => x.SessionEvent(eventName)).ConfigureAwait(false);
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("SessionEventAsync", e);
              }
          }
      }
}
