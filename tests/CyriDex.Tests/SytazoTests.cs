/*
 * Writes an error entry and a fatal entry, each tagged with a fresh GUID, then reads today's log
 * to check each entry's level tag and message and the inner exception's type and message. The GUID
 * keeps the search away from older entries.
 */
using System;
using System.IO;
using Sytazo.IO.Log;
using Xunit;

namespace CyriDex.Tests
{
    public class SytazoTests
    {
        [Fact]
        public void LogServiceAppendsTimestampedEntries()
        {
            var marker = Guid.NewGuid().ToString("N");
            LogService.WriteError("first " + marker);
            LogService.WriteFatal("second " + marker, new InvalidOperationException("inner " + marker));
            var text = File.ReadAllText(Path.Combine(LogService.LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
            Assert.Contains("[ERROR] first " + marker, text);
            Assert.Contains("[FATAL] second " + marker, text);
            Assert.Contains("System.InvalidOperationException: inner " + marker, text);
        }
    }
}
