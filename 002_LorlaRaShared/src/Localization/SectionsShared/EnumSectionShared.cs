using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsShared;

public class EnumSectionShared
{
   /// <summary>
   /// Each entry pairs an ErrorCode with its display text. Codes left out of this list have no
   /// English label in this section.
   /// </summary>
   public LngEnum<ErrorCode> RestErrorCode { get; set; } = new(
      new(ErrorCode.BadSignature, "Signature error"),
      new(ErrorCode.ConnectionRetryExceeded, "The maximum number of attempts to connect to the server has been reached."),
      new(ErrorCode.UnexpectedError, "Unexpected error"),
      new(ErrorCode.BadRequest, "Bad request"),
      new(ErrorCode.Timeout, "Timeout"),
      new(ErrorCode.Exists, "Exists"),
      new(ErrorCode.ConcurrencyCheck, "Concurrency check"),
      new(ErrorCode.PaymentProviderTestErrorResponse, "Payment provider test error"),
      new(ErrorCode.PaymentProviderErrorResponse, "Payment provider error"));
}
