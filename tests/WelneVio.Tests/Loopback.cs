/*
 * Runs a local HTTP server for tests. The constructor picks a free loopback port, starts an
 * HttpListener on it, and starts a background thread that serves one request at a time. Each body
 * is gunzipped when so flagged, parsed as JSON and stored with its path under a lock. Tests read
 * Count before acting, then fetch or poll the messages added since that point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace WelneVio.Tests
{
    /// <summary>
    /// A loopback HTTP endpoint that records each JSON message posted to it and answers with <see cref="Status"/>.
    /// </summary>
    public sealed class Loopback : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Path, JsonElement Body)> _received = new List<(string, JsonElement)>();

        public Loopback()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped so the HttpListener can
            // bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;

        public int Count
        {
            get { lock (_received) return _received.Count; }
        }

        /// <summary>The messages received at the path since the given count, whose body matches.</summary>
        public List<JsonElement> Since(int start, string path, Func<JsonElement, bool> match = null)
        {
            // start indexes arrival order, so a Count taken before an action excludes every
            // earlier message.
            lock (_received)
                return _received.Skip(start).Where(x => x.Path == path && (match == null || match(x.Body))).Select(x => x.Body).ToList();
        }

        /// <summary>Waits (at most 15 s) until at least <paramref name="count"/> such messages arrived, and returns them.</summary>
        public List<JsonElement> WaitFor(int start, string path, Func<JsonElement, bool> match = null, int count = 1)
        {
            var deadline = DateTime.UtcNow.AddSeconds(15);
            // Polls every 100 ms; on timeout it still returns whatever matched, possibly fewer
            // than count, leaving the check to the caller.
            while (Since(start, path, match).Count < count && DateTime.UtcNow < deadline)
                Thread.Sleep(100);
            return Since(start, path, match);
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Dispose closes the listener, which makes GetContext throw and ends this thread.
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }

                Stream body = context.Request.InputStream;
                if (context.Request.Headers["Content-Encoding"] == "gzip")
                    body = new GZipStream(body, CompressionMode.Decompress);
                // The root element is cloned because the document's memory is released once it is
                // disposed.
                using (var document = JsonDocument.Parse(body))
                    lock (_received)
                        _received.Add((context.Request.Url.AbsolutePath, document.RootElement.Clone()));
                // Status is read per request, so a test may change it between messages.
                context.Response.StatusCode = (int)Status;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
