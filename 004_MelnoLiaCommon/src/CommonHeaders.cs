/*
 * Holds string constants for request header names and for PT-prefixed setting keys.
 */
namespace MelnoLia.Common
{
    public static class CommonHeaders
    {
        #region Headers
        /// <summary>
        /// These are const, so their values are compiled into calling assemblies, and changing one
        /// requires rebuilding those assemblies.
        /// </summary>
        public const string Signature    = "Signature";
        public const string Token        = "Token";
        public const string AuthToken    = "AuthToken";

        #endregion Headers

        #region Azure settings  

        public const string AzureSettingsIsBeta        = "PT-IS-BETA";
        public const string AzureSettingsInstanceId    = "PT-INSTANCE-ID";
        public const string AzureSettingsComputerName  = "PT-COMPUTER-NAME";
        public const string AzureSettingsCustomSlotName = "PT-CUSTOM-SLOT-NAME";

        #endregion Azure settings
    }
}
