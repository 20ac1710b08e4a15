/*
 * Base unit of work for the send queue. A subclass supplies GetData; Do posts those bytes and,
 * when the post does not succeed, writes the same bytes to a GUID-named .myd file in CacheFolder,
 * while Cache writes them without posting. Header and Launch are set by object initializers, and
 * only subclasses can read them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Myou.Utils;

namespace Myou
{
    public abstract class TaskItem
    {
        private const string UserAnalyzeApi = "http://analytics.example/api/v1/analyze";
        private const int DefaultTimeOut = 15000;
        private const string CacheFileExtension = ".myd";

        public string CacheFolder { get; set; }

        public Header Header { protected get; set; }

        public Launch Launch { protected get; set; }

        protected abstract byte[] GetData();

        public virtual void Do()
        {
            var data = GetData();
            if (!PostEventData(data))
            {
                CacheData(data);
            }
        }

        public virtual void Cache()
        {
            CacheData(GetData());
        }

        protected bool PostEventData(byte[] dataToPost)
        {
            var headers = new Dictionary<string, string>()
            {
                {"X-MengYou-API","windows"}
            };
            string response;
            try
            {
                response = HttpUtil.Post(UserAnalyzeApi, "POST", "application/json", headers, dataToPost, DefaultTimeOut);

                // Success needs a non-empty reply whose message is "success"; any exception,
                // including unreadable JSON, counts as failure, and Do then caches the data.
                return !string.IsNullOrEmpty(response) && JsonUtil.ToObject<BasicResponse>(response).Success;
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (WebException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

        }

        protected void CacheData(byte[] dataToCache)
        {
            // A new GUID for each file keeps names unique; CacheFolder must be set before this
            // runs.
            File.WriteAllBytes(Path.Combine(CacheFolder, Guid.NewGuid() + CacheFileExtension), dataToCache);
        }
    }

}
