using System;
using System.Runtime.Serialization;

namespace Sytazo.Pipe.Http
{
    public enum ReqeustType
    {
        Get,
        Post
    }

    /// <summary>
    /// Names the api that a request class goes to: webAddress + ApiPrefix + api.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ReqeustAttribute : Attribute
    {
        public string Api { get; private set; }

        public ReqeustType ReqeustType { get; private set; }

        public string ApiPrefix { get; set; }

        public ReqeustAttribute(string api, ReqeustType reqeustType)
        {
            Api = api;
            ReqeustType = reqeustType;
            ApiPrefix = string.Empty;
        }
    }

    /// <summary>
    /// A request whose DataMembers are sent as JSON.
    /// </summary>
    [DataContract]
    public abstract class JsonRequest
    {
    }

    [DataContract]
    public abstract class JsonResponse
    {
        public virtual bool Succeed
        {
            get { return true; }
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public long CurrentProgress { get; private set; }

        public long TotalProgress { get; private set; }

        public ProgressEventArgs(long currentProgress, long totalProgress)
        {
            CurrentProgress = currentProgress;
            TotalProgress = totalProgress;
        }
    }

    /// <summary>
    /// Sends the file at FilePath with the request's JSON; ProgressChanged reports the bytes sent.
    /// </summary>
    [DataContract]
    public abstract class UploadFileRequest : JsonRequest
    {
        public string FilePath { get; set; }

        public event EventHandler<ProgressEventArgs> ProgressChanged;

        internal void OnProgressChanged(long currentProgress, long totalProgress)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressEventArgs(currentProgress, totalProgress));
            }
        }
    }

    /// <summary>
    /// A request whose answer is a file, saved at SavePath.
    /// </summary>
    [DataContract]
    public abstract class DownloadFileRequest : JsonRequest
    {
        public string SavePath { get; set; }
    }
}
