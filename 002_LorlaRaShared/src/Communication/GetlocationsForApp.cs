/*
 * Request for the locations of a shop number and brand. The response returns a list of locations
 * (id, name, friendly number), an accepted flag and a rejection message.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;

public class GetLocationsRequest : BaseRequest
{
    public string ShopNumber { get; set; }
    public MpkBrand Brand { get; set; }
}

public class GetLocationsResponse : BaseResponse
{
    public class MpkLocation
    {
        public Guid UId { get; set; }

        public string Name { get; set; }

        public int FriendlyId { get; set; }
    }

    public List<MpkLocation> Locations { get; set; }
    public bool Accepted { get; set; }

    public string RejectionMessage { get; set; }
}
