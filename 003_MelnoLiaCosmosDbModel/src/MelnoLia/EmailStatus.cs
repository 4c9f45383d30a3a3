/*
 * Delivery state of a queued email; PermanentError is separate from Error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum EmailStatus
    {
        New = 00,
        Sent = 1,
        Error = 2,
        PermanentError = 3,
    }
}
