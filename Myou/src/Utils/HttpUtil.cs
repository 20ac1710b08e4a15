/*
 * Sends a byte body with extra headers and returns the reply text decoded as UTF-8. Exceptions
 * such as WebException for failed connections, timeouts or error status codes pass to the caller.
 * On both the success and the error path, the finally block closes the request stream, aborts the
 * request and closes the response.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Myou.Utils
{
    internal static class HttpUtil
    {
        internal static string Post(string url, string requestMethod, string contentType, Dictionary<string, string> headers, byte[] postData, int timeout)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream reqStream = null;

            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                foreach (var kvPair in headers)
                {
                    request.Headers.Add(kvPair.Key, kvPair.Value);
                }

                request.Method = requestMethod;
                request.ContentType = contentType;
                request.ContentLength = postData.Length;
                // The same millisecond value bounds getting the streams and each read or write on
                // them; TaskItem passes 15000.
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;

                reqStream = request.GetRequestStream();
                reqStream.Write(postData, 0, postData.Length);

                response = (HttpWebResponse) request.GetResponse();
                var responseString = string.Empty;
                using (var stream = response.GetResponseStream())
                {
                    // A missing response stream yields an empty string, which PostEventData treats
                    // as failure.
                    if (stream == null)
                    {
                        return responseString;
                    }
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                    {
                        responseString = sr.ReadToEnd();
                    }
                }

                return responseString;
            }
            finally
            {
                if (reqStream != null)
                {
                    reqStream.Close();
                }

                // Runs after the body has been read, so aborting here does not cut off a reply
                // that is already being returned.
                if(request != null)
                {
                    request.Abort();
                }

                if(response != null)
                {
                    response.Close();
                }
            }
        }
    }
}
