// Stand-in for the companion program on 127.0.0.1:3123: it decodes each message with the
// project's own pipe code and prints it. Not the real program.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CyriDex.Pipe.Messages;
using Sytazo.Pipe.Protocol;

namespace PipeService
{
    /// <summary>
    /// Main accepts connections forever and gives each one a background thread; Serve keeps one
    /// MessageReader per connection across reads, so a message split between two reads is still
    /// decoded.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 3123;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("PipeService: stand-in for the companion program, listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            var loader = new MessageLoader();
            loader.TryLoad(typeof(ParametersMessage).Assembly);
            var parser = new BasicMessageParser();
            parser.SetLoader(loader);
            var reader = new MessageReader();
            var buffer = new byte[32 * 1024];
            using (client)
            {
                var stream = client.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var chunk = new byte[count];
                    Buffer.BlockCopy(buffer, 0, chunk, 0, count);
                    var entities = reader.Read(chunk);
                    if (entities == null)
                    {
                        continue;
                    }
                    foreach (var entity in entities)
                    {
                        var message = parser.ParseMessage(entity.MessageData);
                        Console.WriteLine(message == null
                            ? "unknown message id " + BitConverter.ToInt32(entity.MessageData, 0)
                            : message.GetType().Name + " " + Encoding.UTF8.GetString(message.ToBinary()));
                    }
                }
            }
            Console.WriteLine("connection closed");
        }
    }
}
