// Stand-in for the real tracking service, which can't be had here: it takes what Tracker posts
// to "{TrackerApiUrl}/TrackEvent", prints each event as one line and keeps it for the tests.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace TrackingServiceStub
{
    /// <summary>
    /// Listens on a base address: POST {base}TrackEvent with a JSON body is printed and answered
    /// 200 OK, a body that is not JSON 400 Bad Request, any other method or path 404 Not Found.
    /// </summary>
    public class TrackingService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _trackEventPath;

        /// <summary>
        /// Each event received, as the one line printed for it, oldest first.
        /// </summary>
        public ConcurrentQueue<string> Received { get; } = new ConcurrentQueue<string>();

        /// <param name="baseAddress">An HttpListener prefix, ending with "/".</param>
        public TrackingService(string baseAddress)
        {
            _trackEventPath = new Uri(new Uri(baseAddress), "TrackEvent").AbsolutePath;
            _listener.Prefixes.Add(baseAddress);
            _listener.Start();
            Task.Run(Listen);
        }

        public static void Main(string[] args)
        {
            var baseAddress = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using (new TrackingService(baseAddress))
            {
                Console.WriteLine($"Tracking service stand-in on {baseAddress}; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                context.Response.StatusCode = (int)Handle(context.Request);
                context.Response.Close();
            }
        }

        private HttpStatusCode Handle(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath != _trackEventPath)
            {
                return HttpStatusCode.NotFound;
            }

            string line;
            try
            {
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                using (var document = JsonDocument.Parse(reader.ReadToEnd()))
                {
                    line = JsonSerializer.Serialize(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return HttpStatusCode.BadRequest;
            }

            Console.WriteLine(line);
            Received.Enqueue(line);
            return HttpStatusCode.OK;
        }
    }
}
