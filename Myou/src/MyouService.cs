/*
 * Static entry point that owns one MyouAnalytics instance. Init must run first and only once;
 * every other member calls CheckInitialization, which throws InvalidOperationException until Init
 * has run. The settings pass straight through: BufferSize sets how many events make a batch, and
 * MaximumCacheFileCounts sets the cache file limit. The post methods return once the event is
 * buffered or queued, and the HTTP send happens later on the background consumer.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Myou
{
    public static class MyouService
    {
        private static readonly object SingleInstanceLock = new object();

        private static MyouAnalytics _myouAnalytics;

        public static void Init(string appName, string appVersion, string appKey)
        {
            // The unlocked check rejects a repeat call cheaply, and the check inside the lock
            // settles two first calls that race, so only one instance is created and the other
            // caller throws.
            if (_myouAnalytics != null)
            {
                throw new InvalidOperationException("Can only be initialized once.");
            }

            lock (SingleInstanceLock)
            {
                if (_myouAnalytics == null)
                {
                    var myouAnalytics = new MyouAnalytics(appName, appVersion, appKey);
                    // Publishes the reference with a full fence, so other threads that read the
                    // field see a constructed object.
                    Interlocked.Exchange(ref _myouAnalytics, myouAnalytics);
                }
                else
                {
                    throw new InvalidOperationException("Can only be initialized once.");
                }
            }
        }

        public static bool IsEnabled
        {
            get
            {
                CheckInitialization();
                return _myouAnalytics.IsEnabled;
            }
            set
            {
                CheckInitialization();
                _myouAnalytics.IsEnabled = value;
            }
        }

        public static int BufferSize
        {
            get
            {
                CheckInitialization();
                return _myouAnalytics.PostCountPerCycle;
            }
            set
            {
                CheckInitialization();
                _myouAnalytics.PostCountPerCycle = value;
            }
        }

        public static int MaximumCacheFileCounts
        {
            get
            {
                CheckInitialization();
                return _myouAnalytics.MaxCacheCount;
            }
            set
            {
                CheckInitialization();
                _myouAnalytics.MaxCacheCount = value;
            }
        }

        public static void PostEventAsync(string eventId)
        {
            CheckInitialization();
            _myouAnalytics.PostEvent(eventId);
        }

        public static void PostEventAsync(string eventId, string eventValue)
        {
            CheckInitialization();
            _myouAnalytics.PostEvent(eventId,eventValue);
        }

        public static void PostCacheDataAsync()
        {
            CheckInitialization();
            _myouAnalytics.PostCacheData();
        }

        /// <summary>
        /// Caches every buffered group and queued task through CacheDataToLocal.
        /// </summary>
        public static void SaveBufferToCacheFile(string eventId)
        {
            CheckInitialization();
            _myouAnalytics.CacheDataToLocal();
        }

        public static void PostErrorMessage(string errorMessage)
        {
            CheckInitialization();
            _myouAnalytics.PostErrorMessage(errorMessage);
        }

        [DebuggerStepThrough]
        private static void CheckInitialization()
        {
            // This read is unlocked, so a call that races with Init may still see null and throw.
            if (_myouAnalytics == null)
            {
                throw new InvalidOperationException("Please call Init method to initialize Myou component.");
            }
        }
    }
}
