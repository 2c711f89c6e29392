/*
 * Runs ServiceBase with each deserializer against an HttpListener on a free loopback port. Serve
 * answers every request with whatever _reply returns for its path, and records the method, path,
 * Authorization header and body in _requests, so each test sets _reply, makes one call and then
 * checks the recorded traffic. The constructor gives Context a fresh file-backed Settings holding
 * a token that is still valid for an hour. Dispose closes the listener and restores the previous
 * Settings and SELNEREX_SERVER. Only the renewal test points SELNEREX_SERVER at the listener, so
 * that the token endpoint is answered here too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Services;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// ServiceBase and the deserializers against a loopback listener: how each body shape is
    /// unwrapped, that a 401 is raised, and the token renewal on expiry. Settings and
    /// SELNEREX_SERVER are process-wide, so these run in the server stand-in's collection and
    /// put back what they change.
    /// </summary>
    [Collection("Server stand-in")]
    public class ServiceLayerTests : IDisposable
    {
        /// <summary>
        /// Wrapped carries status 0, a result and a null message, and Plain is the bare object.
        /// Both hold Name "RER", which every successful case expects back.
        /// </summary>
        private const string Wrapped = "{\"status\":0,\"result\":{\"Name\":\"RER\"},\"message\":null}";
        private const string Plain = "{\"Name\":\"RER\"}";

        private readonly HttpListener _listener = new HttpListener();
        private readonly ISettings _previousSettings = Context.Settings;
        private readonly string _previousServer = Environment.GetEnvironmentVariable("SELNEREX_SERVER");
        /// <summary>
        /// Serve fills this from the listener's thread while the tests read it, so writes are taken
        /// under a lock on the list.
        /// </summary>
        private readonly List<string> _requests = new List<string>();
        private readonly string _root;
        /// <summary>
        /// Set by each test before it makes its call, because Serve asks it for the status and body
        /// of every request.
        /// </summary>
        private Func<string, (int, string)> _reply;

        public ServiceLayerTests()
        {
            // Port 0 lets the system pick a free port, and the probe is stopped at once so that
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // HttpListener prefixes must end in a slash, so _root keeps its trailing one and the
            // tests append paths without a leading slash.
            _root = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(_root);
            _listener.Start();
            // Serve runs unawaited for the life of the test and ends once the listener is closed.
            _ = Serve();

            // A new file name per instance keeps every test's tokens apart from the others and
            // from the real settings.
            Context.Settings = new FileSettings(Path.Combine(Path.GetTempPath(), $"selnerex-service-tests-{Guid.NewGuid():N}.json"));
            Settings.AccessToken = "tkn";
            Settings.RefreshToken = "old-refresh";
            // The expiry lies an hour ahead so that calls go straight out without renewal. Only
            // the renewal test moves it back.
            Settings.TokenExpiresIn = DateTime.UtcNow.AddHours(1);
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContextAsync throw, which is how Serve's
            // loop returns.
            _listener.Close();
            Context.Settings = _previousSettings;
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", _previousServer);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // The body is read before replying and recorded as the last field, so a GET is
                // logged with a trailing space.
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (_requests)
                    _requests.Add($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {context.Request.Headers["Authorization"]} {body}");
                var (status, text) = _reply(context.Request.Url.AbsolutePath);
                var bytes = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Close sends the response and frees the context for the next loop turn.
                context.Response.Close();
            }
        }

        /// <summary>
        /// "result" and "plain" pick their deserializers, and any other kind, "normal" here, falls
        /// to NormalDeserializer.
        /// </summary>
        private static IDeserializer<FlashType> Deserializer(string kind) => kind switch
        {
            "result" => new ServiceResultDeserializer<FlashType>(),
            "plain" => new ServiceDeserializer<FlashType>(),
            _ => new NormalDeserializer<FlashType>()
        };

        /// <summary>
        /// Each row gives a kind, an HTTP status and a body. ServiceResultDeserializer yields "RER"
        /// only for HTTP 200 with status 0, and null for status 3 or HTTP 500. ServiceDeserializer
        /// accepts both the bare and the wrapped body at 200, and gives null on 404.
        /// NormalDeserializer reads the bare body and gives null for an empty 204.
        /// </summary>
        [Theory]
        [InlineData("result", 200, Wrapped, "RER")]
        [InlineData("result", 200, "{\"status\":3,\"result\":{\"Name\":\"RER\"},\"message\":\"failed\"}", null)]
        [InlineData("result", 500, Wrapped, null)]
        [InlineData("plain", 200, Plain, "RER")]
        [InlineData("plain", 200, Wrapped, "RER")]
        [InlineData("plain", 404, Plain, null)]
        [InlineData("normal", 200, Plain, "RER")]
        [InlineData("normal", 204, "", null)]
        public async Task EachDeserializerUnwrapsItsShapeAndGivesDefaultOtherwise(string kind, int status, string body, string expected)
        {
            _reply = path => (status, body);

            // The leading space is how several ServiceUrls builders start their addresses.
            var result = await new ServiceBase<FlashType>(Deserializer(kind)).Get(" " + _root + "api/FlashTypes/1");

            // The null-conditional lets a default result compare equal to the null expected.
            Assert.Equal(expected, result?.Name);
            // Exactly one GET carries the stored token as a bearer header, which shows that no
            // renewal was attempted.
            Assert.Equal("GET /api/FlashTypes/1 Bearer tkn ", Assert.Single(_requests));
        }

        [Theory]
        [InlineData("result")]
        [InlineData("plain")]
        [InlineData("normal")]
        public async Task A401IsRaisedAsUnauthorizedByEveryDeserializer(string kind)
        {
            // Every path answers 401 with an empty body.
            _reply = path => (401, "");

            // Every deserializer must raise UnauthorizedAccessException instead of returning a
            // default value.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => new ServiceBase<FlashType>(Deserializer(kind)).Post(_root + "api/Flashes/Rer", new Flash()));
        }

        [Theory]
        [InlineData(200)]
        [InlineData(400)]
        public async Task AnExpiredTokenIsRenewedBeforeTheCallOrTheCallIsRefused(int renewalStatus)
        {
            // The trailing slash is trimmed from the root, so the renewal request lands on
            // /connect/token of this listener.
            Environment.SetEnvironmentVariable("SELNEREX_SERVER", _root.TrimEnd('/'));
            // An expiry one minute in the past forces renewal before the GET is sent.
            Settings.TokenExpiresIn = DateTime.UtcNow.AddMinutes(-1);
            _reply = path => path == "/connect/token"
                ? (renewalStatus, "{\"access_token\":\"new\",\"refresh_token\":\"new-refresh\",\"expires_in\":\"3600\",\"token_type\":\"Bearer\"}")
                : (200, Wrapped);
            // The call is only started here. Each branch below awaits the task itself.
            var call = new ServiceBase<FlashType>(new ServiceResultDeserializer<FlashType>()).Get(_root + "api/FlashTypes/1");

            if (renewalStatus != 200)
            {
                // When the renewal is refused with 400 the call raises
                // UnauthorizedAccessException. The single recorded request shows that the API GET
                // was never sent.
                await Assert.ThrowsAsync<UnauthorizedAccessException>(() => call);
                Assert.Single(_requests);
                return;
            }
            Assert.Equal("RER", (await call).Name);
            // The first request is the form-encoded refresh_token grant, which carries the old
            // refresh token.
            Assert.Contains("grant_type=refresh_token&refresh_token=old-refresh", _requests[0]);
            // The API call then carries the new access token.
            Assert.Equal("GET /api/FlashTypes/1 Bearer new ", _requests[1]);
            // expires_in of 3600 seconds puts the expiry about 60 minutes ahead. The 50-minute
            // bound leaves room for the time the test takes.
            Assert.True(Settings.TokenExpiresIn > DateTime.UtcNow.AddMinutes(50));
        }
    }
}
