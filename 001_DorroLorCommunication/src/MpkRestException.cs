/*
 * Exception carrying an HTTP status, an optional ErrorCode and details text. It is built either
 * from a bare code or from an ErrorMessage plus the HTTP response it came with. GetMessage maps
 * the code to localized text, and GetDevMessage formats every field for diagnostics.
 */
using MelnoLia.CosmosDb.Model.Lng;
using System;
using System.Net;
using System.Net.Http;

namespace DorroLor.Communication
{
    public class MpkRestException : Exception
    {
        public HttpStatusCode StatusCode { get; set; }
        public ErrorCode? Code { get; set; }
        public string Details { get; set; }

        public string GetMessage(LngEnum<ErrorCode> restErrorCodes)
        {
            if (!Code.HasValue)
                return string.Empty;

            return restErrorCodes[Code.Value];
        }

        /// <summary>
        /// StatusCode keeps its default of 0 and Details stays null.
        /// </summary>
        public MpkRestException(ErrorCode code)
        {
            Code = code;
        }
        
        /// <summary>
        /// httpResponseMessage is read without a null check and must be non-null. A null
        /// errorMessage only leaves Code and Details null.
        /// </summary>
        public MpkRestException(ErrorMessage errorMessage, HttpResponseMessage httpResponseMessage)
        {
            StatusCode = httpResponseMessage.StatusCode;
            Code = errorMessage?.Code;
            Details = errorMessage?.Details;
        }

        /// <summary>
        /// Both overloads return the same five CRLF-separated lines. Message comes from the base
        /// Exception, whose constructor gets no text here.
        /// </summary>
        public string GetDevMessage(LngEnum<ErrorCode> restErrorCodes)
        {
            return $" ApiErrorCode: {Code}\r\n HttpCode: {StatusCode}\r\n Details: {Details}\r\n ExMessage: {Message}\r\n ExInnerException: {InnerException}";
        }

        public string GetDevMessage()
        {
            return $" ApiErrorCode: {Code}\r\n HttpCode: {StatusCode}\r\n Details: {Details}\r\n ExMessage: {Message}\r\n ExInnerException: {InnerException}";
        }
    }
}
