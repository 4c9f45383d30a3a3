/*
 * Numeric error codes used by ErrorMessage and MpkRestException.
 */
namespace DorroLor.Communication
{
    /// <summary>
    /// Every member has an explicit value from 0 to 17. Appending a new member keeps existing
    /// numbers stable. Renumbering changes what any stored or sent integer means.
    /// </summary>
    public enum ErrorCode
    {
        SignatureError = 0,
        AttemptsExceeded = 1,
        UnexpectedError = 2,
        BadRequest = 3,
        Timeout = 4,
        Exists = 5,
        ConcurrencyCheck = 6,
        PayProviderTestError = 7,
        PayProviderError = 8,
        AuthorizationError = 9,
        Concurrency = 10,
        UserConcurrency = 11,
        DocumentChanged = 12,
        EmailExists = 13,
        PhoneExists = 14,
        DataAlreadyExists = 15,
        WrongTimestamp = 16,
        CheckoutConcurrencyDetectedOfMetadata = 17
    }
}
