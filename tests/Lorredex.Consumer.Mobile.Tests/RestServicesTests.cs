/*
 * Tests the REST helpers by pointing them at a one-shot HTTP listener on a free loopback port.
 * Call starts the listener, runs the helper against its URL, and pairs the helper's result with
 * what the listener recorded about the request it served. Each test then checks what was sent
 * (method, body, bearer header, content type or query string) and how the helper turned the
 * reply's status and text into a value.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Service.Service;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// RestServices, and the payment page request built on it, against a listener on 127.0.0.1 that
    /// records each request and answers as told.
    /// </summary>
    public class RestServicesTests
    {
        /// <summary>
        /// The parts of one received request that the tests check; Query holds the query string as
        /// the listener decoded it.
        /// </summary>
        private sealed class Seen { public string Method, Body, Auth, ContentType; public System.Collections.Specialized.NameValueCollection Query; }

        private static async Task<(T result, Seen seen)> Call<T>(int status, string reply, System.Func<string, Task<T>> call)
        {
            // Binding to port 0 lets the system choose a free port, and stopping the probe at once
            // frees it for the HttpListener below.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = $"http://127.0.0.1:{port}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The server task accepts a single context, so each Call serves exactly one request
            // from the helper.
            var serve = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var seen = new Seen
                {
                    Method = context.Request.HttpMethod,
                    Body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd(),
                    Auth = context.Request.Headers["Authorization"],
                    ContentType = context.Request.ContentType,
                    Query = context.Request.QueryString,
                };
                // The status is set before any body bytes are written, since the headers go out
                // with the first write.
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                return seen;
            });
            // The helper runs while the server task waits for it; awaiting serve afterwards yields
            // the recorded request and rethrows anything the server side threw.
            var result = await call(prefix + "api/x");
            return (result, await serve);
        }

        [Fact]
        public async Task BodyIsPostedAsJsonWithTheTokenAndTheReplyIsRead()
        {
            var (result, seen) = await Call(200, "{\"Token\":\"abc\",\"IsVerified\":true}",
                url => RestServices.GetServiceData<LoginResponse>(url, "{\"a\":1}", "tok"));
            Assert.Equal("POST", seen.Method);
            Assert.Equal("{\"a\":1}", seen.Body);
            Assert.Equal("Bearer tok", seen.Auth);
            Assert.StartsWith("application/json", seen.ContentType);
            Assert.Equal("abc", result.Token);
            Assert.True(result.IsVerified);
        }

        [Fact]
        public async Task NoBodyGetsAndNoTokenSendsNoHeader()
        {
            var (result, seen) = await Call(200, "[1.5,2]", url => RestServices.GetServiceData<List<decimal>>(url));
            Assert.Equal("GET", seen.Method);
            Assert.Null(seen.Auth);
            Assert.Equal(new List<decimal> { 1.5m, 2m }, result);
        }

        [Fact]
        public async Task StringRepliesAreUnwrappedFromJsonOrTakenAsText()
        {
            // The first reply is a JSON string whose content is itself JSON, so it unwraps to
            // {"k":"v"}; the bare word success is not JSON and comes back as plain text.
            var (json, _) = await Call(200, "\"{\\\"k\\\":\\\"v\\\"}\"", url => RestServices.GetServiceData<string>(url));
            Assert.Equal("{\"k\":\"v\"}", json);
            var (text, _) = await Call(200, "success", url => RestServices.GetServiceData<string>(url, "{}"));
            Assert.Equal("success", text);
        }

        [Fact]
        public async Task AnErrorStatusAnswersDefaultUnlessTheReplyIsAskedFor()
        {
            // With status 500 the typed result is null, while passing true as the last argument
            // makes the 409 reply be parsed anyway, here into a JObject.
            var (failed, _) = await Call(500, "{\"Token\":\"abc\"}", url => RestServices.GetServiceData<LoginResponse>(url, "{}"));
            Assert.Null(failed);
            var (flags, _) = await Call(409, "{\"UserEmailExists\":true}", url => RestServices.GetServiceData<object>(url, "{}", null, null, true));
            Assert.IsType<Newtonsoft.Json.Linq.JObject>(flags);
        }

        [Fact]
        public async Task PutsSendTheBodyAndTheNullResponseFormTellsSuccess()
        {
            var (ok, seen) = await Call(200, "true", url => RestServices.PutServiceData<bool>(url, "{}", "t"));
            Assert.Equal("PUT", seen.Method);
            Assert.True(ok);
            // An empty 204 reply counts as success and a 401 as failure, which is how the
            // null-response form reports its outcome.
            var (done, _) = await Call(204, "", url => RestServices.PutServiceDataWithNullResponse(url, "{}", null));
            Assert.True(done);
            var (refused, _) = await Call(401, "", url => RestServices.PutServiceDataWithNullResponse(url, "{}", "t"));
            Assert.False(refused);
        }

        [Fact]
        public async Task ThePaymentPageIsAskedForWithThePayersEmailAndCodesAsTyped()
        {
            // DibsUrl is static and shared across tests, so it is saved here and restored in
            // finally.
            var dibsUrl = RestServices.DibsUrl;
            try
            {
                var (_, seen) = await Call(200, "\"page\"", url =>
                {
                    RestServices.DibsUrl = url;
                    // The e-mail, order id and code contain + and &, which arrive unchanged only
                    // if they are percent-encoded in the query.
                    return PaymentService.GetPaymentURL("en", 8, "INV-7&8", 100m, "anna+bills@example.fo", "Q1+W2", null, "device");
                });
                Assert.Equal("anna+bills@example.fo", seen.Query["paidByEmail"]);
                Assert.Equal("INV-7&8", seen.Query["orderId"]);
                Assert.Equal("Q1+W2", seen.Query["referenceCode"]);
            }
            finally
            {
                RestServices.DibsUrl = dibsUrl;
            }
        }
    }
}
