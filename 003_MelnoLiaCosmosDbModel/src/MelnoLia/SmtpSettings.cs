/*
 * Holds a shop's own SMTP connection settings, with port 587 and StartTls as the defaults, and
 * chooses the From address for outgoing mail. The shop's sender values are used only when the shop
 * uses a custom server and that server is verified; otherwise the brand address and program name
 * are used.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia;

public class SmtpSettings
{
    public string ServerHostName { get; set; }
    public int Port { get; set; } = 587;
    [JsonConverter(typeof(StringEnumConverter))]
    public SmtpConnectionSecurity ConnectionSecurity { get; set; } = SmtpConnectionSecurity.StartTls;
    public string UserName { get; set; }
    public string Password { get; set; }
    public string SenderEmailAddress { get; set; }
    public string SenderName { get; set; }
    public bool IsVerified { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public SmtpAuthenticationMethod AuthenticationMethod { get; set; }

    /// <summary>
    /// The address and the name fall back separately. For example, a verified custom server with a
    /// sender name but an empty address gives brandFromAddress with the custom name. If
    /// UseCustomEmailServer is true, CustomEmailSettings must not be null.
    /// </summary>
    public static EmailAddress GetFromAddress(MpkShop shop, string programName, string brandFromAddress)
    {
        string senderEmailAddress = null;
        string senderName = null;
        if (shop.UseCustomEmailServer && shop.CustomEmailSettings.IsVerified)
        {
            if (!string.IsNullOrEmpty(shop.CustomEmailSettings.SenderEmailAddress))
            {
                senderEmailAddress = shop.CustomEmailSettings.SenderEmailAddress;
            }
            if (!string.IsNullOrEmpty(shop.CustomEmailSettings.SenderName))
            {
                senderName = shop.CustomEmailSettings.SenderName;
            }
        }

        if (string.IsNullOrEmpty(senderEmailAddress))
        {
            senderEmailAddress = brandFromAddress;
        }
        if (string.IsNullOrEmpty(senderName))
        {
            senderName = programName;
        }

        return new EmailAddress(senderEmailAddress, senderName);
    }
}
