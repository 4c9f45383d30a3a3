/*
 * Groups a user's system consent with per-shop consents keyed by string.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Interfaces;

public class FormUserAllConsentModel
{
    public MpkAppUserConsent ConsentSystem { get; set; } = new();
    public Dictionary<string, MpkAppUserConsent> ConsentsShop { get; set; } = new();
}
