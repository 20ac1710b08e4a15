/*
 * Checks the JSON that Myou task items build, by reading the file each item caches when its post
 * does not go through. Each case gets its own GUID-named cache folder, created in the constructor
 * and deleted recursively in Dispose. The cases cover a batch of events, a single event, an error,
 * a cached file that cannot be resent, and how BasicResponse decides success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Myou;
using Myou.Utils;
using Xunit;

namespace CyriDex.Tests
{
    public class MyouTests : IDisposable
    {
        private readonly string _cacheFolder = Path.Combine(Path.GetTempPath(), "myou-" + Guid.NewGuid().ToString("N"));

        public MyouTests()
        {
            Directory.CreateDirectory(_cacheFolder);
        }

        public void Dispose()
        {
            Directory.Delete(_cacheFolder, true);
        }

        /// <summary>
        /// The analytics host does not resolve here, so Do caches the payload; the cached file is
        /// the JSON that would have been posted.
        /// </summary>
        private string PostAndReadCache(TaskItem item)
        {
            item.CacheFolder = _cacheFolder;
            item.Launch = new Launch("session-1");
            // Do is expected to leave exactly one .myd file; Assert.Single makes a missing or
            // extra file fail here, before the JSON is checked.
            item.Do();
            var files = Directory.GetFiles(_cacheFolder, "*.myd");
            Assert.Single(files);
            return File.ReadAllText(files[0]);
        }

        [Fact]
        public void BatchPayloadHoldsItsEventsAndDropsOtherTypes()
        {
            // The batch is typed to BodyEventWithValue, so the plain BodyEvent added through
            // IEventGroup is dropped and Count stays at 2.
            var batch = new BatchEventTaskItem<BodyEventWithValue>(null);
            batch.Add(new BodyEventWithValue("open", "v1"));
            ((IEventGroup)batch).Add(new BodyEvent("plain"));
            ((IEventGroup)batch).Add(new BodyEventWithValue("close", "v2"));
            Assert.Equal(2, batch.Count);

            var json = PostAndReadCache(batch);
            // The launch carries its session id, header is null, and error is an empty array. Both
            // kept events appear; the dropped one does not.
            Assert.Contains("\"launch\":[{\"session_id\":\"session-1\"", json);
            Assert.Contains("\"header\":null", json);
            Assert.Contains("\"error\":[]", json);
            Assert.Contains("\"event_id\":\"open\"", json);
            Assert.Contains("\"event_value\":\"v2\"", json);
            Assert.DoesNotContain("plain", json);
        }

        [Fact]
        public void SingleEventAndErrorPayloads()
        {
            var single = PostAndReadCache(new EventTaskItem<BodyEvent>(new BodyEvent("start") { SessionId = "s" }));
            Assert.Contains("\"event\":[{\"datetime\":", single);
            Assert.Contains("\"event_id\":\"start\",\"session_id\":\"s\"", single);
            // The first cached file is removed so the single-file check holds for the error item.
            File.Delete(Directory.GetFiles(_cacheFolder)[0]);

            var error = PostAndReadCache(new ErrorTaskItem("boom"));
            // An error item fills the error array with its context and leaves the event array
            // empty.
            Assert.Contains("\"error\":[{\"context\":\"boom\",\"datetime\":", error);
            Assert.Contains("\"event\":[]", error);
        }

        [Fact]
        public void CachedFileThatCannotBeSentStays()
        {
            var path = Path.Combine(_cacheFolder, "old.myd");
            File.WriteAllText(path, "{}");
            // A file that fails to send stays in place, and a path to a missing file is handled
            // without throwing.
            new CacheDataTaskItem(path).Do();
            Assert.True(File.Exists(path));
            new CacheDataTaskItem(Path.Combine(_cacheFolder, "missing.myd")).Do();
        }

        [Fact]
        public void ResponseSucceedsOnlyOnExactSuccess()
        {
            // Success holds only for the lowercase message "success". A default response is not
            // successful, and an empty object throws SerializationException.
            Assert.True(JsonUtil.ToObject<BasicResponse>("{\"message\":\"success\"}").Success);
            Assert.False(JsonUtil.ToObject<BasicResponse>("{\"message\":\"Success\"}").Success);
            Assert.False(new BasicResponse().Success);
            Assert.Throws<SerializationException>(() => JsonUtil.ToObject<BasicResponse>("{}"));
        }
    }
}
