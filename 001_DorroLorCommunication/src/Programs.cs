/*
 * Calling-program identifiers with fixed numeric values, so existing numbers stay stable when
 * members are appended.
 */
namespace DorroLor.Communication
{
    public enum Programs
    {
        LorlaRa = 0,
        DorroLorAdmin = 1,
        LngService = 2,
        Downloader = 3,
        PrintingTerminal = 4
    }
}
