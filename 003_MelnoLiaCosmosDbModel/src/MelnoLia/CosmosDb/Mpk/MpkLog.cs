/*
 * Terminal log enums; this namespace omits Model, unlike most files here. WorkflowState orders
 * idle, service and order-handling states by number.
 */
namespace MelnoLia.CosmosDb.Mpk
{
    public enum LogLevel
    {
        Trace = 0,
        InfoMessage = 1,
        Warning = 2,
        Error = 3,
    }

    public enum ObjectType
    {
        Log = 0,
        State = 1,
    }

    public enum Source
    {
        System = 0,
        Operator = 1,
        Customer = 2,
    }

    public enum WorkflowState
    {
        Offline = 0,
        Idle = 1,
        Service = 2,
        OrderStart = 3,
        OrderPrinting = 4,
        OrderFinish = 5,
        OrderService = 6,
        OrderDownloading = 7,
    }
}
