/*
 * Maps the listed REST error codes to the texts shown for them, through an LngEnum of code and
 * label pairs in the section shared by app and server.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Lng;

namespace LorlaRa.Shared.Localization.SectionsShared;

public class EnumSectionShared
{
   public LngEnum<ErrorCode> RestErrorCode { get; set; } = new(
      (ErrorCode.SignatureError, "Signature error"),
      (ErrorCode.AttemptsExceeded, "The maximum number of attempts to connect to the server has been reached."),
      (ErrorCode.UnexpectedError, "Unexpected error"),
      (ErrorCode.BadRequest, "Bad request"),
      (ErrorCode.Timeout, "Timeout"),
      (ErrorCode.Exists, "Exists"),
      (ErrorCode.ConcurrencyCheck, "Concurrency check"),
      (ErrorCode.PayProviderTestError, "Payment provider test error"),
      (ErrorCode.PayProviderError, "Payment provider error"));
}
