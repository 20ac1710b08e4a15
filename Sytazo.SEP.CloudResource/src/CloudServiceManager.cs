using Sytazo.SEP.Foundation.Services;

namespace Sytazo.SEP.CloudResource
{
    public static class CloudServiceManager
    {
        /// <summary>
        /// The one service that the cloud pages share; the host sets it before opening them.
        /// </summary>
        public static ICloudResourceService CloudResourceService { get; set; }
    }
}
