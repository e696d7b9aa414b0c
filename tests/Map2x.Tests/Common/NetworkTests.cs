/*
 * Checks that HttpRouter sends an endpoint's HTTP method and form-encoded body parameters by
 * pointing it at an HttpListener on a free loopback port. The test accepts the one request and
 * reads its body before answering. FreePort chooses the port, and the nested EndPoint carries the
 * URI, method and task into the router.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Common.Network;
using Xunit;

namespace Map2x.Tests.Common
{
    public class NetworkTests
    {
        /// <summary>
        /// A POST endpoint with body parameters, against a listener on this machine.
        /// </summary>
        [Fact]
        public void HttpRouterSendsTheEndpointsMethodAndBody()
        {
            var port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://localhost:{port}/");
                listener.Start();
                var endpoint = new EndPoint(new Uri($"http://localhost:{port}/streets"), HttpMethod.Post,
                    new HttpTask(bodyParameters: new Dictionary<string, string> { { "street", "Main" }, { "city", "Ulm" } }));

                // The request is started before GetContext, because GetContext blocks until a
                // request arrives and would wait forever if the router had not sent one yet.
                var responseTask = new HttpRouter().RequestAsync(endpoint);
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();
                context.Response.Close();
                // The response is closed first so that the pending request can complete; Wait then
                // surfaces any exception the router threw.
                responseTask.Wait();

                Assert.Equal("POST", context.Request.HttpMethod);
                // The expected body joins the two parameters in the order they were added to the
                // dictionary.
                Assert.Equal("street=Main&city=Ulm", body);
            }
        }

        private static int FreePort()
        {
            // Binding port 0 lets the operating system pick an unused loopback port. Stopping the
            // probe frees that port for the HttpListener prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private class EndPoint : IEndPoint
        {
            public EndPoint(Uri baseURI, HttpMethod httpMethod, HttpTask task)
            {
                BaseURI = baseURI;
                HttpMethod = httpMethod;
                Task = task;
            }

            public Uri BaseURI { get; }
            public HttpMethod HttpMethod { get; }
            public HttpTask Task { get; }
            /// <summary>
            /// The endpoint supplies no extra headers.
            /// </summary>
            public Dictionary<string, string> Headers => null;
        }
    }
}
