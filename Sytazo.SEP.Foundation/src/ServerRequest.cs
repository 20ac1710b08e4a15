using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation.Utilities;

namespace Sytazo.SEP.Foundation
{
    /// <summary>
    /// Posts requests to the cloud server for the account and cloud resource services.
    /// </summary>
    public static class ServerRequest
    {
        public const string AppName = "CyriDex";

        /// <summary>
        /// Signs an ISignatureRequest with the token, a time stamp and the app name, then posts it.
        /// A failure comes back as a response whose StatusCode says why, never as an exception.
        /// Null means the answer was a file, saved where the download request says.
        /// </summary>
        public static TResponse Post<TResponse>(string webAddress, JsonRequest request, string tokenId) where TResponse : BasicResponse, new()
        {
            var signatureRequest = request as ISignatureRequest;
            if (signatureRequest != null)
            {
                signatureRequest.TokenId = tokenId;
                signatureRequest.TimeStamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                signatureRequest.AppName = AppName;
                signatureRequest.Signature = CryptoHelper.Encrypt32(tokenId + signatureRequest.TimeStamp + AppName);
            }
            try
            {
                return JsonHttpClient.Send<TResponse>(webAddress, request);
            }
            catch (UriFormatException e)
            {
                return Failed<TResponse>(ResponseCode.InvalidUri, e);
            }
            catch (WebException e)
            {
                return Failed<TResponse>(e.Status == WebExceptionStatus.Timeout ? ResponseCode.TimeOut : ResponseCode.WebError, e);
            }
            catch (IOException e)
            {
                return Failed<TResponse>(ResponseCode.WebError, e);
            }
            catch (SerializationException e)
            {
                return Failed<TResponse>(ResponseCode.WebError, e);
            }
        }

        private static TResponse Failed<TResponse>(ResponseCode code, Exception e) where TResponse : BasicResponse, new()
        {
            return new TResponse { StatusCode = code, ErrorMessage = e.Message };
        }
    }
}
