/*
 * Switches the sales channel by FriendlyId among the shop's channels available on the current
 * platform. It also trims CachedLng to its twelve newest entries and saves them as JSON to
 * storage.
 */
using LorlaRa.Client.Helpers;
using LorlaRa.Shared.Communication;
using LorlaRa.Shared.Interfaces;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using FileResult = Microsoft.Maui.Storage.FileResult;
using static MelnoLia.CosmosDb.Model.MelnoLia.MpkSolution;

namespace LorlaRa.Client.Services;

public partial class SessionService
{
    public async Task<bool> ChangeSalesChannelByFriendlyId(int friendlyId)
    {
        // SalesChannel is overwritten even when nothing matches. It becomes null if Shop, its
        // Channels or a matching channel is missing, and the method then returns false.
        SalesChannel = Shop?.Channels?.Where(x => x.Availability.IsAvailable(AppEnvironment.GetPtPlatform())).FirstOrDefault(x => x.FriendlyId == friendlyId);
        return SalesChannel != null;
    }

    public async Task SaveApiLng()
    {
        try
        {
            if (CachedLng.Count > 12)
            {
                // Sorted newest DateCreate first, so skipping 12 selects the older entries: 15
                // cached entries lose their 3 oldest.
                Interfaces.CacheLng[] arrayToRemove = CachedLng.OrderByDescending(x => x.DateCreate).Skip(12).ToArray();
                for (int i = 0; i < arrayToRemove.Length; i++)
                {
                    CachedLng.Remove(arrayToRemove[i]);
                }
            }

            if (CachedLng.Count >= 0)
            {
                string pushValue = JsonConvert.SerializeObject(CachedLng);
                PlatformsBase.Storage.PreserveText(pushValue, "Cache", PATH_API_LNG + ".lng");
            }
        }
        catch (Exception ex)
        {
            Logger.ErrorConsole(ex, $"{nameof(SaveApiLng)} -> throw an unexpected exception.");
        }
    }
}
