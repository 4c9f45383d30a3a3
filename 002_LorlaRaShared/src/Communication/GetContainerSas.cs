/*
 * Holds a storage URI with a SAS token string, plus a request that names a storage base URI and a
 * container.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class AzureContainerSas
    {
        public string StorageUri { get; set; }
        public string SasToken { get; set; }

        public AzureContainerSas()
        {
        }
    }
    public class GetContainerSasRequest : BaseRequest
    {
        public Uri StorageBaseUri { get; set; }
        public string ContainerName { get; set; }
    }
}
