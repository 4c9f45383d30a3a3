/*
 * Identifies legal documents by the app they belong to; values 0–1 are for the app and 2–5 for
 * admin.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum DocumentTypes
    {
        // +--------------------------MpkApp
        MpkAppPrivacyPolicy = 00, 
        MpkAppTermsAndCondition = 1,
        // +--------------------------MpkAdmin
        MpkAdminPrivacyPolicy = 2,
        MpkAdminTermsAndCondition = 3,
        MpkAdminSoftwareLicense = 4,
        MpkAdminPersonalDataProcessing = 5,
    }
}
