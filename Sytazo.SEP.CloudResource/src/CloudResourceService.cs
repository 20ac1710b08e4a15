/*
 * Reaches the server for the account's cloud resources through one private Post helper, which
 * sends each request to the account's current web address with its current token. Two results are
 * kept in memory. Metadata answers are kept per request and also refresh the four public lists.
 * The teaching process items are loaded by the property getter the first time they are read. The
 * other methods post once and return the answer.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.SEP.Foundation.Services;

namespace Sytazo.SEP.CloudResource
{
    /// <summary>
    /// Cloud resources of the logged-in account: metadata, chapter trees, teaching process,
    /// resource lists, uploads and downloads.
    /// </summary>
    [Export(typeof(ICloudResourceService))]
    public class CloudResourceService : ICloudResourceService
    {
        private readonly IAccountService _accountService;
        /// <summary>
        /// Keyed by the request object, so an answer is reused only for a request that the
        /// dictionary finds equal to an earlier one.
        /// </summary>
        private readonly IDictionary<GetMetadataRequest, GetMetadataResponse> _metadataCache = new Dictionary<GetMetadataRequest, GetMetadataResponse>();
        private IList<TeachingProcessItem> _teachingProcessItems = new List<TeachingProcessItem>();

        [ImportingConstructor]
        public CloudResourceService(IAccountService accountService)
        {
            _accountService = accountService;
            // The lists start empty, so readers get empty lists until metadata has loaded.
            ResourceStages = new List<ResourceStageInfo>();
            ResourceGrades = new List<ResourceGradeInfo>();
            ResourceSubjects = new List<ResourceSubjectInfo>();
            ResourceVersions = new List<ResourceVersionInfo>();
        }

        public IList<ResourceStageInfo> ResourceStages { get; private set; }

        public IList<ResourceGradeInfo> ResourceGrades { get; private set; }

        public IList<ResourceSubjectInfo> ResourceSubjects { get; private set; }

        public IList<ResourceVersionInfo> ResourceVersions { get; private set; }

        public bool TeachingProcessLoaded { get; set; }

        /// <summary>
        /// Loaded from the server on first read, and again after TeachingProcessLoaded is cleared.
        /// </summary>
        public IList<TeachingProcessItem> TeachingProcessItems
        {
            get
            {
                // A failed answer leaves the flag clear and returns the earlier items, so the next
                // read tries again.
                if (!TeachingProcessLoaded)
                {
                    var response = Post<GetTeachingProcessResponse>(new GetTeachingProcessRequest());
                    if (response.Succeed)
                    {
                        // A null item list is stored as an empty one, so this getter never returns
                        // null.
                        _teachingProcessItems = response.Items ?? new List<TeachingProcessItem>();
                        TeachingProcessLoaded = true;
                    }
                }
                return _teachingProcessItems;
            }
        }

        /// <summary>
        /// An answer is kept per request, so asking again reuses it. The lists take what the answer
        /// holds.
        /// </summary>
        public GetMetadataResponse LoadMetadata(GetMetadataRequest request)
        {
            GetMetadataResponse response;
            // The lookup and the post share the lock, so concurrent callers wait and a request is
            // posted once until an answer is cached.
            lock (_metadataCache)
            {
                if (!_metadataCache.TryGetValue(request, out response))
                {
                    response = Post<GetMetadataResponse>(request);
                    if (response.Succeed)
                    {
                        // Only successful answers are kept, so a failure is retried on the next
                        // call.
                        _metadataCache[request] = response;
                    }
                }
            }
            if (response.Succeed && response.Metadata != null)
            {
                // A list missing from the answer keeps its earlier value; this also runs for a
                // cached answer and resets the lists from it.
                ResourceStages = response.Metadata.Stages ?? ResourceStages;
                ResourceGrades = response.Metadata.Grades ?? ResourceGrades;
                ResourceSubjects = response.Metadata.Subjects ?? ResourceSubjects;
                ResourceVersions = response.Metadata.Versions ?? ResourceVersions;
            }
            return response;
        }

        public GetResourceChapterResponse GetResourceChapter(GetResourceChapterRequest request)
        {
            return Post<GetResourceChapterResponse>(request);
        }

        public GetResourcesResponse GetResources(GetResourcesRequest request)
        {
            return Post<GetResourcesResponse>(request);
        }

        public UploadResourceResponse UploadResource(UploadResourceRequest request)
        {
            return Post<UploadResourceResponse>(request);
        }

        public BasicResponse DownloadResource(DownloadResourceRequest request)
        {
            // A null answer counts as success with status OK.
            return Post<BasicResponse>(request) ?? new BasicResponse { StatusCode = ResponseCode.OK };
        }

        private TResponse Post<TResponse>(JsonRequest request) where TResponse : BasicResponse, new()
        {
            // WebAddress and TokenId are read on every call, so a new login or server address
            // applies to the next request.
            return ServerRequest.Post<TResponse>(_accountService.WebAddress, request, _accountService.TokenId);
        }
    }
}
