using System.Collections.Generic;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.CloudResource;

namespace Sytazo.SEP.Foundation.Services
{
    /// <summary>
    /// 云资源服务
    /// </summary>
    public interface ICloudResourceService
    {
        /// <summary>
        /// 资源学段列表
        /// </summary>
        IList<ResourceStageInfo> ResourceStages
        {
            // Getter only; callers receive the list and cannot replace it.
            get;
        }
        /// <summary>
        /// 资源年级列表
        /// </summary>
        IList<ResourceGradeInfo> ResourceGrades
        {
            // Getter only; read from the service, never assigned by callers.
            get;
        }
        /// <summary>
        /// 资源科目列表
        /// </summary>
        IList<ResourceSubjectInfo> ResourceSubjects
        {
            // Getter only; the service owns this subject list.
            get;
        }
        /// <summary>
        /// 资源版本列表
        /// </summary>
        IList<ResourceVersionInfo> ResourceVersions
        {
            // Getter only; the service owns this version list.
            get;
        }
        /// <summary>
        /// 教学过程列表
        /// </summary>
        IList<TeachingProcessItem> TeachingProcessItems
        {
            // Getter only; check TeachingProcessLoaded, which has a public setter, to tell whether
            // this list has been filled.
            get;
        }
        /// <summary>
        /// 教学过程列表是否已加载
        /// </summary>
        bool TeachingProcessLoaded { get; set; }

        /// <summary>
        /// 加载元数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        GetMetadataResponse LoadMetadata(GetMetadataRequest request);
        /// <summary>
        /// 查询教材目录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        GetResourceChapterResponse GetResourceChapter(GetResourceChapterRequest request);
        /// <summary>
        /// 资源查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns>查询集合的响应</returns>
        GetResourcesResponse GetResources(GetResourcesRequest request);
        /// <summary>
        /// 上传资源
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        UploadResourceResponse UploadResource(UploadResourceRequest request);
        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        BasicResponse DownloadResource(DownloadResourceRequest request);
    }
}
