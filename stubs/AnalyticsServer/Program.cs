// A stand-in for the WelneVio analytics service (https://api.analytics.example), for local runs only.
// Usage: AnalyticsServer PORT. Listens on http://127.0.0.1:PORT/, accepts the SDK's JSON POSTs (gzip or not),
// answers 200 to JSON for a known endpoint, 404 to an unknown path, 400 to a body that is not JSON,
// and prints "<path> <body>" for each message received.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;

static class Program
{
    static readonly string[] Endpoints =
    {
        "/api/v2/session", "/api/v2/session/end", "/api/v2/session/event",
        "/api/v2/log", "/api/v2/commerce", "/api/v2/user/optout"
    };

    static void Main(string[] args)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
        listener.Start();
        Console.Error.WriteLine("AnalyticsServer listening on http://127.0.0.1:" + args[0] + "/");
        while (true)
        {
            var context = listener.GetContext();
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            string body = "";
            int status;
            try
            {
                Stream input = request.InputStream;
                if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
                    input = new GZipStream(input, CompressionMode.Decompress);
                using (var reader = new StreamReader(input, Encoding.UTF8))
                    body = reader.ReadToEnd();
                if (request.HttpMethod != "POST" || Array.IndexOf(Endpoints, path) < 0)
                    status = 404;
                else
                {
                    using (JsonDocument.Parse(body)) { }
                    status = 200;
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidDataException)
            {
                status = 400;
            }
            Console.WriteLine(path + " " + body.Replace("\r", "").Replace("\n", " "));
            Console.Out.Flush();
            context.Response.StatusCode = status;
            context.Response.Close();
        }
    }
}
