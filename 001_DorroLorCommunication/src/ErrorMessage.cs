/*
 * Error payload pairing an optional ErrorCode with free text. Factory methods build it from
 * exceptions, and a lookup turns the code into localized text through an LngEnum table.
 */
using MelnoLia.CosmosDb.Model.Lng;
using System;

namespace DorroLor.Communication
{
    public class ErrorMessage
    {
        public ErrorCode? Code { get; set; }
        public string Details { get; set; } = "Unexpected exception has occurred, please try again later.";

        /// <summary>
        /// With no code set, this returns an empty string and never touches the table.
        /// </summary>
        public string GetMessage(LngEnum<ErrorCode> restErrorCodes)
        {
            if (!Code.HasValue)
                return string.Empty;

            return restErrorCodes[Code.Value];
        }

        /// <summary>
        /// Code is always UnexpectedError. Details is releaseDetails unless that is null or empty;
        /// then the fixed fallback sentence is used. For example, releaseDetails "" yields the
        /// fallback.
        /// </summary>
        public static ErrorMessage CreateByException(Exception ex, string debugDetails, string releaseDetails = null)
        {
            return new ErrorMessage
            {
                Code = ErrorCode.UnexpectedError,
                Details = string.IsNullOrEmpty(releaseDetails) ? "Unexpected exception has occurred, please try again later." : releaseDetails
            };
        }


        public static ErrorMessage CreateByMpkRestException(MpkRestException ex, string releaseDetails = null)
        {
            return new ErrorMessage
            {
                Code = ex?.Code,
                Details = string.IsNullOrEmpty(releaseDetails) ? "Unexpected exception has occurred,please try again later." : releaseDetails
            };
        }

    }
}
