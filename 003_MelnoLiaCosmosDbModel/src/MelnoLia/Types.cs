/*
 * Solution and notification-version codes; NotificationsVersion values are spaced, 10 and 30.
 */
namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum SolutionCodes
    {
        MPK = 0,
        Lanralin = 1,
        Talrenia = 2,
        PtAccount = 3,
        GlobalConfig = 4,
    }

    public enum NotificationsVersion
    {
        V2 = 10,
        V3_0 = 30,
    }
}
