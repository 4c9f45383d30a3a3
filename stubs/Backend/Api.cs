// Stand-in for the app's server: the wire form BaseAlvarixClient speaks. Every call is
// POST /api/<route> with a Newtonsoft JSON body; the handshake hub/authorize/v2/create hands out
// the Token header that every other call must carry. Answers are 200 with JSON, 404 where the
// client reads null, and 500 with {Code, Details} for the app's error codes. Nothing is compressed.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Lng;
using Newtonsoft.Json;

namespace Backend;

/// <summary>
/// A failed call: 404 (the client returns null), 400, or 500 carrying one of the app's error codes.
/// </summary>
public sealed class ApiError : Exception
{
    public ApiError(int status, ErrorCode? code = null, string details = null) : base(details)
    {
        Status = status;
        Body = new ErrorMessage { Code = code ?? ErrorCode.UnexpectedError, Details = details ?? "Unexpected exception has occurred, please try again later." };
    }

    public int Status { get; }
    public ErrorMessage Body { get; }
    public static ApiError NotFound => new(404);
    public static ApiError BadRequest(string details) => new(400, ErrorCode.BadRequest, details);
    public static ApiError Fail(ErrorCode code, string details) => new(500, code, details);
}

/// <summary>
/// What a handler may read of the call besides its body.
/// </summary>
public sealed record Call(string BaseUrl);

public sealed class Api(Handlers handlers)
{
    /// <summary>
    /// The client's own serializer settings: nulls left out, LngEnum as key/value pairs.
    /// </summary>
    public static readonly JsonSerializerSettings Json = new()
    {
        NullValueHandling = NullValueHandling.Ignore,
        Converters = { new LngEnumConverter() },
    };

    // The key literal BaseAlvarixClient signs its handshake with.
    private const string SigningKey = "AUTHORIZATION_SIGNING_KEY_PLACEHOLDER";
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromMinutes(60);
    private static readonly TimeSpan ClockSkew = TimeSpan.FromMinutes(15);

    // Routes the client posts without a Token (checkAuthentication: false).
    private static readonly HashSet<string> open = new(StringComparer.OrdinalIgnoreCase)
        { "shop/Resource/get-resource", "shop/Resource/get-resources" };

    private readonly ConcurrentDictionary<string, DateTimeOffset> tokens = new();
    private Dictionary<string, Func<string, Call, Task<object>>> routes;

    public void Map(WebApplication app)
    {
        routes = handlers.Table().ToDictionary(r => r.Path, r => r.Run, StringComparer.OrdinalIgnoreCase);
        app.MapPost("/api/hub/authorize/v2/create", Authorize);
        app.MapPost("/api/{**route}", Dispatch);
    }

    /// <summary>
    /// Handshake: form TimeStamp, header Signature = CalcSignature(TimeStamp, key). Answers the
    /// lifetime in minutes as a plain integer and the new token in the Token header.
    /// </summary>
    private async Task Authorize(HttpContext http)
    {
        var form = http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null;
        var signature = http.Request.Headers["Signature"].ToString();
        if (!long.TryParse(form?["TimeStamp"], out var timestamp) || signature != new HttpAuthentication().CalcSignature(timestamp, SigningKey)
            || !IsRecent(timestamp))
        {
            Console.WriteLine("[api] hub/authorize/v2/create -> 400 (bad time stamp or signature)");
            http.Response.StatusCode = 400;
            return;
        }

        var now = DateTimeOffset.UtcNow;
        foreach (var (old, expires) in tokens.Where(t => t.Value < now)) tokens.TryRemove(old, out _);
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        tokens[token] = now + TokenLifetime;
        http.Response.Headers["Token"] = token;
        await http.Response.WriteAsync(((int)TokenLifetime.TotalMinutes).ToString());
    }

    private static bool IsRecent(long timestamp)
    {
        try { return (DateTime.UtcNow - DateTime.FromBinary(timestamp).ToUniversalTime()).Duration() < ClockSkew; }
        catch (ArgumentException) { return false; }
    }

    private async Task Dispatch(HttpContext http, string route)
    {
        int status;
        string body = null;
        if (!routes.TryGetValue(route, out var run))
            status = 404;
        else if (!open.Contains(route) && !(tokens.TryGetValue(http.Request.Headers["Token"].ToString(), out var expires) && expires > DateTimeOffset.UtcNow))
            status = 401;
        else
        {
            try
            {
                var request = await new StreamReader(http.Request.Body).ReadToEndAsync();
                var call = new Call($"{http.Request.Scheme}://{http.Request.Host}/");
                var answer = await run(request, call);
                body = answer as string ?? JsonConvert.SerializeObject(answer, Json);
                status = 200;
            }
            catch (ApiError error)
            {
                status = error.Status;
                if (status == 500) body = JsonConvert.SerializeObject(error.Body, Json);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[api] {route} failed: {ex}");
                status = 500;
                body = JsonConvert.SerializeObject(new ErrorMessage { Code = ErrorCode.UnexpectedError, Details = ex.Message }, Json);
            }
        }

        Console.WriteLine($"[api] {route} -> {status}");
        http.Response.StatusCode = status;
        if (body != null)
        {
            http.Response.ContentType = "application/json; charset=utf-8";
            await http.Response.WriteAsync(body);
        }
    }

    /// <summary>
    /// One row of the route table: the route and how to run it on a JSON body. Run answers the
    /// response object, or its JSON already written.
    /// </summary>
    public sealed record Route(string Path, Func<string, Call, Task<object>> Run);

    /// <summary>
    /// A route whose handler only touches the state: it runs under the state's lock, and its
    /// answer is serialized there too, so no other call changes it midway.
    /// </summary>
    public static Route On<TReq>(BackendState state, string path, Func<TReq, Call, object> handler) =>
        new(path, (json, call) =>
        {
            var request = Parse<TReq>(json);
            lock (state) return Task.FromResult<object>(JsonConvert.SerializeObject(handler(request, call), Json));
        });

    /// <summary>
    /// A route that waits on blob storage; it takes the state's lock itself where it needs it.
    /// </summary>
    public static Route OnAsync<TReq>(string path, Func<TReq, Call, Task<object>> handler) =>
        new(path, (json, call) => handler(Parse<TReq>(json), call));

    private static T Parse<T>(string json)
    {
        try { return JsonConvert.DeserializeObject<T>(json, Json) ?? throw ApiError.BadRequest("empty body"); }
        catch (JsonException ex) { throw ApiError.BadRequest(ex.Message); }
    }
}
