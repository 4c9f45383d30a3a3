// Stand-in for the app's server: its data, held in memory. The catalogue (shops, subscriptions,
// products, resources, documents, coupons) is read from data/seed.json, written in the model's own
// JSON form; users, logins, orders and logs start empty and change as the routes say.
using System.Collections.Concurrent;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.MelnoLia;
using MelnoLia.CosmosDb.Model.Mpk;
using Newtonsoft.Json;

namespace Backend;

public sealed class BackendState
{
    /// <summary>
    /// The data file: one brand's shops and what they need.
    /// </summary>
    public sealed class Seed
    {
        public MpkBrand Brand { get; set; }
        public MpkSolution Solution { get; set; } = new();
        public List<PtDocument> Documents { get; set; } = new();
        public List<PtSubscriptionTypeMpk> Subscriptions { get; set; } = new();
        public List<MpkShop> Shops { get; set; } = new();
        public List<MpkProduct> Products { get; set; } = new();
        public List<MpkResource> Resources { get; set; } = new();
        public List<MpkCoupon> Coupons { get; set; } = new();
        public List<TalreniaTerminalInfo> Terminals { get; set; } = new();
        public List<ParcelPoint> ParcelPoints { get; set; } = new();
    }

    /// <summary>
    /// A login token of a user: the auth document the app gets back, and when it runs out.
    /// </summary>
    public sealed class Login
    {
        public UserAuth Auth { get; init; }
        public DateTimeOffset Expires { get; set; }
    }

    public Seed Data { get; }
    public Dictionary<Guid, MpkAppUser> Users { get; } = new();
    public Dictionary<string, Login> Logins { get; } = new();
    public Dictionary<Guid, MpkOrder> Orders { get; } = new();
    public List<PtMpkLog> Logs { get; } = new();

    /// <summary>
    /// Stand-in for the mail service: what would have been e-mailed, newest last.
    /// </summary>
    public List<(string To, string Subject, string Body)> Outbox { get; } = new();

    // Shop numbers whose paid subscription a test has marked paid. Static, and set by nothing but
    // SetSubscriptionPaid: no route, setting or data file reaches it.
    private static readonly ConcurrentDictionary<string, bool> paidShops = new(StringComparer.OrdinalIgnoreCase);

    private BackendState(Seed data)
    {
        Data = data;
        foreach (var product in data.Products) product.RefreshMinimalPrice();
        foreach (var shop in data.Shops)
        {
            shop.RefreshLocalValues();
            // Each channel's count of the shop's catalogued products per kind, as the search list shows it.
            var stats = data.Products.Where(p => p.ShopNumber == shop.ShopNumber && shop.GetProductById(p.Id) != null).DistinctBy(p => p.Id)
                .CountBy(p => p.ProductKind).Select(k => new ProductStat { Kind = k.Key, Quantity = k.Value }).ToList();
            foreach (var channel in shop.Channels) channel.ProductsStats = stats;
        }
        foreach (var document in data.Shops.Cast<ICosmosDocument>().Concat(data.Subscriptions).Concat(data.Products)
                     .Concat(data.Resources).Concat(data.Coupons).Concat(data.Documents))
            Touch(document);
    }

