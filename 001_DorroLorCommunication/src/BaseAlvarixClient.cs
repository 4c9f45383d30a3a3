/*
 * Posts typed requests as JSON over HTTP, keeps a short-lived signature token for them, and turns
 * the HTTP status of each reply into a typed result or an MpkRestException. Each public PostAsync
 * call enters PostAttemptsAsync, which first refreshes the token through one of three authorize
 * methods chosen by the text of the authorization route. It then serializes the request with
 * Newtonsoft.Json, adds headers and sends it; a 200 body is read with Newtonsoft.Json and, if that
 * yields nothing, again with System.Text.Json. A 401 clears the token and recurses with a higher
 * attempt count until MaxPostAttempts is reached. SignatureToken and TokenExpirationDate are
 * shared by all calls on an instance and written under a one-slot semaphore, so concurrent callers
 * wait for a single authorization, and every attempt hands its own log text to the subclass's Log
 * method when it ends.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace DorroLor.Communication
{
    /// <summary>
    /// Subclasses supply Log and pick a constructor; everything else, including token handling and
    /// retries, is done here.
    /// </summary>
    public abstract class BaseAlvarixClient
    {
        /// <summary>
        /// Shown as "Index" in detailed logs; it advances only on calls made with detailedLogs set,
        /// so the numbers count detailed calls, not all calls.
        /// </summary>
        private int ConnectionIndex;
        protected bool isInitialized;

        /// <summary>
        /// Filled from a response header of the last successful authorize reply; null or empty
        /// means the next authenticated post must authorize first.
        /// </summary>
        public string SignatureToken { get; private set; }
        /// <summary>
        /// Added as its own header whenever it is non-empty, whether or not checkAuthentication is
        /// set.
        /// </summary>
        public string AuthorizationToken { get; private set; }

        /// <summary>
        /// Relative request uris and the authorization route both resolve against this client's
        /// BaseAddress.
        /// </summary>
        protected HttpClient HttpClient { get; set; }
        /// <summary>
        /// Base address used to create client
        /// </summary>
        public Uri ClientUrl => HttpClient?.BaseAddress;

        /// <summary>
        /// Only the text of the route matters: one containing "hub/authorize/v3/create" selects
        /// AuthorizeV3, one containing "hub/authorize/v2/create" selects AuthorizeV2, and anything
        /// else AuthorizeV1; it is read on every authenticated post, so a change applies from the
        /// next call.
        /// </summary>
        public void SetAuthorizationRoute(string route)
        {
            AuthorizationRoute = route;
        }

        /// <summary>
        /// The default text selects AuthorizeV2.
        /// </summary>
        private string AuthorizationRoute { get; set; } = "api/hub/authorize/v2/create";
        /// <summary>
        /// Random per instance, so detailed logs written by several clients can be told apart.
        /// </summary>
        private Guid ClientUid { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Held while the current signature token is copied into an outgoing request's headers.
        /// </summary>
        private object lockSignatureToken = new object();
        /// <summary>
        /// Counts the sends allowed per call, 401 retries included; with 0 or less the first frame
        /// skips sending and throws AttemptsExceeded straight away.
        /// </summary>
        private int MaxPostAttempts { get; set; } = 3;
        /// <summary>
        /// Serializes the token check-and-refresh and the 401 reset; because the check runs inside
        /// the lock, callers queued behind a refresh find the new token and skip their own
        /// authorize request.
        /// </summary>
        private SemaphoreSlim lockAuthorization = new SemaphoreSlim(1, 1);
        private string Key { get; set; }

        // Propriedade para controlar o tempo de decremento do token de expiração
        private TimeSpan TokenExpirationDecrementTime { get; set; } = TimeSpan.FromMinutes(30);

        // Propriedade para controlar o tempo de expiração do token
        private DateTimeOffset TokenExpirationDate { get; set; } = DateTimeOffset.Now.AddHours(-2);

        /// <summary>
        /// The two-argument constructor runs first, so MaxPostAttempts is set only after the client
        /// exists.
        /// </summary>
        protected BaseAlvarixClient(string baseAddress, string key, int maxPostAttempts) : this(baseAddress, key)
        {
            MaxPostAttempts = maxPostAttempts;
        }

        /// <summary>
        /// A null or empty baseAddress throws ArgumentNullException; a string that is not an
        /// absolute URI makes new Uri throw UriFormatException before any client is created.
        /// </summary>
        protected BaseAlvarixClient(string baseAddress, string key)
        {
            if (!isInitialized)
            {
                if (string.IsNullOrEmpty(baseAddress))
                {
                    throw new ArgumentNullException("'baseAddress'", "Some parameters are null or empty");
                }

                Key = key;

                Uri clientUri = new Uri(baseAddress);
                // A fresh client gets the JSON Accept and encoding headers from CreateClient; its
                // BaseAddress is set only afterwards.
                HttpClient = CreateClient(null);
                HttpClient.BaseAddress = clientUri;

                isInitialized = true;
            }
        }

        protected BaseAlvarixClient(HttpClient httpClient, string key, int maxPostAttempts) : this(httpClient, key)
        {
            MaxPostAttempts = maxPostAttempts;
        }

        /// <summary>
        /// The supplied client keeps its own BaseAddress, which is not set here, so relative uris
        /// and the authorization route depend on what the caller configured; its default headers
        /// are replaced by CreateClient.
        /// </summary>
        protected BaseAlvarixClient(HttpClient httpClient, string key)
        {
            if (!isInitialized)
            {
                Key = key;
                HttpClient = CreateClient(httpClient);
                isInitialized = true;
            }
        }

        /// <summary>
        /// Entry point; attempt counting starts at zero. Returns null on 404 and throws
        /// MpkRestException for other non-success statuses.
        /// </summary>
        public async Task<TRes> PostAsync<TRes, TReq>(string uri, TReq request, bool checkAuthentication = true, CancellationToken cancellationToken = default, bool detailedLogs = false,
            NameValueCollection customHeaders = null, TimeSpan? timeout = null)
            where TRes : BaseResponse, new()
            where TReq : BaseRequest, new()
        {
            // Passes no publish-token callback and zero attempts; lastHttpStatusCode starts null,
            // so an AttemptsExceeded from this call carries a status only if some response came
            // back.
            return await PostAttemptsAsync<TRes, TReq>(uri, request, checkAuthentication, 0, default, cancellationToken, detailedLogs, customHeaders, timeout: timeout);
        }

        /// <summary>
        /// Like the first overload, but actionOnGetPublishToken receives the publish token read
        /// from the headers of every response before its status is looked at, so it also runs for
        /// error and 401 responses and once per retry.
        /// </summary>
        public async Task<TRes> PostAsync<TRes, TReq>(string uri, TReq request, Action<string> actionOnGetPublishToken, bool checkAuthentication = true, CancellationToken cancellationToken = default, bool detailedLogs = false,
            NameValueCollection customHeaders = null, TimeSpan? timeout = null)
            where TRes : BaseResponse, new()
            where TReq : BaseRequest, new()
        {
            return await PostAttemptsAsync<TRes, TReq>(uri, request, checkAuthentication, 0, actionOnGetPublishToken, cancellationToken, detailedLogs, customHeaders, timeout: timeout);
        }

        /// <summary>
        /// One send attempt: returns the parsed body on 200, null on 404, recurses on 401 and
        /// throws on every other status. Each frame owns its StringBuilder and writes it to Log in
        /// finally, so a call that meets two 401s and then a 200 produces three log entries.
        /// </summary>
        private async Task<TRes> PostAttemptsAsync<TRes, TReq>(string uri, TReq request, bool checkAuthentication = true, int currentAttempts = 0,
            Action<string> actionOnGetPublishToken = null, CancellationToken cancellationToken = default, bool detailedLogs = false,
            NameValueCollection customHeaders = null, HttpStatusCode? lastHttpStatusCode = null, TimeSpan? timeout = null)
            where TRes : BaseResponse, new()
            where TReq : BaseRequest, new()
        {
            Stopwatch sw = null;
            StringBuilder log = new StringBuilder();
            try
            {
                if (detailedLogs)
                {
                    sw = Stopwatch.StartNew();
                    log.AppendLine("########################################################");
                    log.AppendLine($"Index: {ConnectionIndex++} (Client: {ClientUid})");
                }
                // Checked before authorization, so a cancelled call never starts a token refresh;
                // the authorize requests themselves are sent without the caller's token.
                cancellationToken.ThrowIfCancellationRequested();
                
                // When false, no authorization runs and no signature header is added below.
                if (checkAuthentication)
                {
                    // The v3 text is tested first; a route carrying neither text falls to the
                    // JSON-body V1 flow.
                    if (AuthorizationRoute.Contains("hub/authorize/v3/create"))
                    {
                        await AuthorizeV3(log, detailedLogs);
                    }    
                    else if (AuthorizationRoute.Contains("hub/authorize/v2/create"))
                    {
                        await AuthorizeV2(log, detailedLogs);
                    }
                    else
                    {
                        await AuthorizeV1(log, detailedLogs);
                    }
                }

                _ = AuthorizationToken;
                _ = SignatureToken;

                // Retry pause: every frame after the first waits 500 ms after authorizing,
                // including the frame that is about to throw AttemptsExceeded.
                if (currentAttempts > 0)
                {
                    if (detailedLogs)
                    {
                        log.AppendLine(" || Wait for next attempts || ");
                    }
                    await Task.Delay(500);
                }

                // Example with MaxPostAttempts 3: frames with attempts 0, 1 and 2 may send; a 401
                // on the third send creates a frame with 3, which authorizes, waits and then
                // throws AttemptsExceeded carrying status 401.
                if (currentAttempts < MaxPostAttempts)
                {
                    if(detailedLogs)
                    {
                        log.Append($" || Post: {sw?.Elapsed} ");
                    }

                    using var message = new HttpRequestMessage(HttpMethod.Post, uri);

                    // Serializar pelo Newtonsoft para Post pois System.Text nao suporte duas propriedades chamadas item.
                    string stringContent = JsonConvert.SerializeObject(request, SettingsNewtonsoft);
                    // The body is sent as UTF-8 JSON built with the shared Newtonsoft settings, so
                    // null properties are left out.
                    message.Content = new StringContent(stringContent, Encoding.UTF8, "application/json");
                    if (checkAuthentication)
                    {
                        // Adds whatever token is current, which may be empty if the last authorize
                        // reply carried no token header.
                        lock (lockSignatureToken)
                        {
                            HttpHeader.AddSignatureToken(message.Headers, SignatureToken);
                        }
                    }
                    if (!string.IsNullOrEmpty(AuthorizationToken))
                    {
                        HttpHeader.AddAuthorizationToken(message.Headers, AuthorizationToken);
                    }

                    // Pairs with an empty name or value are skipped; a key added several times
                    // yields its values joined by commas, as NameValueCollection.Get(int) returns
                    // them. Any exception while adding is swallowed, so a rejected custom header
                    // does not stop the post.
                    if (customHeaders != null)
                    {
                        try
                        {
                            for (int i = 0; i < customHeaders.Count; i++)
                            {
                                string headerName = customHeaders.GetKey(i);
                                string headerValue = customHeaders.Get(i);

                                if (!string.IsNullOrEmpty(headerName) && !string.IsNullOrEmpty(headerValue))
                                {
                                    message.Headers.TryAddWithoutValidation(headerName, headerValue);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // With a timeout, the linked token cancels when either the caller's token or
                    // the timer fires. SendAsync buffers the whole body by default, so the timeout
                    // also covers the download; the reads below use only the caller's token.
                    CancellationToken token = cancellationToken;
                    if (timeout.HasValue)
                    {
                        var timeoutCts = new CancellationTokenSource(timeout.Value);
                        token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token).Token;
                    }
                    using var httpResponse = await HttpClient.SendAsync(message, token);

                    if (detailedLogs)
                    {
                        log.Append($"    Post end: {sw?.Elapsed} || ");
                    }

                    if (actionOnGetPublishToken != null)
                    {
                        string publishToken = PublishVersionVerification.GetPublishToken(httpResponse.Headers);

                        actionOnGetPublishToken.Invoke(publishToken);
                    }

                    // Logged even without detailedLogs, as are the status lines below, so Log
                    // always receives at least a short summary of the outcome.
                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        log.AppendLine($"Er: {httpResponse.GetStringLog()}");
                    }

                    // Kept so that, if the recursion ends in AttemptsExceeded, the exception
                    // carries the last status seen; only 401 recurses, so in practice that is 401.
                    lastHttpStatusCode = httpResponse.StatusCode;

                    switch (httpResponse.StatusCode)
                    {
                        // Only 200 counts as success here; any other 2xx code falls to the default
                        // branch.
                        case HttpStatusCode.OK:
                            TRes response = null;
                            TimeSpan? elapsedTimeToHeader = null;

                            try
                            {
                                if (detailedLogs)
                                {
                                    elapsedTimeToHeader = sw?.Elapsed;
                                    if (httpResponse.Content.Headers.ContentLength.HasValue)
                                    {
                                        log.AppendLine($"Weight -> {(httpResponse.Content.Headers.ContentLength.Value / 1024f / 1024f).ToString("F2")}MB ({httpResponse.Content.Headers.ContentLength.Value}bytes)");
                                    }
                                    else
                                    {
                                        log.AppendLine("Headers content-length has no information.");
                                    }
                                }

                                // The body is read as a string first; a Newtonsoft exception is
                                // caught and logged, leaving response null. The content is
                                // buffered, so it can be read again below.
                                string content = await httpResponse.Content.ReadAsStringAsync(cancellationToken);

                                response = JsonConvert.DeserializeObject<TRes>(content, SettingsNewtonsoft);
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine($"\r\n Exception (Newtonsoft.Json): {ex.Message}");
                            }
                            finally
                            {
                                if (detailedLogs)
                                {
                                    log.AppendLine($" || Newtonsoft.Json Total: {sw?.Elapsed - elapsedTimeToHeader}||");
                                }
                            }

                            // Pela descontinuidade do uso do Newtonsoft.NET, foi feita essa adaptacao usando o System.Text.Json como backup.
                            if (response == null)
                            {
                                // The second read works because the content is buffered;
                                // System.Text.Json uses the shared read options, matching property
                                // names case-insensitively as they are written on the type.
                                try
                                {
                                    if (detailedLogs)
                                    {
                                        log.AppendLine($" || Start System.Text.Json: {sw?.Elapsed}");
                                        if (httpResponse.Content.Headers.ContentLength.HasValue)
                                        {
                                            log.AppendLine($"Weight -> {(httpResponse.Content.Headers.ContentLength.Value / 1024f / 1024f).ToString("F2")}MB ({httpResponse.Content.Headers.ContentLength.Value}bytes)");
                                        }
                                        else
                                        {
                                            log.AppendLine("Headers content-length has no information.");
                                        }
                                    }

                                    // Deserializar a resposta da requisicao com System.Text.Json.
                                    var value = await httpResponse.Content.ReadFromJsonAsync<TRes>(JsonDeserializerOptions, cancellationToken);
                                    response = value;

                                    if (detailedLogs)
                                    {
                                        log.AppendLine($" End System.Text.Json: {sw?.Elapsed} || ");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    log.AppendLine($"\r\n Exception (System.Json): {ex.Message}");
                                }
                            }

                            // Both readers gave null, for example on a body of the JSON literal
                            // null, or both threw: the call fails with UnexpectedError and is not
                            // retried.
                            if (response == null)
                            {
                                log.AppendLine($"Api Error-Unexpected, response is null. Con: {uri}");

                                throw new MpkRestException(ErrorCode.UnexpectedError);
                            }
                            else
                            {
                                log.AppendLine($"Api Success-OK Con: {uri}");
                                try
                                {
                                    // WebsiteEnvironment is rebuilt from the response headers; any
                                    // failure there is swallowed, so a header problem never loses
                                    // a body that was already parsed.
                                    response.WebsiteEnvironment = new();
                                    response.WebsiteEnvironment.InitializeFromHeaders(httpResponse.Headers);
                                    if (detailedLogs)
                                    {
                                        log.AppendLine($" WebsiteEnvironment: {response.WebsiteEnvironment.GetStringLog()} || ");
                                    }
                                }
                                catch(Exception)
                                {
                                }

                                return response;
                            }

                        case HttpStatusCode.Unauthorized:
                            log.AppendLine($"Api Error-Unauthorized Attempts:{currentAttempts}, Token: {(string.IsNullOrEmpty(SignatureToken) ? "empty" : "set")}, Con: {uri}");
                            // Taking the semaphore keeps this reset from interleaving with a
                            // refresh in progress on another call; the cleared token makes the
                            // next frame's authorize step request a new one.
                            await lockAuthorization.WaitAsync();
                            SignatureToken = string.Empty;
                            TokenExpirationDate = DateTimeOffset.Now.AddHours(-2);
                            lockAuthorization.Release();

                            currentAttempts++;
                            // A 401 clears the cached token and backdates its expiry so the next
                            // attempt re-authorizes; the retry keeps the caller's cancellation token,
                            // detailed logs, custom headers and timeout.
                            return await PostAttemptsAsync<TRes, TReq>(uri, request, checkAuthentication, currentAttempts, actionOnGetPublishToken, cancellationToken, detailedLogs,
                                customHeaders: customHeaders, lastHttpStatusCode: lastHttpStatusCode, timeout: timeout);

                        // 404 is the only status that yields a null result instead of an
                        // exception.
                        case HttpStatusCode.NotFound:
                            log.AppendLine($"Api Success-NotFound Con: {uri}");
                            return null;

                        // The MpkRestException thrown inside the try is caught by its own
                        // catch, so a 400 always surfaces as a plain BadRequest code without the
                        // body.
                        case HttpStatusCode.BadRequest:
                            log.AppendLine($"Api Error-BadRequest Con: {uri}");
                            try
                            {
                                string content = await httpResponse.Content.ReadAsStringAsync();
                                log.AppendLine($"\t Mes: {content}");
                                throw new MpkRestException(new ErrorMessage()
                                {
                                    Code = ErrorCode.BadRequest,
                                    Details = JsonConvert.SerializeObject(content)
                                },
                                httpResponse);
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine("BadRequest read base http error-> throw an unexpected exception");
                                log.AppendLine($"   Exception message: {ex?.Message}");
                                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                                throw new MpkRestException(ErrorCode.BadRequest);
                            }

                        // 408, 409 and 412 map straight to their error codes without reading the
                        // body.
                        case HttpStatusCode.RequestTimeout:
                            log.AppendLine($"Api Error-Timeout Con: {uri}");
                            throw new MpkRestException(ErrorCode.Timeout);

                        case HttpStatusCode.Conflict:
                            log.AppendLine($"Api Error-Exists Con: {uri}");
                            throw new MpkRestException(ErrorCode.Exists);

                        case HttpStatusCode.PreconditionFailed:
                            log.AppendLine($"Api Error-ConcurrencyCheck Con: {uri}");
                            throw new MpkRestException(ErrorCode.ConcurrencyCheck);

                        case HttpStatusCode.InternalServerError:
                            // A body that is not JSON leaves errorMessage null and goes on to the
                            // raw-text fallback below.
                            ErrorMessage errorMessage = null;
                            try
                            {
                                // ReadFromJsonAsync without options uses the web defaults; only
                                // JsonException is swallowed, and any other read failure goes to
                                // the outer catch.
                                errorMessage = await httpResponse.Content.ReadFromJsonAsync<ErrorMessage>(cancellationToken);
                            }
                            catch (System.Text.Json.JsonException)
                            {
                            }
                            if (errorMessage != null)
                            {
                                log.AppendLine($"Api Error-InternalServerError Con: {uri}\r\n Code: {errorMessage.Code}\r\n Details: {errorMessage.Details}");
                                throw new MpkRestException(errorMessage, httpResponse);
                            }
                            
                            // It's an old error handler just to guarantee the data reading.
                            string generalError = await httpResponse.Content.ReadAsStringAsync();
                            // The raw body text becomes Details, with UnexpectedError as the code.
                            throw new MpkRestException(new ErrorMessage()
                            {
                                Code = ErrorCode.UnexpectedError,
                                Details = generalError
                            },
                                httpResponse);
                        // Covers every status not listed, such as 403 or 503. The MpkRestException
                        // thrown inside the try is caught by its own catch, so whatever the body
                        // holds, this branch ends as a bare UnexpectedError.
                        default:
                            try
                            {
                                log.AppendLine($"   Server returned internal server error. Message read.");
                                string content = await httpResponse.Content.ReadAsStringAsync();
                                var error = JsonConvert.DeserializeObject<ErrorMessage>(content, SettingsNewtonsoft);
                                if (error != null)
                                {
                                    log.AppendLine($"   Error message: {error?.Details} (code: {error?.Code})");
                                    throw new MpkRestException(error, httpResponse);
                                }
                                else
                                {
                                    throw new MpkRestException(new ErrorMessage()
                                    {
                                        Code = ErrorCode.UnexpectedError,
                                        Details = content
                                    },
                                    httpResponse);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine("Authorize read error message -> throw an unexpected exception");
                                log.AppendLine($"   Exception message: {ex?.Message}");
                                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                                throw new MpkRestException(ErrorCode.UnexpectedError);
                            }
                    }
                }

                // Reached only when currentAttempts is at least MaxPostAttempts, since every
                // switch branch returns or throws.
                log.AppendLine($"Api Error-AttemptsExceeded Con: {uri}");
                MpkRestException newException = new MpkRestException(ErrorCode.AttemptsExceeded);
                if (lastHttpStatusCode.HasValue)
                {
                    newException.StatusCode = lastHttpStatusCode.Value;
                }
                throw newException;
            }
            catch (Exception ex)
            {
                // Logs and rethrows unchanged, so exceptions from authorization, cancellation,
                // SendAsync or inner frames reach the caller as thrown; in a retry chain each
                // frame logs the same exception again.
                log.AppendLine($"Api Exception Con: {uri}");
                log.AppendLine($"   Exception message: {ex?.Message}");
                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                throw;
            }
            finally
            {
                // Only the timing lines depend on detailedLogs; Log is called in every case with
                // whatever has been collected.
                if (detailedLogs)
                {
                    log.AppendLine($"Elapsed time: {sw?.Elapsed}");
                    log.AppendLine("########################################################");
                    sw = null;
                }
                Log(log.ToString());
            }
        }

        /// <summary>
        /// Receives one multi-line string per attempt frame, authorization lines included, on
        /// success and failure alike.
        /// </summary>
        public abstract void Log(string message);

        #region Security

        /// <summary>
        /// Reuses the token until TokenExpirationDate, otherwise posts a signed JSON body with a
        /// timestamp; the whole check and refresh run under the semaphore, which is released in
        /// finally on every path.
        /// </summary>
        private async Task AuthorizeV1(StringBuilder log, bool detailedLogs)
        {
            await lockAuthorization.WaitAsync();
            Stopwatch sw = null;
            try
            {
                if (string.IsNullOrEmpty(SignatureToken) || TokenExpirationDate <= DateTimeOffset.Now)
                {
                    if (detailedLogs)
                    {
                        sw = Stopwatch.StartNew();
                        log.AppendLine($"Token is empty: {string.IsNullOrEmpty(SignatureToken)} or expired: {TokenExpirationDate <= DateTimeOffset.Now}");
                    }
                    using var message = new HttpRequestMessage(HttpMethod.Post, AuthorizationRoute);
                    // ToBinary on a UTC DateTime packs the ticks and the Kind into one long; the
                    // same value goes into the body and into the signature.
                    var timestamp = DateTime.UtcNow.ToBinary();

                    // Segurar, nao usar SetSignatureToken
                    var createAuthorizeRequest = new CreateAuthorizeRequest() { TimeStamp = timestamp };
                    // Sign writes its signature onto the request headers from the timestamp.
                    createAuthorizeRequest.Sign(message.Headers, timestamp, "AUTHORIZATION_SIGNING_KEY_PLACEHOLDER");

                    string requestData = JsonConvert.SerializeObject(createAuthorizeRequest);
                    message.Content = new StringContent(requestData, Encoding.UTF8, "application/json");

                    // Sent without the caller's cancellation token or timeout.
                    var httpResponse = await HttpClient.SendAsync(message);

                    if (detailedLogs)
                    {
                        log.AppendLine($"Authorize return status code: {httpResponse.StatusCode} (time: {sw?.Elapsed})");
                    }

                    switch (httpResponse.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            var result = JsonConvert.DeserializeObject<CreateAuthorizeResponse>(await httpResponse.Content.ReadAsStringAsync());
                            if (result != null)
                            {
                                if (HttpHeader.GetSignatureToken(httpResponse.Headers, out string token))
                                {
                                    SignatureToken = token;
                                    // LiveTime is read as minutes: LiveTime 60 received at 10:00
                                    // lets the token be reused until 11:00.
                                    TokenExpirationDate = DateTimeOffset.Now.AddMinutes(result.LiveTime);
                                }
                                else
                                {
                                    // A 200 without a token header clears the token and backdates
                                    // its expiry, so the next authenticated post tries again; the
                                    // current post still goes out.
                                    SignatureToken = string.Empty;
                                    TokenExpirationDate = DateTimeOffset.Now.AddHours(-2);
                                }
                            }
                            else
                            {
                                // A null result leaves the previous token and expiry unchanged.
                                log.AppendLine("Success communication, unfortunately response is null.");
                            }

                            break;

                        case HttpStatusCode.BadRequest:
                            log.AppendLine("   Server returned that request is incorrect.");
                            // Thrown inside the outer try, so it is logged there and rethrown as
                            // BadRequest.
                            throw new MpkRestException(ErrorCode.BadRequest);

                        case HttpStatusCode.InternalServerError:
                        // The MpkRestException built from the body is caught by its own catch, so
                        // the caller always sees UnexpectedError from this branch.
                        default:
                            log.AppendLine($"Authorize error, status code: {httpResponse.StatusCode}");
                            try
                            {
                                log.AppendLine($"   Server returned internal server error. Message read.");
                                string content = await httpResponse.Content.ReadAsStringAsync();
                                var error = JsonConvert.DeserializeObject<ErrorMessage>(content, SettingsNewtonsoft);
                                log.AppendLine($"   Error message: {error?.Details} (code: {error?.Code})");
                                throw new MpkRestException(error, httpResponse);
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine("Authorize read error message -> throw an unexpected exception");
                                log.AppendLine($"   Exception message: {ex?.Message}");
                                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                                throw new MpkRestException(ErrorCode.UnexpectedError);
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLine("Authorize -> throw an unexpected exception");
                log.AppendLine($"   Exception message: {ex?.Message}");
                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                throw;
            }
            finally
            {
                if (detailedLogs && sw != null)
                {
                    sw.Stop();
                    log.AppendLine($"Authorize toked time: {sw.Elapsed}");
                }
                lockAuthorization.Release();
            }
        }

        /// <summary>
        /// Same token check as AuthorizeV1, but the timestamp goes as a form field, the signature
        /// from CalcSignature goes in its own header, and the reply body is a plain integer
        /// lifetime in minutes.
        /// </summary>
        private async Task AuthorizeV2(StringBuilder log, bool detailedLogs)
        {
            await lockAuthorization.WaitAsync();
            Stopwatch sw = null;
            try
            {
                if (string.IsNullOrEmpty(SignatureToken) || TokenExpirationDate <= DateTimeOffset.Now)
                {
                    if (detailedLogs)
                    {
                        sw = Stopwatch.StartNew();
                        log.AppendLine($"Token is empty: {string.IsNullOrEmpty(SignatureToken)} or expired: {TokenExpirationDate <= DateTimeOffset.Now}");
                    }
                    using var message = new HttpRequestMessage(HttpMethod.Post, AuthorizationRoute);

                    var timestamp = DateTime.UtcNow.ToBinary();
                    message.Content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(nameof(CreateAuthorizeRequest.TimeStamp), timestamp.ToString())
                    });

                    // CalcSignature derives the signature from the same timestamp sent in the form
                    // field.
                    var signature = new HttpAuthentication().CalcSignature(timestamp, "AUTHORIZATION_SIGNING_KEY_PLACEHOLDER");
                    HttpHeader.AddSignature(message.Headers, signature);

                    var httpResponse = await HttpClient.SendAsync(message);

                    if (detailedLogs)
                    {
                        log.AppendLine($"Authorize return status code: {httpResponse.StatusCode} (time: {sw?.Elapsed})");
                    }

                    switch (httpResponse.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            // Example: a body of "30" makes the token valid for 30 minutes; a body
                            // that is not an integer leaves the old token and expiry untouched.
                            if(int.TryParse(await httpResponse.Content.ReadAsStringAsync(),out int timeLive))
                            {
                                if (HttpHeader.GetSignatureToken(httpResponse.Headers, out string token))
                                {
                                    SignatureToken = token;
                                    TokenExpirationDate = DateTimeOffset.Now.AddMinutes(timeLive);
                                }
                                else
                                {
                                    SignatureToken = string.Empty;
                                    TokenExpirationDate = DateTimeOffset.Now.AddHours(-2);
                                }
                            }
                            else
                            {
                                log.AppendLine("Success communication, unfortunately response is null.");
                            }
                            break;

                        case HttpStatusCode.BadRequest:
                            log.AppendLine("   Server returned that request is incorrect.");
                            throw new MpkRestException(ErrorCode.BadRequest);

                        case HttpStatusCode.InternalServerError:
                        default:
                            log.AppendLine($"Authorize error, status code: {httpResponse.StatusCode}");
                            try
                            {
                                log.AppendLine($"   Server returned internal server error. Message read.");
                                string content = await httpResponse.Content.ReadAsStringAsync();
                                var error = JsonConvert.DeserializeObject<ErrorMessage>(content, SettingsNewtonsoft);
                                log.AppendLine($"   Error message: {error?.Details} (code: {error?.Code})");
                                throw new MpkRestException(error, httpResponse);
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine("Authorize read error message -> throw an unexpected exception");
                                log.AppendLine($"   Exception message: {ex?.Message}");
                                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                                throw new MpkRestException(ErrorCode.UnexpectedError);
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLine("Authorize -> throw an unexpected exception");
                log.AppendLine($"   Exception message: {ex?.Message}");
                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                throw;
            }
            finally
            {
                if (detailedLogs && sw != null)
                {
                    sw.Stop();
                    log.AppendLine($"Authorize toked time: {sw.Elapsed}");
                }
                lockAuthorization.Release();
            }
        }

        /// <summary>
        /// Sends the same request as AuthorizeV2, but reads the lifetime in seconds and refreshes
        /// TokenExpirationDecrementTime before the stored expiry.
        /// </summary>
        private async Task AuthorizeV3(StringBuilder log, bool detailedLogs)
        {
            await lockAuthorization.WaitAsync();
            Stopwatch sw = null;
            try
            {
                // Example: a lifetime of 3600 received at 10:00 gives an expiry of 11:00 and a
                // dateCompare of 10:30, so refreshing starts at 10:30; any lifetime of 1800
                // seconds or less puts dateCompare in the past at once, so every authenticated
                // post authorizes again.
                var dateCompare = TokenExpirationDate - TokenExpirationDecrementTime;
                if (string.IsNullOrEmpty(SignatureToken) || dateCompare <= DateTimeOffset.Now)
                {
                    if (detailedLogs)
                    {
                        sw = Stopwatch.StartNew();
                        log.AppendLine($"Token is empty: {string.IsNullOrEmpty(SignatureToken)} or expired: {dateCompare <= DateTimeOffset.Now}");
                    }
                    using var message = new HttpRequestMessage(HttpMethod.Post, AuthorizationRoute);

                    var timestamp = DateTime.UtcNow.ToBinary();
                    message.Content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(nameof(CreateAuthorizeRequest.TimeStamp), timestamp.ToString())
                    });

                    var signature = new HttpAuthentication().CalcSignature(timestamp, "AUTHORIZATION_SIGNING_KEY_PLACEHOLDER");
                    HttpHeader.AddSignature(message.Headers, signature);

                    var httpResponse = await HttpClient.SendAsync(message);

                    if (detailedLogs)
                    {
                        log.AppendLine($"Authorize return status code: {httpResponse.StatusCode} (time: {sw?.Elapsed})");
                    }

                    switch (httpResponse.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            if (int.TryParse(await httpResponse.Content.ReadAsStringAsync(), out int timeLive))
                            {
                                httpResponse.Headers.TryGetValues("Token", out var values);
                                if (HttpHeader.GetSignatureToken(httpResponse.Headers, out string token))
                                {
                                    SignatureToken = token;
                                    // Seconds here, unlike the minutes used by AuthorizeV1 and
                                    // AuthorizeV2.
                                    TokenExpirationDate = DateTimeOffset.Now.AddSeconds(timeLive);
                                }
                                else
                                {
                                    SignatureToken = string.Empty;
                                    TokenExpirationDate = DateTimeOffset.Now.AddHours(-2);
                                }
                            }
                            else
                            {
                                log.AppendLine("Success communication, unfortunately response is null.");
                            }
                            break;

                        case HttpStatusCode.BadRequest:
                            log.AppendLine("   Server returned that request is incorrect.");
                            throw new MpkRestException(ErrorCode.BadRequest);

                        case HttpStatusCode.InternalServerError:
                        default:
                            log.AppendLine($"Authorize error, status code: {httpResponse.StatusCode}");
                            try
                            {
                                log.AppendLine($"   Server returned internal server error. Message read.");
                                string content = await httpResponse.Content.ReadAsStringAsync();
                                var error = JsonConvert.DeserializeObject<ErrorMessage>(content, SettingsNewtonsoft);
                                log.AppendLine($"   Error message: {error?.Details} (code: {error?.Code})");
                                throw new MpkRestException(error, httpResponse);
                            }
                            catch (Exception ex)
                            {
                                log.AppendLine("Authorize read error message -> throw an unexpected exception");
                                log.AppendLine($"   Exception message: {ex?.Message}");
                                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                                throw new MpkRestException(ErrorCode.UnexpectedError);
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                log.AppendLine("Authorize -> throw an unexpected exception");
                log.AppendLine($"   Exception message: {ex?.Message}");
                log.AppendLine($"   Exception stacktrace: {ex?.StackTrace}");
                throw;
            }
            finally
            {
                if (detailedLogs && sw != null)
                {
                    sw.Stop();
                    log.AppendLine($"Authorize toked time: {sw.Elapsed}");
                }
                lockAuthorization.Release();
            }
        }

        #endregion

        #region Static

        /// <summary>
        /// These static settings are shared by all instances and subclasses and are created on
        /// first use.
        /// </summary>
        private static JsonSerializerOptions jsonSerializerOptions;
        private static JsonSerializerOptions jsonDeserializerOptions;
        private static JsonSerializerSettings _settingsNewtonsoft;
        private static Newtonsoft.Json.JsonSerializer _jsonSerializer;

        /// <summary>
        /// When writing, properties holding their type's default value are omitted.
        /// </summary>
        private static JsonSerializerOptions JsonSerializerOptions
        {
            get
            {
                if (jsonSerializerOptions == null)
                {
                    jsonSerializerOptions = new JsonSerializerOptions()
                    {
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
                    };
                }

                return jsonSerializerOptions;
            }        
        }

        /// <summary>
        /// Read options built on the web defaults, which match names case-insensitively and accept
        /// numbers given as strings; trailing commas are also accepted, while WriteIndented and the
        /// ignore condition affect only writing.
        /// </summary>
        private static JsonSerializerOptions JsonDeserializerOptions
        {
            get
            {
                if (jsonDeserializerOptions == null)
                {
                    // The defaults are used for reading values but use the following.
                    // CaseInsensitiveProperties = true, (Base Web)
                    // PropertyNameCaseInsensitive = true, (Base Web)
                    // JsonSerializerOptions.DefaultIgnoreCondition: Handling null writing in objects. (Client)
                    // writing JSON values. Default: If handling.Default is Always and no value is specified for IgnoreNullValues, null values will be ignored when(Base Web) 
                    // https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/customize-properties?pivots=dotnet-8-0#naming-policy

                    jsonDeserializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web)
                    {
                        // Segurar caso precise newstonsoft era False, se manter false, causa erro de informacoes grandes.
                        PropertyNamingPolicy = null,
                        WriteIndented = true,
                        AllowTrailingCommas = true, // So a Mobile usa,
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    };
                }

                return jsonDeserializerOptions;
            }
        }

        /// <summary>
        /// Used to write request bodies and to read success and error bodies; null properties are
        /// left out of request JSON, and null values in responses are skipped on read, leaving the
        /// target property at its initial value.
        /// </summary>
        private static JsonSerializerSettings SettingsNewtonsoft
        {
            get
            {
                if (_settingsNewtonsoft == null)
                {
                    _settingsNewtonsoft = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    };
                    _settingsNewtonsoft.Converters.Add(new LngEnumConverter());
                }

                return _settingsNewtonsoft;
            }
        }

        /// <summary>
        /// Besides nulls, this serializer also drops default-valued properties when writing.
        /// </summary>
        private static Newtonsoft.Json.JsonSerializer JsonSerializer
        {
            get
            {
                if (_jsonSerializer == null)
                {
                    _jsonSerializer = Newtonsoft.Json.JsonSerializer.CreateDefault();
                    _jsonSerializer.NullValueHandling = NullValueHandling.Ignore;
                    _jsonSerializer.DefaultValueHandling = DefaultValueHandling.Ignore;
                    _jsonSerializer.Converters.Add(new LngEnumConverter());
                }

                return _jsonSerializer;
            }
        }

        #endregion

        /// <summary>
        /// Works on any client: all default headers are cleared first, so headers the caller set on
        /// a supplied client are lost, and calling it again on the same client does not duplicate
        /// them.
        /// </summary>
        public HttpClient CreateClient(HttpClient client)
        {
            if (client == null)
            {
                client = new HttpClient();
            }

            // Default headers attributes
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Default decompression
            client.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Encoding", "gzip, deflate, br");

            return client;
        }
    }
}
