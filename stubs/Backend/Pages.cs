// Stand-in for the app's server: the plain pages the app opens on its server address (order
// status, parcel-point picker, Talrenia return), and plain stand-ins for the outside services it
// sends the user to (the payment page and Google/Facebook sign-in). Each answers from the state.
using System.Net;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Mpk;

namespace Backend;

public static class Pages
{
    public static void Map(WebApplication app, BackendState state, string dataFolder)
    {
        app.MapGet("/", () => Page("Backend stand-in", "<p>The app's server stand-in is running. API: POST /api/&lt;route&gt;.</p>"));
        app.MapGet("/resources/{file}", (string file) =>
            File.Exists(Path.Combine(dataFolder, "resources", Path.GetFileName(file)))
                ? Results.File(Path.Combine(dataFolder, "resources", Path.GetFileName(file)), Path.GetExtension(file) == ".svg" ? "image/svg+xml" : "image/png")
                : Results.NotFound());

        app.MapGet("/order/status", (HttpRequest r) => OrderPage(state, r, "Order status"));
        app.MapGet("/order/talrenia/return", (HttpRequest r) => OrderPage(state, r, "Thank you for your order"));

        // Parcel-point widget: the app's web view closes on a URL with "success" or "cancel".
        app.MapGet("/parcel-point/init", (HttpRequest r) =>
        {
            var (order, delivery) = (r.Query["order-uid"].ToString(), r.Query["delivery-uid"].ToString());
            var points = state.Data.ParcelPoints.Where(p => p.Operator.Equals(r.Query["parcel-point-name"], StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(r.Query["parcel-point-name"]));
            var list = string.Join("", points.Select(p =>
                $"<li><a href=\"/parcel-point/select?order-uid={H(order)}&delivery-uid={H(delivery)}&point={H(p.PointID)}\">{H(p.Name)}</a> {H(p.AddressLine1)}, {H(p.AddressLine2)}</li>"));
            return Page("Pick a parcel point", $"<ul>{list}</ul><p><a href=\"/parcel-point/cancel\">Cancel</a></p>");
        });
        app.MapGet("/parcel-point/select", (HttpRequest r) =>
        {
            lock (state)
            {
                var point = state.Data.ParcelPoints.FirstOrDefault(p => p.PointID == r.Query["point"]);
                if (point == null || !Guid.TryParse(r.Query["order-uid"], out var uid) || !state.Orders.TryGetValue(uid, out var order)) return Results.NotFound();
                order.DeliveryParcelPoint = point;
                if (Guid.TryParse(r.Query["delivery-uid"], out var delivery)) order.DeliveryMethodUid = delivery;
                BackendState.Touch(order);
            }
            return Page("Parcel point saved", "<script>location.href='/parcel-point/success';</script><a href=\"/parcel-point/success\">Back to the app</a>");
        });
        app.MapGet("/parcel-point/success", () => Page("Parcel point saved", ""));
        app.MapGet("/parcel-point/cancel", () => Page("No parcel point picked", ""));

        // Payment service stand-in: payments are billing, so nothing is charged and the order stays unpaid.
        app.MapGet("/pay/init", (HttpRequest r) =>
        {
            MpkOrder order;
            lock (state) order = Guid.TryParse(r.Query["ticket"], out var ticket) ? state.Orders.Values.FirstOrDefault(o => o.PaymentTicketUId == ticket) : null;
            return order == null
                ? Results.NotFound()
                : Page("Online payment", $"<p>Order {H(order.OrderNumber)} of shop {H(order.ShopNumber)}: {order.TotalValue:0.00} {H(order.CurrencyCode)}.</p>" +
                                         "<p>Online payment is not available in this stand-in; the order stays unpaid. Return to the app.</p>");
        });

        // Google/Facebook sign-in stand-in: an e-mail address is enough; back to the app's sign-in page with a token.
        app.MapGet("/social/{provider}", (string provider, HttpRequest r) => Page($"Sign in with {provider} (stand-in)",
            $"<form method=\"post\"><input type=\"hidden\" name=\"user\" value=\"{H(r.Query["user"])}\"><input type=\"hidden\" name=\"shop\" value=\"{H(r.Query["shop"])}\">" +
            "<input type=\"hidden\" name=\"back\" id=\"back\"><label>E-mail <input name=\"email\" type=\"email\" required></label> <button>Sign in</button></form>" +
            "<script>document.getElementById('back').value = document.referrer ? new URL(document.referrer).origin : '';</script>"));
        app.MapPost("/social/{provider}", async (string provider, HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            string token;
            lock (state) token = SocialLogin(state, provider, form["email"], form["user"]);
            if (token == null) return Results.BadRequest();
            var back = Uri.TryCreate(form["back"], UriKind.Absolute, out var origin) && origin.Scheme.StartsWith("http") ? origin.GetLeftPart(UriPartial.Authority) : "https://0.0.0.0";
            var shop = form["shop"].ToString();
            return Results.Redirect(provider == "google"
                ? $"{back}/{(string.IsNullOrEmpty(shop) ? "" : Uri.EscapeDataString(shop) + "/")}user/sign-in?token-login-google={token}"
                : $"{back}/sign-in?token-login-facebook={token}");
        });
    }

    /// <summary>
    /// The registered user with this e-mail, or the session's not-registered user made one (or a
    /// new user), linked to the provider; answers a login token.
    /// </summary>
    private static string SocialLogin(BackendState state, string provider, string email, string sessionUser)
    {
        if (string.IsNullOrWhiteSpace(email) || provider is not ("google" or "facebook")) return null;
        var user = state.Registered(state.Data.Brand, email);
        if (user == null)
        {
            user = Guid.TryParse(sessionUser, out var uid) && state.Users.TryGetValue(uid, out var session) && session.IsNotRegisteredUser
                ? session : state.AddUser(state.Data.Brand, _ => { });
            state.Register(user, email);
        }
        var id = $"{provider}-{Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(user.Email)))[..16]}";
        if (provider == "google") (user.GoogleId, user.DateGoogleLinked) = (id, DateTimeOffset.UtcNow);
        else (user.FacebookId, user.DateFacebookLinked) = (id, DateTimeOffset.UtcNow);
        BackendState.Touch(user);
        return state.AddLogin(user, TimeSpan.FromDays(30), UserAuthType.AutoLogin).Auth.Token;
    }

    private static IResult OrderPage(BackendState state, HttpRequest r, string title)
    {
        MpkOrder order;
        lock (state) order = Guid.TryParse(r.Query["order"], out var uid) && state.Orders.TryGetValue(uid, out var found) ? BackendState.Clone(found) : null;
        if (order == null || (!string.IsNullOrEmpty(r.Query["shop"]) && !order.ShopNumber.Equals(r.Query["shop"], StringComparison.OrdinalIgnoreCase)))
            return Page(title, "<p>No such order.</p>", 404);
        var lines = string.Join("", order.Products.Select(p => $"<li>{H(p.ProductName)} × {p.Quantity}: {p.Value:0.00} {H(order.CurrencySymbol)}</li>"));
        return Page(title,
            $"<p>Order {H(order.OrderNumber ?? "(not placed)")} of shop {H(order.ShopNumber)}, {order.OrderDate:yyyy-MM-dd HH:mm}</p>" +
            $"<p>Status: {order.OrderStatus}. Payment: {order.PaymentStatus} ({order.PaymentMethod}).</p><ul>{lines}</ul>" +
            $"<p>Total: {order.TotalValue:0.00} {H(order.CurrencySymbol)}</p>" +
            (order.DeliveryParcelPoint != null ? $"<p>Parcel point: {H(order.DeliveryParcelPoint.Name)}</p>" : ""));
    }

    private static string H(string text) => WebUtility.HtmlEncode(text ?? string.Empty);

    private static IResult Page(string title, string body, int status = 200) => Results.Content(
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{H(title)}</title></head>" +
        $"<body style=\"font-family:sans-serif;margin:1.5em\"><h1 style=\"font-size:1.3em\">{H(title)}</h1>{body}</body></html>", "text/html; charset=utf-8", null, status);
}
