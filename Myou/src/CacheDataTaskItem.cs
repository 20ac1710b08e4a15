/*
 * Resends one cache file as raw bytes and deletes the file only when the server reports success,
 * so a failed send stays on disk for a later try.
 */
using System.IO;

namespace Myou
{
    public class CacheDataTaskItem : TaskItem
    {
        private readonly string _filePath;

        public CacheDataTaskItem(string filePath)
        {
            _filePath = filePath;
        }

        public override void Do()
        {
            if (!File.Exists(_filePath))
            {
                return;
            }
            var data = File.ReadAllBytes(_filePath);
            if (PostEventData(data))
            {
                File.Delete(_filePath);
            }
        }

        /// <summary>
        /// Left empty because the data already lives in a file; caching it again would duplicate
        /// it.
        /// </summary>
        public override void Cache()
        {
            //do nothing
        }

        /// <summary>
        /// Do and Cache are both overridden here and neither of them calls this.
        /// </summary>
        protected override byte[] GetData()
        {
            return null;
        }
    }
}
