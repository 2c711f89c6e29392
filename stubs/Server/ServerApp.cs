// Stand-in for the app's backends (identity, platform API, company directory, file storage,
// notifications and the PgpOnlineHub SignalR hub): one ASP.NET Core process serving the routes the
// app calls, over data loaded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Starts the stand-in: `dotnet run --project stubs/Server [-- --urls URL] [--seed FILE]`, or
    /// in-process through Build.
    /// </summary>
    public static class ServerApp
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static void Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            var app = Build(Arg("--urls", DefaultUrl), Arg("--seed", Path.Combine(AppContext.BaseDirectory, "seed.json")));
            Console.WriteLine($"Selnerex server stand-in listening on {string.Join(", ", app.Urls)}");
            app.WaitForShutdown();
        }

        /// <summary>
        /// Builds and starts the server on url (port 0 picks a free one; app.Urls then holds the
        /// bound address) with the data of seedFile.
        /// </summary>
        public static WebApplication Build(string url, string seedFile)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSignalR();
            builder.Services.AddSingleton(new Store(seedFile));
            var app = builder.Build();
            app.Urls.Add(url);
            var db = app.Services.GetRequiredService<Store>();
            app.Use((ctx, next) => Authenticate(ctx, next, db));
            app.UseRouting();
            app.MapHub<PgpOnlineHub>("/PgpOnlineHub");
            var routes = new Routes(app, db, app.Services.GetRequiredService<IHubContext<PgpOnlineHub>>());
            CompanyRoutes.Map(routes);
            PlatformRoutes.Map(routes);
            InspectionRoutes.Map(routes);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Every route but the token endpoint and stored file contents (fetched by Url, as images and
        /// downloads are, without a token) needs a bearer token the server issued; without one the
        /// answer is 401. The user is kept for the handlers and the hub (its user id is the
        /// employee id).
        /// </summary>
        private static Task Authenticate(HttpContext ctx, RequestDelegate next, Store db)
        {
            var path = ctx.Request.Path.Value ?? "";
            if (path.Equals("/connect/token", StringComparison.OrdinalIgnoreCase)
                || (path.StartsWith("/api/Files/", StringComparison.OrdinalIgnoreCase) && path.EndsWith("/Content", StringComparison.OrdinalIgnoreCase)))
            {
                return next(ctx);
            }
            var header = ctx.Request.Headers.Authorization.ToString();
            var user = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? db.UserByToken(header.Substring(7).Trim()) : null;
            if (user == null)
            {
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return Task.CompletedTask;
            }
            var employee = db.EmployeeOf(user);
            ctx.Items["user"] = user;
            ctx.Items["employee"] = employee;
            ctx.User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, employee.Id("EmployeeId").ToString()) }, "Bearer"));
            return next(ctx);
        }
    }

    /// <summary>
    /// The live-update hub; clients only listen ("newFlash", "measurementTmlPoint").
    /// </summary>
    public class PgpOnlineHub : Hub
    {
    }

    /// <summary>
    /// How a reply is shaped: as the plain object (NormalDeserializer, ServiceDeserializer) or in
    /// the {"status","result","message"} wrapper ServiceResultDeserializer reads.
    /// </summary>
    public enum Wrap
    {
        Plain,
        Result
    }

    /// <summary>
    /// Maps handlers: each runs under the store's lock with the request read into a Call, and its
    /// JSON goes back with 200 (wrapped or plain); a handler may set another status instead.
    /// </summary>
    public class Routes
    {
        private readonly WebApplication _app;
        public Store Db { get; }
        public IHubContext<PgpOnlineHub> Hub { get; }

        public Routes(WebApplication app, Store db, IHubContext<PgpOnlineHub> hub)
        {
            _app = app;
            Db = db;
            Hub = hub;
        }

        public void Get(string pattern, Wrap wrap, Func<Call, JsonNode> handler) => Map("GET", pattern, wrap, handler);

        public void Post(string pattern, Wrap wrap, Func<Call, JsonNode> handler) => Map("POST", pattern, wrap, handler);

        public void Patch(string pattern, Wrap wrap, Func<Call, JsonNode> handler) => Map("PATCH", pattern, wrap, handler);

        public void Delete(string pattern, Wrap wrap, Func<Call, JsonNode> handler) => Map("DELETE", pattern, wrap, handler);

        public void Map(string verb, string pattern, Wrap wrap, Func<Call, JsonNode> handler)
        {
            _app.MapMethods(pattern, new[] { verb }, async (HttpContext ctx) =>
            {
                var call = new Call(ctx, Db, Hub);
                await call.ReadBody();
                JsonNode result;
                lock (Db)
                {
                    result = handler(call);
                }
                if (call.Raw != null)
                {
                    ctx.Response.ContentType = call.RawType;
                    await ctx.Response.Body.WriteAsync(call.Raw);
                    return;
                }
                if (wrap == Wrap.Result && call.Status == 200)
                {
                    result = new JsonObject { ["status"] = 0, ["result"] = Json.Copy(result), ["message"] = null };
                }
                ctx.Response.StatusCode = call.Status;
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(result?.ToJsonString() ?? "null");
            });
        }
    }

    /// <summary>
    /// One request as the handlers see it: route and query values, the JSON body, the signed-in
    /// user and employee, and what to answer when it is not plain JSON.
    /// </summary>
    public class Call
    {
        public HttpContext Http { get; }
        public Store Db { get; }
        public IHubContext<PgpOnlineHub> Hub { get; }
        public JsonNode Body { get; private set; }
        public int Status { get; set; } = 200;
        public byte[] Raw { get; set; }
        public string RawType { get; set; }

        public Call(HttpContext http, Store db, IHubContext<PgpOnlineHub> hub)
        {
            Http = http;
            Db = db;
            Hub = hub;
        }

        public JsonObject User => Http.Items["user"] as JsonObject;
        public JsonObject Employee => Http.Items["employee"] as JsonObject;
        public Guid UserId => Employee.Id("EmployeeId");

        /// <summary>
        /// The scheme and host the client used, so stored files get Urls it can reach.
        /// </summary>
        public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}";

        public async Task ReadBody()
        {
            if (Http.Request.HasFormContentType)
            {
                await Http.Request.ReadFormAsync();
                return;
            }
            if (Http.Request.ContentLength == 0 || HttpMethods.IsGet(Http.Request.Method))
            {
                return;
            }
            var text = await new StreamReader(Http.Request.Body).ReadToEndAsync();
            Body = string.IsNullOrWhiteSpace(text) ? null : Json.Parse(text);
        }

        public string Q(string key) => Http.Request.Query[key].ToString();

        /// <summary>
        /// A Guid query value; missing, malformed or Guid.Empty all read as Guid.Empty ("all").
        /// </summary>
        public Guid QId(string key) => Guid.TryParse(Q(key), out var id) ? id : Guid.Empty;

        public int QInt(string key, int fallback) => int.TryParse(Q(key), out var n) ? n : fallback;

        public Guid R(string key) => Guid.TryParse(Http.GetRouteValue(key)?.ToString(), out var id) ? id : Guid.Empty;

        public int RInt(string key) => int.TryParse(Http.GetRouteValue(key)?.ToString(), out var n) ? n : 0;

        /// <summary>
        /// Sends a hub message once the handler is done; clients only listen.
        /// </summary>
        public void Push(string method, JsonNode payload, IEnumerable<Guid> employees = null)
        {
            var proxy = employees == null ? Hub.Clients.All : Hub.Clients.Users(employees.Select(e => e.ToString()).ToList());
            _ = proxy.SendAsync(method, Json.Copy(payload));
        }

        public JsonNode Refuse(int status, string message)
        {
            Status = status;
            return new JsonObject { ["message"] = message };
        }
    }
}
