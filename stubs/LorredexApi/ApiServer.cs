// Stand-in for the Lorredex back end, the Velverel API, the payment page (DibsUrl) and the content
// and forms hosts: one local program on 127.0.0.1 answering every URL the app's services call,
// with its state in memory, seeded from data.json.
// Start: dotnet run --project stubs/LorredexApi -- --urls http://127.0.0.1:5080 (tests: ApiServer.StartAsync()).
// The app points RestServices at it: ApiUrl = VelverelUrl = DibsUrl = base, ContentUrl = base + "/content",
// FormsStorageUrl = base + "/forms-storage", FormsUrl = base + "/forms".
// Seeded accounts (data.json): private anna@example.fo, business jonas@handil.fo, password Test1234!.
// Test-only endpoints: POST /test/payments/{serviceTypeId}/{reference}/paid (the only way anything
// becomes paid), GET /test/users/{email}/code (a password reset code), POST /test/users/{email}/approve
// (Lorredex approves a business user). In-process tests can also read app.Services' Store.
using Lorredex.Consumer.Mobile.Model.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorredexApi
{
    public static class ApiServer
    {
        /// <summary>
        /// Builds, seeds and starts the API; app.Urls holds the bound address (port 0 = a free port).
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0")
        {
            var app = Build(new[] { "--urls", url });
            await app.StartAsync();
            return app;
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.AddSingleton(Store.Load());
            var app = builder.Build();
            SecurityEndpoints.Map(app);
            PriceEndpoints.Map(app);
            TrackTraceEndpoints.Map(app);
            OrderEndpoints.Map(app);
            PaymentEndpoints.Map(app);
            MyLorredexEndpoints.Map(app);
            VelverelEndpoints.Map(app);
            ContentEndpoints.Map(app);
            return app;
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var app = ApiServer.Build(args);
            await app.StartAsync();
            Console.WriteLine("Lorredex API listening on " + string.Join(", ", app.Urls));
            await app.WaitForShutdownAsync();
        }
    }

    /// <summary>Who may call an endpoint: no token read, a token read when sent, or a token required.</summary>
    public enum Auth { None, Optional, Required }

    /// <summary>
    /// One request as the app sends it: the JSON body (the {Header, Input} envelope, or a bare
    /// object for the few calls sent without it) and the caller found from the Bearer token.
    /// </summary>
    public sealed class Call
    {
        public HttpContext Http { get; init; }
        public Store Store { get; init; }
        public JObject Body { get; init; }
        public string Token { get; init; }
        public UserRec User { get; init; }

        public AppRequestHeader Header => Body?["Header"] is JObject h ? h.ToObject<AppRequestHeader>() : null;
        public string DeviceId => Header?.MobileAppRequestHeader?.DeviceId;
        public string Language => (Header?.AppLanguage ?? "fo").ToLowerInvariant();

        public T Input<T>() => Body?["Input"] is JToken t && t.Type != JTokenType.Null ? t.ToObject<T>() : default;
        public T Bare<T>() => Body == null ? default : Body.ToObject<T>();
        public string Query(string name) => Http.Request.Query[name].FirstOrDefault();
        public string Route(string name) => Http.Request.RouteValues[name]?.ToString();
    }

    public static class Api
    {
        /// <summary>
        /// Maps one endpoint. The handler runs under the store's lock; what it returns is written
        /// with Json.NET's default settings (PascalCase, enums as numbers), as the app reads it.
        /// </summary>
        public static void On(this WebApplication app, string verb, string path, Auth auth, Func<Call, object> handler)
        {
            app.MapMethods(path, new[] { verb }, async (HttpContext http, Store store) =>
            {
                string text;
                using (var reader = new StreamReader(http.Request.Body))
                    text = await reader.ReadToEndAsync();
                JObject body = null;
                if (!string.IsNullOrWhiteSpace(text) && (http.Request.ContentType == null || http.Request.ContentType.Contains("json")))
                {
                    try { body = JsonConvert.DeserializeObject<JToken>(text) as JObject; }
                    catch (JsonException) { return Results.BadRequest(); }
                }
                string header = http.Request.Headers.Authorization.FirstOrDefault();
                string token = header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
                lock (store)
                {
                    UserRec user = null;
                    if (auth != Auth.None && !string.IsNullOrEmpty(token))
                    {
                        user = store.UserForToken(token);
                        if (user == null) return Results.Unauthorized();
                    }
                    if (auth == Auth.Required && user == null) return Results.Unauthorized();
                    var result = handler(new Call { Http = http, Store = store, Body = body, Token = token, User = user });
                    return result as IResult ?? Json(result);
                }
            });
        }

        public static IResult Json(object value, int status = 200) => Results.Text(JsonConvert.SerializeObject(value), "application/json", null, status);

        /// <summary>A reply the app reads as a string that itself holds JSON: a JSON string literal.</summary>
        public static string JsonText(object value) => JsonConvert.SerializeObject(value);

        public static IResult NotFound() => Results.NotFound();
        public static IResult Bad() => Results.BadRequest();
    }
}
