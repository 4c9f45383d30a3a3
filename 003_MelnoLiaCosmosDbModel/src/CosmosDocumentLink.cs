/*
 * Holds a self link and a partition key, settable through either constructor or the setters.
 */
namespace MelnoLia.CosmosDb.Model;

public class CosmosDocumentLink
{
    public CosmosDocumentLink(string selfLink, string partitionKey)
    {
        SelfLink = selfLink;
        PartitionKey = partitionKey;
    }

    public CosmosDocumentLink()
    {

    }

    public string SelfLink { get; set; }
    public string PartitionKey { get; set; }
}
