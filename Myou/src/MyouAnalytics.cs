/*
 * Collects analytics events and errors and sends them from one background consumer. The
 * constructor builds the session id, header and launch, then starts QuietPost, which takes tasks
 * from a blocking queue and runs them; a task whose send fails writes its bytes to the cache
 * folder. PostEvent either queues an event at once or buffers it by runtime type until the buffer
 * reaches PostCountPerCycle. PostCacheData queues cache files for resending, and CacheDataToLocal
 * writes pending buffers and queued tasks to disk instead. Only the calling methods touch the
 * buffer dictionary, while the queue is shared with the consumer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Myou.Utils;

namespace Myou
{
    public class MyouAnalytics
    {
        private const int DefaultMaxCacheCount = 100;
        private const int DefaultPostCountPerCycle = 15;

        /// <summary>
        /// Resolves to a UserAnalytics folder under roaming application data and creates it on each
        /// access if it is missing, so it exists again after PostCacheData deletes it.
        /// </summary>
        private static string UserAnalyzeFolder
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UserAnalytics");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                return folder;
            }
        }


        private readonly Header _header;
        private readonly Launch _launch;
        private readonly string _sessionId;

        private readonly IDictionary<string,IEventGroup> _tempEventDict;
        private readonly BlockingCollection<TaskItem> _taskCollection;

        public bool IsEnabled { get; set; }

        public int PostCountPerCycle { get; set; }

        public int MaxCacheCount { get; set; }

        public MyouAnalytics(string appname,string appVersion,string appKey)
        {
            _sessionId = Info.SessionId;

            IsEnabled = true;
            PostCountPerCycle = DefaultPostCountPerCycle;
            MaxCacheCount = DefaultMaxCacheCount;

            _header = new Header(appname, appVersion, appKey);
            _launch = new Launch(_sessionId);
            _tempEventDict = new Dictionary<string, IEventGroup>();

            _taskCollection = new BlockingCollection<TaskItem>();
            Task.Factory.StartNew(QuietPost);
        }

        public void PostCacheData()
        {
            if (!IsEnabled)
            {
                return;
            }

            var dir = new DirectoryInfo(UserAnalyzeFolder);

            if (!dir.GetFiles().Any())
            {
                return;
            }

            var files = dir.GetFiles();
            // With more files than MaxCacheCount, the whole folder is deleted and nothing is sent:
            // at the default 100, a 101st file discards all 101.
            if (files.Count() > MaxCacheCount)
            {
                Directory.Delete(dir.FullName, true);
            }
            else
            {
                foreach (var file in files)
                {
                    var filePath = file.FullName;
                    if (File.Exists(filePath))
                    {
                        _taskCollection.TryAdd(new CacheDataTaskItem(filePath));
                    }
                }
            }
        }

        public void CacheDataToLocal()
        {
            if (!IsEnabled)
            {
                return;
            }

            // What is cached leaves the buffer and the queue, so it is sent once, from the cache.
            foreach (var eventGroup in _tempEventDict.Values)
            {
                (eventGroup as TaskItem)?.Cache();
            }
            _tempEventDict.Clear();

            TaskItem task;
            // TryTake drains only the tasks the consumer has not taken yet; a task already running
            // in Do is not cached here.
            while (_taskCollection.TryTake(out task))
            {
                task.Cache();
            }
        }

        public void PostErrorMessage(string errorMessage)
        {
            if (!IsEnabled)
            {
                return;
            }

            _taskCollection.TryAdd(new ErrorTaskItem(errorMessage) { Header = _header, Launch = _launch, CacheFolder = UserAnalyzeFolder });
        }

        public void PostEvent(string eventId)
        {
            PostEvent(new BodyEvent(eventId));
        }

        public void PostEvent(string eventId, string eventValue)
        {
            PostEvent(new BodyEventWithValue(eventId, eventValue));
        }
        public void PostEvent<T>(T bodyEvent) where T : BodyEvent
        {
            if (!IsEnabled)
            {
                return;
            }
            bodyEvent.SessionId = _sessionId;
            // A cycle size of one skips buffering and queues the event at once.
            if (PostCountPerCycle == 1)
            {
                _taskCollection.TryAdd(new EventTaskItem<T>(bodyEvent) { Header = _header, Launch = _launch, CacheFolder = UserAnalyzeFolder });
                return;
            }

            // Buffers are keyed by runtime type, not by the event id string, so all plain events
            // share one buffer and all valued events share another.
            var eventId = bodyEvent.GetType().Name;

            if (!_tempEventDict.ContainsKey(eventId))
            {
                var list = new List<T>();
                list.Add(bodyEvent);
                IEventGroup newTask = new BatchEventTaskItem<T>(list) { Header = _header, Launch = _launch, CacheFolder = UserAnalyzeFolder };
                _tempEventDict.Add(eventId, newTask);
                return;
            }

            _tempEventDict[eventId].Add(bodyEvent);
            // With the default 15, the first event creates the buffer and the fifteenth brings
            // Count to 15, so each batch sends 15 events.
            if (_tempEventDict[eventId].Count < PostCountPerCycle)
            {
                return;
            }

            // Every buffer is a batch task, whatever T it was created for.
            var task = _tempEventDict[eventId] as TaskItem;
            if (task != null)
            {
                _taskCollection.TryAdd(task);
                // Removing the entry after queuing makes the next event start a new buffer rather
                // than add to a task the consumer may be serializing.
                _tempEventDict.Remove(eventId);
                return;
            }
            _tempEventDict[eventId].Clear();
        }

        private void QuietPost()
        {
            // Blocks while the queue is empty and runs the tasks one at a time, in the order they
            // arrived.
            foreach (var task in _taskCollection.GetConsumingEnumerable())
            {
                task.Do();
            }
        }
    }
}
