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
          public async Task EnterPageAsync(string page)
          {
              try
              {
                  BackingStore.CurrentPageName = page; //set the current page
                  await ReportingStreams.AsParallelTasks(x => x.EnterPage(page)).ConfigureAwait(false);
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("EnterPageAsync", e);
              }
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

          public async Task OrientationChangedAsync(string page, DeviceOrientation orientation)
          {
              try
              {
                  BackingStore.CurrentPageName = page; //set the current page
                  BackingStore.DeviceOrientation = orientation; //set the orientation of the page
                  await ReportingStreams.AsParallelTasks(x => x.OrientationChanged(page, orientation));
              }
              catch (AggregateException e)
              {
                  HandleAggregateException("OrientationChangedAsync", e);
              }
          }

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
