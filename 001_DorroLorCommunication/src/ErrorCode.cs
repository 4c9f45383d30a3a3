namespace DorroLor.Communication
{
    /// <summary>
    /// Values are explicit because they are sent as numbers; renumbering would change their meaning
    /// between services.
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
        AuthorizationError = 9
    }
}
