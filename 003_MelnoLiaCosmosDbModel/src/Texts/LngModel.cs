/*
 * Holds the shared translation texts: the application name, enum texts, and an internal section of
 * default store-button image links. SetValues copies the enum texts and the internal section from
 * another instance through a JSON round trip, so the two instances stay independent.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Lng;

namespace MelnoLia.CosmosDb.Model.Texts
{
    public class InternalSection
    {
        #region Links        

        /// <summary>
        /// Each link defaults to the English button image, which applies when stored data lacks the
        /// property.
        /// </summary>
        public string LinkIconGooglePlayButton { get; set; } = "https://resources.example/internalresources/appbuttons/GooglePlayButton-EN.png";

        public string LinkIconAppStoreButton { get; set; } = "https://resources.example/internalresources/appbuttons/AppStoreButton-EN.png";

        public string LinkIconMicrosoftStoreButton { get; set; } = "https://resources.example/internalresources/appbuttons/MicrosoftStoreButton-EN.png";

        public string LinkIconAppGalleryButton { get; set; } = "https://resources.example/internalresources/appbuttons/AppGalleryButton-EN.png";

        #endregion Links
    }

    public class LngCommonService : LngBaseService
    {
        public string ApplicationName { get; set; } = "MPK Shared";

        public EnumSection Enums { get; set; } = new();

        public InternalSection InternalSection { get; set; } = new();

        /// <summary>
        /// Only Enums and InternalSection are copied; ApplicationName keeps its current value.
        /// </summary>
        public void SetValues(LngCommonService newValue)
        {
            Enums = JsonConvert.DeserializeObject<EnumSection>(JsonConvert.SerializeObject(newValue.Enums));
            InternalSection = JsonConvert.DeserializeObject<InternalSection>(JsonConvert.SerializeObject(newValue.InternalSection));
        }

        /// <summary>
        /// Identifies the translation set and version that this model matches.
        /// </summary>
        public const string CurrentTranslationId = "MpkCommon_3.2.5";
    }
}
