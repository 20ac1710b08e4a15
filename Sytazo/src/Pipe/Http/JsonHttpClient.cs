using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Sytazo.Pipe.Http
{
    /// <summary>
    /// Posts a request's JSON to webAddress + ApiPrefix + api and reads the JSON answer. Network
    /// failures reach the caller as WebException, a bad address as UriFormatException.
    /// </summary>
    public static class JsonHttpClient
    {
        /// <summary>
        /// Upload chunk size: the file is read and sent in blocks of at most this many bytes, and
        /// each block gives one progress report. A 200 KB file reports at 0, 64, 128, 192 and 200
        /// KB.
        /// </summary>
        private const int BlockSize = 64 * 1024;

        /// <summary>
        /// Milliseconds, used for both the connect/response wait and each stream read or write. It
        /// is shared by every call, so changing it affects all later requests.
        /// </summary>
        public static int Timeout = 30000;

        /// <summary>
        /// For a DownloadFileRequest whose answer is a file rather than JSON, the file is saved at
        /// SavePath and null is returned.
        /// </summary>
        public static TResponse Send<TResponse>(string webAddress, JsonRequest request) where TResponse : JsonResponse
        {
            // The request's class must carry a ReqeustAttribute; it alone gives the address and
            // the method.
            var attribute = (ReqeustAttribute)Attribute.GetCustomAttribute(request.GetType(), typeof(ReqeustAttribute));
            // TrimEnd means a webAddress with or without a trailing slash gives the same URI.
            var http = (HttpWebRequest)WebRequest.Create(new Uri(webAddress.TrimEnd('/') + attribute.ApiPrefix + attribute.Api));
            http.Method = attribute.ReqeustType == ReqeustType.Post ? "POST" : "GET";
            http.Timeout = Timeout;
            http.ReadWriteTimeout = Timeout;
            // Only POST sends the serialized request. A GET sends none of the request's fields.
            if (attribute.ReqeustType == ReqeustType.Post)
            {
                WriteBody(http, request);
            }
            using (var response = http.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var download = request as DownloadFileRequest;
                // A download answered with JSON (for example an error answer) is read as TResponse
                // instead of being saved.
                if (download != null && !response.ContentType.StartsWith("application/json"))
                {
                    // File.Create overwrites any file already at SavePath.
                    using (var file = File.Create(download.SavePath))
                    {
                        stream.CopyTo(file);
                    }
                    return null;
                }
                return (TResponse)new DataContractJsonSerializer(typeof(TResponse)).ReadObject(stream);
            }
        }

        private static byte[] ToJson(JsonRequest request)
        {
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(request.GetType()).WriteObject(ms, request);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Plain requests are sent as application/json; an upload as multipart/form-data with the
        /// JSON in part "data" and the file in part "file".
        /// </summary>
        private static void WriteBody(HttpWebRequest http, JsonRequest request)
        {
            var json = ToJson(request);
            var upload = request as UploadFileRequest;
            if (upload == null)
            {
                http.ContentType = "application/json; charset=utf-8";
                // ContentLength must match the bytes written exactly, or closing the request
                // stream throws.
                http.ContentLength = json.Length;
                using (var body = http.GetRequestStream())
                {
                    body.Write(json, 0, json.Length);
                }
                return;
            }
            // A fresh random boundary per request, so it is unlikely to occur inside the JSON or
            // the file.
            var boundary = "----" + Guid.NewGuid().ToString("N");
            var head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"data\"\r\nContent-Type: application/json\r\n\r\n"
                + Encoding.UTF8.GetString(json) + "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\""
                + Path.GetFileName(upload.FilePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            var tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            using (var file = File.OpenRead(upload.FilePath))
            {
                http.ContentType = "multipart/form-data; boundary=" + boundary;
                // The length is counted before sending, so the file must not change size until the
                // upload ends.
                http.ContentLength = head.Length + file.Length + tail.Length;
                // Without buffering, a large file is streamed instead of held in memory. This
                // needs ContentLength set beforehand.
                http.AllowWriteStreamBuffering = false;
                using (var body = http.GetRequestStream())
                {
                    body.Write(head, 0, head.Length);
                    var buffer = new byte[BlockSize];
                    long sent = 0;
                    int count;
                    // Progress is reported as (sent, total): first (0, total), then once per
                    // block, ending at (total, total).
                    upload.OnProgressChanged(0, file.Length);
                    while ((count = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        body.Write(buffer, 0, count);
                        sent += count;
                        upload.OnProgressChanged(sent, file.Length);
                    }
                    body.Write(tail, 0, tail.Length);
                }
            }
        }
    }
}
