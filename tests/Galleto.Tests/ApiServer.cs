/*
 * Serves canned JSON replies over HTTP on a free loopback port so a test can point the client at
 * it and then inspect what arrived. The constructor finds a port by briefly binding a TcpListener
 * to port 0, starts the HttpListener on it and starts a background thread running Serve. Serve
 * handles one request at a time: it answers from the reply table and only then queues the request
 * in Requests, so a test's Take returns only after the exchange has finished. Replies should be
 * set before the client sends. Dispose closes the listener, which ends the serving loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Galleto.Tests
{
    /// <summary>
    /// A stand-in for the product API on this machine's loopback: answers each "METHOD /path" with
    /// the JSON it was given (404 otherwise) and keeps the requests it got.
    /// </summary>
    public sealed class ApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _replies = new Dictionary<string, string>();

        public ApiServer()
        {
            // Port 0 lets the system choose a free port; the probe is stopped so that the
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener prefixes must end in a slash, and the same string serves as the base
            // URL handed to the client.
            BaseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseUrl { get; }

        public BlockingCollection<Request> Requests { get; } = new BlockingCollection<Request>();

        /// <summary>
        /// The key is the method, one space and the absolute path, for example "GET /api/user";
        /// setting the same key again replaces its reply.
        /// </summary>
        public void Reply(string methodAndPath, string json) => _replies[methodAndPath] = json;

        public void Dispose() => _listener.Close();

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
                {
                    return;
                }

                // AbsolutePath leaves out any query string, so "/api/folders?page=2" still matches
                // the key "GET /api/folders".
                var request = new Request(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath,
                    context.Request.Headers["Authorization"],
                    new StreamReader(context.Request.InputStream).ReadToEnd());

                if (_replies.TryGetValue(request.MethodAndPath, out var json))
                {
                    var body = Encoding.UTF8.GetBytes(json);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    // Unknown requests get a 404 with an empty body.
                    context.Response.StatusCode = 404;
                }

                context.Response.Close();
                // The request is queued after the response is closed, so a test taking it knows
                // the client has its answer.
                Requests.Add(request);
            }
        }

        public class Request
        {
            public Request(string methodAndPath, string authorization, string body)
            {
                MethodAndPath = methodAndPath;
                Authorization = authorization;
                Body = body;
            }

            public string MethodAndPath { get; }
            public string Authorization { get; }
            public string Body { get; }
        }
    }
}
