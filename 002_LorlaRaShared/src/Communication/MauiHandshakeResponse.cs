using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Obiekt zwracany w odpowiedzi na zapytanie o weryfikację wersji. Jeśli dostępna wersja to w obiekcie zwrotnym jest adres url do pobrania
    /// </summary>
    public class MauiHandshakeResponse : BaseResponse
    {
        /// <summary>
        /// Numer sklepu, który może posłużyć do określenia sklepu, którego dotyczy zapytanie. Może nie być ustawiony w przypadku powrotu lokalnych danych
        /// </summary>
        public string ShopNumber { get; set; }
        /// <summary>
        /// Uid użytkownika w imieniu którego są przesłane dane. W przypadku nie zalogowanego użytkownika będzie null.
        /// </summary>
        public System.Guid? UserUid { get; set; }
        /// <summary>
        /// Nazwa uzytkownika. W przypadku nie zalogowanego użytkownika będzie null.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Token użytkownika JWT. W przypadku nie zalogowanego użytkownika będzie null.
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// Odpowiedź na zapytanie o zgodność wersji klienta z wersją backendu. Jeśli klient maui ma taką samą wersję co defoltowy sklep (1) to wersja jest uznana jako zgodna.
        /// </summary>
        public VersionResponses VersionResponse { get; set; }

        /// <summary>
        /// Szczegółowa informacja o dostępnej wersji.
        /// </summary>
        public string NewestVersion { get; set; }
        /// <summary>
        /// Free text that goes with VersionResponse; it has no doc comment, so its content is set
        /// by the server side only.
        /// </summary>
        public string ResponseMessage { get; set; }

        /// <summary>
        /// Wskazuje adres url aktualnego sklepu App Store (iOS lub Android w zależności od aktualnej platformy). Backend ma informacje o wszystkich sklepach.
        /// </summary>
        public string AppShopUrl { get; set; }

        /// <summary>
        /// Adres serwera, do którego maui będzie się łączyło. Dzięki temu maui nie grzebie się w configu
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// Informacja czy maui ma informację uznać za pochodzącą z RC - czyli czy wersja zgłosi się tu jako beta serwer - na razie to ma znaczenie tylko w package maui.
        /// W przyszłości (kiedy będzie sklep beta) to będzie informacja z jakiego sklepu pobrać informacje. Na razie te informacje idą do TrackingInformation.
        /// </summary>
        public bool ReportAsBetaServer { get; set; }
        /// <summary>
        /// The values are explicit because the number is what goes over the wire; renumbering
        /// breaks older clients that still hold the old mapping.
        /// </summary>
        public enum VersionResponses
        {
            UpToDate = 0, // fine nothing more to do
            OptionalUpdateAvailable = 1, // optional to update
            ObligatoryUpdateAvailable = 2, // critical. obligatory to update
            /// <summary>
            /// Value 3 makes the app treat the server as a release candidate one rather than signal
            /// an update.
            /// </summary>
            TreateAsRCVersion = 3, // jak apka uzna będzie miała soft backend = dev backend, na potrzeby RC
            /// <summary>
            /// Value 4 means the client should hold off and try again later, not that an update is
            /// needed.
            /// </summary>
            TemporaryDisabled = 4, // można zrobić screen z informacją aby wrócić za jakis czas  
        }
    }
}
