/*
 * Tests the length-prefixed message pipe: framing and parsing messages, reading frames out of a
 * byte stream, and handing them to typed handlers over loopback TCP. NewParser and Frame are
 * shared helpers, also used by CommunicationModuleTests. NewParser builds a parser from the
 * assembly that defines ParametersMessage, and Frame wraps one message's parsed bytes with their
 * length. CommunicationModuleTests then checks what CommunicationModule sends to port 3123 and how
 * many failed connections it logs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CyriDex.Communication.Torrara;
using CyriDex.Pipe;
using CyriDex.Pipe.Messages;
using Sytazo.IO.Log;
using Sytazo.Pipe.Protocol;
using Xunit;

namespace CyriDex.Tests
{
    public class PipeTests
    {
        internal static BasicMessageParser NewParser()
        {
            var loader = new MessageLoader();
            // Asserting TryLoad makes a load failure show up here rather than later as a parse
            // error.
            Assert.True(loader.TryLoad(typeof(ParametersMessage).Assembly));
            var parser = new BasicMessageParser();
            parser.SetLoader(loader);
            return parser;
        }

        internal static byte[] Frame(IMessage message)
        {
            var builder = new BytesBuilder();
            // AppendWithLength puts the parsed bytes behind their length, giving one frame in the
            // form MessageReader splits apart.
            builder.AppendWithLength(NewParser().ParseData(message));
            return builder.ToBytes();
        }

        /// <summary>
        /// Exposes ParametersMessage's protected SetParameter and GetParameter by index. ParseData
        /// refuses this type, as the last parse assertion shows.
        /// </summary>
        private class ThreeParametersMessage : ParametersMessage
        {
            public void Set(int index, string value) { SetParameter(value, index); }

            public string Get(int index) { return GetParameter(index); }
        }

        [Fact]
        public void ClientHandsEachMessageToItsTypedHandlers()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
            // Connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new ActionMessageClient();
            client.Init();
            var paths = new BlockingCollection<string>();
            EventHandler<MessageEventArgs<InsertVideoMessage>> failing = (s, e) => { throw new InvalidOperationException("handler fails"); };
            EventHandler<MessageEventArgs<InsertVideoMessage>> handler = (s, e) => paths.Add(e.Message.FilePath);
            EventHandler<MessageEventArgs<InsertVideoMessage>> once = null;
            once = (s, e) => client.Unregister(once);
            // Three handlers are registered: one that throws, one that unregisters itself when
            // first called, and one that records the path.
            client.Register(failing);
            client.Register(once);
            client.Register(handler);
            Assert.True(client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            client.Start();
            using (var peer = listener.AcceptTcpClient())
            {
                var stream = peer.GetStream();
                // The handshake has no registered handler. The client must pass over it and still
                // deliver the video message that follows.
                var handshake = Frame(new AppHandshakeMessage { AppName = "no handler" });
                stream.Write(handshake, 0, handshake.Length);
                var video = Frame(new InsertVideoMessage { FilePath = @"C:\clips\a.mp4" });
                stream.Write(video, 0, video.Length);
                string path;
                Assert.True(paths.TryTake(out path, 5000));
                Assert.Equal(@"C:\clips\a.mp4", path);

                // After Unregister, the same frame records nothing within half a second.
                client.Unregister(handler);
                stream.Write(video, 0, video.Length);
                Assert.False(paths.TryTake(out path, 500));
            }
            client.Close();
            listener.Stop();
        }

        [Fact]
        public void ParametersAreJsonPaddedWithEmptyStrings()
        {
            var message = new ThreeParametersMessage();
            // Setting only index 2 pads indexes 0 and 1 with empty strings in the "Paras" array.
            message.Set(2, "third");
            Assert.Equal("{\"Paras\":[\"\",\"\",\"third\"]}", Encoding.UTF8.GetString(message.ToBinary()));
            message.Set(0, "first");
            var copy = new ThreeParametersMessage();
            copy.FromBinary(message.ToBinary());
            // Index 1 was never set and index 3 lies past the three stored entries; both read back
            // as empty strings.
            Assert.Equal(new[] { "first", "", "third", "" }, new[] { copy.Get(0), copy.Get(1), copy.Get(2), copy.Get(3) });

            var empty = new AppHandshakeMessage();
            // A handshake with nothing set serialises as JSON null, and reading that back gives an
            // empty AppName, not null.
            Assert.Equal("null", Encoding.UTF8.GetString(empty.ToBinary()));
            var read = new AppHandshakeMessage();
            read.FromBinary(empty.ToBinary());
            Assert.Equal(string.Empty, read.AppName);
        }

        [Fact]
        public void ReaderJoinsSplitFramesAndSplitsJoinedOnes()
        {
            var first = Frame(new AppHandshakeMessage { AppName = "CyriDex" });
            var second = Frame(new InsertVideoMessage { FilePath = "b.mp4" });
            var reader = new MessageReader();
            // The first frame arrives in three pieces: 3 bytes, 6 bytes, then the rest joined with
            // the whole second frame. Read returns null until a frame completes, then returns both
            // messages at once.
            Assert.Null(reader.Read(first.Take(3).ToArray()));
            Assert.Null(reader.Read(first.Skip(3).Take(6).ToArray()));
            var both = reader.Read(first.Skip(9).Concat(second).ToArray());
            Assert.Equal(2, both.Count);

            var parser = NewParser();
            Assert.Equal("CyriDex", ((AppHandshakeMessage)parser.ParseMessage(both[0].MessageData)).AppName);
            Assert.Equal("b.mp4", ((InsertVideoMessage)parser.ParseMessage(both[1].MessageData)).FilePath);
            // Data made of the four bytes of the int 65 followed by "null" parses to a null
            // message.
            Assert.Null(parser.ParseMessage(BitConverter.GetBytes(65).Concat(Encoding.UTF8.GetBytes("null")).ToArray()));
            // ParseData refuses ThreeParametersMessage with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => parser.ParseData(new ThreeParametersMessage()));
        }
    }

    /// <summary>
    /// The module always dials 127.0.0.1:3123, so its two cases share one class and never run at
    /// the same time.
    /// </summary>
    public class CommunicationModuleTests
    {
        [Fact]
        public void ModuleSendsHandshakeThenInsertVideo()
        {
            // The listener starts before Initialize so the module's connection can be accepted.
            var listener = new TcpListener(IPAddress.Loopback, 3123);
            listener.Start();
            try
            {
                new CommunicationModule().Initialize();
                var messages = new List<IMessage>();
                var parser = PipeTests.NewParser();
                var reader = new MessageReader();
                using (var peer = listener.AcceptTcpClient())
                {
                    // With ReceiveTimeout set, a silent module makes Read throw after five seconds
                    // instead of hanging. The count check catches a closed connection.
                    peer.ReceiveTimeout = 5000;
                    var buffer = new byte[1024];
                    while (messages.Count < 2)
                    {
                        var count = peer.GetStream().Read(buffer, 0, buffer.Length);
                        Assert.True(count > 0);
                        // MessageReader keeps partial frames between reads, so messages split
                        // across socket reads still parse.
                        var entities = reader.Read(buffer.Take(count).ToArray());
                        if (entities != null)
                        {
                            messages.AddRange(entities.Select(entity => parser.ParseMessage(entity.MessageData)));
                        }
                    }
                }
                // The module sends a handshake naming CyriDex, then an InsertVideoMessage whose
                // FilePath is empty.
                Assert.Equal("CyriDex", Assert.IsType<AppHandshakeMessage>(messages[0]).AppName);
                Assert.Equal(string.Empty, Assert.IsType<InsertVideoMessage>(messages[1]).FilePath);
            }
            finally
            {
                // Stopping in finally frees port 3123 for the other case even when an assertion
                // fails.
                listener.Stop();
            }
        }

        [Fact]
        public void ModuleGivesUpAfterFiveRefusedConnections()
        {
            // Failures are counted in today's log, named by the local date.
            var logPath = Path.Combine(LogService.LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // Read with FileShare.ReadWrite, so a read never makes the module's log write fail.
            Func<int> failures = () =>
            {
                if (!File.Exists(logPath)) return 0;
                using (var reader = new StreamReader(new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // Splitting on the failure text gives one more piece than there are
                    // occurrences, hence the minus one.
                    return reader.ReadToEnd().Split(new[] { "client connect failed" }, StringSplitOptions.None).Length - 1;
                }
            };
            // The baseline discounts failures already in today's log from earlier runs.
            var before = failures();
            new CommunicationModule().Initialize();
            // Polls up to 50 times at 100 ms for five new failures, then waits another half
            // second, so a sixth attempt would appear and break the equality.
            for (var i = 0; i < 50 && failures() < before + 5; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            Assert.Equal(before + 5, failures());
        }
    }
}
