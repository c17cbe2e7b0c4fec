/*
 * Runs a small HTTP server on the loopback interface that answers the routes registered with Add.
 * The constructor picks a free port by briefly binding a TcpListener to port 0 and builds Origin
 * from it. It then starts an HttpListener on that origin and runs Serve in the background. Serve
 * looks up each request's absolute path in the route table. A route's single header line is added
 * to the response, a Location header turns the response into a 302, and unknown paths get a 404.
 * Dispose closes the listener, which makes the pending GetContextAsync throw and ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>Serves the test's pages and files on 127.0.0.1; a path may redirect to another.</summary>
    public sealed class PageServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, (string Type, byte[] Body, string Header)> _routes = new Dictionary<string, (string, byte[], string)>();

        public PageServer()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            Origin = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}";
            socket.Stop();
            _listener.Prefixes.Add(Origin + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public string Origin { get; }

        /// <summary>Serves the body at the path; the header line ("Name: value") is sent with it.</summary>
        public string Add(string path, string type, byte[] body, string header = null)
        {
            _routes[path] = (type, body, header);
            return Origin + path;
        }

        public string Add(string path, string html, string header = null) => Add(path, "text/html", Encoding.UTF8.GetBytes(html), header);

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                var response = context.Response;
                if (_routes.TryGetValue(context.Request.Url.AbsolutePath, out var route))
                {
                    if (route.Header != null)
                        response.Headers.Add(route.Header);
                    if (route.Header?.StartsWith("Location") == true)
                        response.StatusCode = 302;
                    response.ContentType = route.Type;
                    // A null body is sent as an empty one, as the redirect route in the
                    // link-download test needs.
                    await response.OutputStream.WriteAsync(route.Body ?? Array.Empty<byte>());
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
