using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace LorlaRa.Client.PlatformsBase
{
    /// <summary>
    /// What the app keeps about this device: its installation token (in secure storage), the last
    /// opened shop number (in preferences, under the key SessionService uses too) and the device's
    /// preferred languages.
    /// </summary>
    public class Device
    {
        private const string PATH_INSTALLATION_TOKEN = "InstallationToken";
        private const string PATH_LAST_MPK_SHOP_NUMBER = "LastShop";

        static Device instance;
        public static Device Instance
        {
            get
            {
                if (instance == null)
                    instance = new Device();
                return instance;
            }
        }

        /// <summary>
        /// A token made once per installation and kept in secure storage; the same token is
        /// returned on every later call.
        /// </summary>
        public string InstallationToken()
        {
            // Secure storage is asynchronous; it is read off the calling (UI) thread so the wait
            // cannot block its own continuation.
            var token = Task.Run(() => SecureStorage.Default.GetAsync(PATH_INSTALLATION_TOKEN)).GetAwaiter().GetResult();
            if (string.IsNullOrWhiteSpace(token))
            {
                token = Guid.NewGuid().ToString("N");
                Task.Run(() => SecureStorage.Default.SetAsync(PATH_INSTALLATION_TOKEN, token)).GetAwaiter().GetResult();
            }
            return token;
        }

        /// <summary>
        /// Empty when no shop has been opened yet.
        /// </summary>
        public string GetLastShopNumber()
        {
            return Preferences.Default.Get(PATH_LAST_MPK_SHOP_NUMBER, string.Empty) ?? string.Empty;
        }

        public void SetLastShopNumber(string shopNumber)
        {
            Preferences.Default.Set(PATH_LAST_MPK_SHOP_NUMBER, shopNumber);
        }

        /// <summary>
        /// The device's language as culture names, most preferred first, e.g. ["pl-PL", "pl"];
        /// empty when the device has no specific language.
        /// </summary>
        public string[] GetPreferredLanguageCodes()
        {
            var culture = CultureInfo.CurrentUICulture;
            if (string.IsNullOrEmpty(culture.Name))
                return Array.Empty<string>();
            if (culture.IsNeutralCulture || string.IsNullOrEmpty(culture.Parent.Name))
                return new[] { culture.Name };
            return new[] { culture.Name, culture.Parent.Name };
        }
    }
}
