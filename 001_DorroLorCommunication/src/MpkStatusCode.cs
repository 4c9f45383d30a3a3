namespace DorroLor.Communication
{
    /// <summary>
    /// Outcome of a call as the client reports it. Values follow the HTTP status codes, so the
    /// default value 0 never reads as OK.
    /// </summary>
    public enum MpkStatusCode
    {
        OK = 200
    }
}
