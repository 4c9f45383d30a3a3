/*
 * Tests the client against an HttpListener on a random loopback port, with a background loop that
 * records each request's path, Token and Signature headers and body. Handshake posts to the
 * authorize path are answered by Authorize, which checks the signature and issues numbered tokens,
 * so tests can see which token each call carried. Every other request goes to the test's answer
 * delegate, along with how many times that path has been hit. Each test sets answer before calling
 * the client.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using DorroLor.Communication;
using Xunit;

namespace Libraries.Tests;

/// <summary>
/// The client's wire rules against a loopback listener that answers as the test says.
/// </summary>
public class BaseAlvarixClientTests : IDisposable
{
    private sealed class TestRequest : BaseRequest { public string Name { get; set; } }
    private sealed class TestResponse : BaseResponse { public string Echo { get; set; } }
    private sealed class TestClient : BaseAlvarixClient
    {
        public TestClient(string url) : base(url, "key", 3) { }
        /// <summary>
        /// Logging is a no-op, so test output stays quiet.
        /// </summary>
        public override void Log(string message) { }
    }

    private readonly HttpListener listener = new();
    private readonly string url;
    /// <summary>
    /// The listener loop adds to this under a lock; tests read it only after the awaited call has
    /// completed.
    /// </summary>
    private readonly List<(string Path, string Token, string Signature, string Body)> seen = new();
    private Func<HttpListenerContext, int, (int Status, string Body)> answer;

    public BaseAlvarixClientTests()
    {
        // Random.Next excludes the upper bound, so the port is 20000 to 39999; if it is already
        // taken, Start throws.
        var port = new Random().Next(20000, 40000);
        url = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(url);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // Once Dispose closes the listener, GetContextAsync throws and the loop ends here.
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                int index;
                lock (seen)
                {
                    seen.Add((ctx.Request.Url!.AbsolutePath, ctx.Request.Headers["Token"], ctx.Request.Headers["Signature"], body));
                    // The count includes the current request, so the first call to a path gets 1
                    // and a retry gets 2.
                    index = seen.Count(x => x.Path == ctx.Request.Url.AbsolutePath);
                }
                var (status, text) = ctx.Request.Url.AbsolutePath.EndsWith("authorize/v2/create")
                    ? Authorize(ctx, body)
                    : answer(ctx, index);
                ctx.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.OutputStream.Write(bytes);
                ctx.Response.Close();
            }
        });
    }

    private int tokens;
    private (int, string) Authorize(HttpListenerContext ctx, string body)
    {
        // Expects a url-encoded body with a single key=value pair and parses the value as the time
        // stamp that the Signature header must match.
        var timeStamp = long.Parse(WebUtility.UrlDecode(body).Split('=')[1]);
        var expected = new HttpAuthentication().CalcSignature(timeStamp, "AUTHORIZATION_SIGNING_KEY_PLACEHOLDER");
        if (ctx.Request.Headers["Signature"] != expected)
            return (400, "");
        // The counter starts at zero, so the first handshake issues token1 and the second issues
        // token2.
        ctx.Response.Headers["Token"] = "token" + Interlocked.Increment(ref tokens);
        return (200, "60");
    }

    public void Dispose() => listener.Close();

    private Task<TestResponse> Post() => new TestClient(url).PostAsync<TestResponse, TestRequest>("api/test/echo", new TestRequest { Name = "photo" });

    [Fact]
    public async Task HandshakeSignsTheTimeStampAndTheTokenIsSentWithTheCall()
    {
        answer = (ctx, _) => (200, "{\"Echo\":\"ok\"}");
        var response = await Post();
        Assert.Equal("ok", response.Echo);
        var call = seen.Single(x => x.Path == "/api/test/echo");
        Assert.Equal("token1", call.Token);
        Assert.Contains("\"Name\":\"photo\"", call.Body);
    }

    [Fact]
    public async Task UnauthorizedAuthorizesAgainAndRetries()
    {
        // Only the first echo call fails with 401, so passing requires a fresh handshake (token2),
        // a retry, and the Shop header carried into the retried call.
        answer = (ctx, index) => index == 1 ? (401, "") : (200, "{\"Echo\":\"" + ctx.Request.Headers["Shop"] + "\"}");
        var response = await new TestClient(url).PostAsync<TestResponse, TestRequest>("api/test/echo", new TestRequest(),
            customHeaders: new NameValueCollection { ["Shop"] = "1051" });
        Assert.Equal("1051", response.Echo);
        Assert.Equal(new[] { "token1", "token2" }, seen.Where(x => x.Path == "/api/test/echo").Select(x => x.Token));
    }

    [Fact]
    public async Task NotFoundGivesNull()
    {
        answer = (ctx, _) => (404, "");
        Assert.Null(await Post());
    }

    [Fact]
    public async Task ServerErrorCarriesTheErrorCode()
    {
        // A JSON error body maps to Code and Details. The second case shows that a plain-text body
        // becomes UnexpectedError, with the raw text as Details.
        answer = (ctx, _) => (500, "{\"Code\":" + (int)ErrorCode.Exists + ",\"Details\":\"e-mail\"}");
        var ex = await Assert.ThrowsAsync<MpkRestException>(Post);
        Assert.Equal(ErrorCode.Exists, ex.Code);
        Assert.Equal("e-mail", ex.Details);
        Assert.Equal(HttpStatusCode.InternalServerError, ex.StatusCode);

        answer = (ctx, _) => (500, "Database down");
        ex = await Assert.ThrowsAsync<MpkRestException>(Post);
        Assert.Equal(ErrorCode.UnexpectedError, ex.Code);
        Assert.Equal("Database down", ex.Details);
    }

    [Fact]
    public async Task ConflictThrowsExists()
    {
        // A 409 maps to Exists even when the body is empty.
        answer = (ctx, _) => (409, "");
        var ex = await Assert.ThrowsAsync<MpkRestException>(Post);
        Assert.Equal(ErrorCode.Exists, ex.Code);
    }
}
