/*
 * Wraps one upload: the constructor builds the request from the file and the info's codes and
 * chapter, and it passes the request's progress events on as its own. Start posts the request
 * through the cloud resource service.
 */
using System;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.SEP.Foundation.Services;

namespace SEP.Business.Models
{
    /// <summary>
    /// Uploads one file of an UploadingInfo; ProgressChanged reports the bytes sent of the file's
    /// size.
    /// </summary>
    public class UploadDownloadTask
    {
        private readonly ICloudResourceService _cloudResourceService;
        private readonly UploadResourceRequest _request;

        public UploadDownloadTask(ICloudResourceService cloudResourceService, string filePath, string name, UploadingInfo info)
        {
            _cloudResourceService = cloudResourceService;
            // All files of one UploadingInfo share its chapter, type and range.
            _request = new UploadResourceRequest(filePath, name, (ResourceType)info.TypeCode, (ResourceRange)info.RangeCode, info.Chapter);
            _request.ProgressChanged += (sender, e) =>
            {
                var handler = ProgressChanged;
                if (handler != null)
                {
                    // The sender becomes this task instead of the request, so listeners see the
                    // task.
                    handler(this, e);
                }
            };
        }

        public event EventHandler<ProgressEventArgs> ProgressChanged;

        public UploadResourceResponse Start()
        {
            // Returns whatever response the service gives for the request.
            return _cloudResourceService.UploadResource(_request);
        }
    }
}