    public static BackendState Load(string seedFile) =>
        new(JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedFile), Api.Json));

    /// <summary>
    /// Billing stand-in, for tests only: marks the subscription of a shop paid (or unpaid again).
    /// </summary>
    public static void SetSubscriptionPaid(string shopNumber, bool paid = true)
    {
        if (paid) paidShops[shopNumber] = true;
        else paidShops.TryRemove(shopNumber, out _);
    }

    /// <summary>
    /// A new ETag and time stamp, as the database gives a document on every write.
    /// </summary>
    public static T Touch<T>(T document) where T : ICosmosDocument
    {
        document.ETag = Guid.NewGuid().ToString();
        document.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return document;
    }

    public static T Clone<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, Api.Json), Api.Json);

    public MpkShop Shop(string shopNumber) =>
        Data.Shops.FirstOrDefault(s => s.ShopNumber.Equals(shopNumber?.Trim(), StringComparison.OrdinalIgnoreCase)) ?? throw ApiError.NotFound;

    /// <summary>
    /// The shop's subscription as the billing service sees it now: out of date once expired, and
    /// locked for non-payment when its kind is billed and no payment is recorded.
    /// </summary>
    public PtSubscriptionTypeMpk Subscription(MpkShop shop)
    {
        var stored = Data.Subscriptions.FirstOrDefault(s => s.Uid == shop.SubscriptionId) ?? throw ApiError.NotFound;
        var answer = Clone(stored);
        if (answer.State == PtSubscriptionState.Active && answer.ExpirationDate < DateTimeOffset.UtcNow)
            answer.State = PtSubscriptionState.ExpiredDuDate;
        if (answer.Kind is not (PtSubscriptionKind.Demo or PtSubscriptionKind.Test or PtSubscriptionKind.Trial or PtSubscriptionKind.Free)
            && !paidShops.ContainsKey(shop.ShopNumber))
            answer.PaymentOverdueLock = true;
        answer.ETag = $"{stored.ETag}-{answer.State}-{(answer.PaymentOverdueLock ? "locked" : "open")}";
        return answer;
    }

    public void Send(string to, string subject, string body)
    {
        Outbox.Add((to, subject, body));
        Console.WriteLine($"[mail] to {to}: {subject}: {body}");
    }

    public MpkAppUser AddUser(MpkBrand brand, Action<MpkAppUser> setup)
    {
        var user = new MpkAppUser { Brand = brand, DateCreate = DateTime.UtcNow, DefaultShopNumber = string.Empty };
        setup(user);
        return Users[user.Uid] = Touch(user);
    }

    /// <summary>
    /// Registers a not-registered user in place (same Uid, so its basket stays). An app user's
    /// installation token first gets a fresh app user of its own to fall back to at sign-out.
    /// </summary>
    public void Register(MpkAppUser user, string email)
    {
        foreach (var login in Logins.Values.Where(l => l.Auth.LorlaRaDefaultAppUser == user.Uid).ToList())
            login.Auth.LorlaRaDefaultAppUser = AddUser(user.Brand, u => (u.IsNativeAppUser, u.DefaultShopNumber) = (true, user.DefaultShopNumber)).Uid;
        (user.IsTempUser, user.IsNativeAppUser, user.Email) = (false, false, email);
    }

    public MpkAppUser User(Guid uid) => Users.TryGetValue(uid, out var user) ? user : throw ApiError.NotFound;

    public MpkOrder Order(Guid uid) => Orders.TryGetValue(uid, out var order) ? order : throw ApiError.NotFound;

    /// <summary>
    /// The owner of a login token that has not run out, or null.
    /// </summary>
    public Login LoginOf(string token) =>
        !string.IsNullOrEmpty(token) && Logins.TryGetValue(token, out var login) && login.Expires > DateTimeOffset.UtcNow ? login : null;

    public Login AddLogin(MpkAppUser user, TimeSpan lifetime, UserAuthType action = UserAuthType.AutoLogin, string token = null)
    {
        var auth = new UserAuth { Action = action, UserUid = user.Uid, Brand = user.Brand, Email = user.Email, ProgramName = "LorlaRa" };
        if (token != null) auth.Token = token;
        auth.TimeToLive = (int)Math.Min(int.MaxValue, lifetime.TotalSeconds);
        var login = new Login { Auth = Touch(auth), Expires = DateTimeOffset.UtcNow + lifetime };
        Logins[auth.Token] = login;
        return login;
    }

    /// <summary>
    /// A registered user of the brand whose e-mail, or phone digits, match; temporary and app
    /// users have no login of their own.
    /// </summary>
    public MpkAppUser Registered(MpkBrand brand, string emailOrPhone)
    {
        if (string.IsNullOrWhiteSpace(emailOrPhone)) return null;
        var text = emailOrPhone.Trim().ToLowerInvariant();
        var digits = new string(text.Where(char.IsDigit).ToArray());
        return Users.Values.FirstOrDefault(u => u.Brand == brand && !u.IsNotRegisteredUser &&
            (u.Email == text || (digits.Length > 0 && !text.Contains('@') && u.PhoneNormalized == digits)));
    }
}
