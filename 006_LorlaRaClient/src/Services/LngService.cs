/*
 * Provides localization through the shared base service and adds nothing of its own.
 */
using LorlaRa.Shared.Localization;

namespace LorlaRa.Client.Services
{
  public class LngService : LngSharedBaseService
  {
    public LngService() : base()
    {
    }
  }
}
