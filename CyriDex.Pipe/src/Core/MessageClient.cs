/*
 * Wraps a socket client as a message pipe. Outgoing messages are turned into bytes by the parser
 * given to SetParser, wrapped by BytesBuilder.AppendWithLength and handed to the socket. Incoming
 * socket data is split into entities by a MessageReader, parsed back into messages and raised
 * through the Received event. SetParser has to be called before any send and before data arrives,
 * because both directions use the parser without a null check. StartReceive attaches the data
 * handler and starts the socket, and Close and Dispose detach it and close the socket.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using Sytazo.Pipe.Protocol;
using Sytazo.Pipe.Socket;

#endregion

namespace CyriDex.Pipe.Core
{
    public class MessageClient : IMessageClient, IMessagePipe, IDisposable
    {
        /// <summary>
        /// 32 × 1024 = 32768 bytes, passed to the AsyncSocketClient that the parameterless
        /// constructor creates.
        /// </summary>
        private const int DefaultBufferSize = 32*1024;

        private IMessageParser _messageParser;
        private readonly IMessageReader _messageReader;

        public MessageClient()
            : this(new AsyncSocketClient(DefaultBufferSize))
        {
        }

        public MessageClient(ISocketClient client)
        {
            SocketClient = client;
            _messageReader = new MessageReader();
            IsConnected = false;
        }

        protected ISocketClient SocketClient { set; get; }
        /// <summary>
        /// 接收到消息调用，
        /// 由内部调用，不对外开放
        /// </summary>
        public event EventHandler<MessageEventArgs> Received;

        public string RemoteIp
        {
            get
            {
                // Falls back to the loopback address when no socket client is set.
                return SocketClient != null ? SocketClient.RemoteIp : "127.0.0.1";
            }
        }

        public bool IsConnected { set; get; }

        public void SetParser(IMessageParser parser)
        {
            _messageParser = parser;
        }

        public void Connect(string ip, int port)
        {
            IsConnected = TryConnect(ip, port);
        }

        public bool TryConnect(string ip, int port)
        {
            // IPAddress.Parse throws a FormatException for text that is not a valid address, so a
            // bad ip string fails here instead of returning false.
            IsConnected = SocketClient.TryConnect(IPAddress.Parse(ip), port);
            return IsConnected;
        }

        /// <summary>
        /// 开始接收数据
        /// </summary>
        public void StartReceive()
        {

            // Removing the handler before adding it keeps exactly one subscription, so calling
            // StartReceive again does not make each packet be handled twice.
            SocketClient.OnDataReceived -= HandleData;
            SocketClient.OnDataReceived += HandleData;
            SocketClient.Start();
        }

        /// <summary>
        ///  停止连接
        /// </summary>
        public void Close()
        {
            SocketClient.OnDataReceived -= HandleData;
            SocketClient.Close();
        }

        public void Dispose()
        {
            Close();
        }

        public bool TrySendDataSync(byte[] data)
        {
            // Returns true only when the client is marked connected and the synchronous send
            // reports success; when it is not connected, nothing is sent.
            if (IsConnected && SocketClient.SendDataSync(data))
            {
                return true;
            }
            return false;
        }

        public void TrySend(IMessage message)
        {
            var data = PackMessageData(message);
            // Unlike TrySendDataSync, this does not check IsConnected first.
            SocketClient.TrySendData(data);
        }

        public void SendSync(IMessage message, string id)
        {
            var data = PackMessageData(message);
            SocketClient.SendDataSync(data);

        }


        public void Send(IMessage message, string id)
        {
            var data = PackMessageData(message);
            SocketClient.TrySendData(data);
        }


        public void Send(IEnumerable<IMessage> messages, string id)
        {
            foreach (var message in messages)
            {
                Send(message, id);
            }
        }


        public void Send(IMessage message, IEnumerable<string> ids)
        {
            // A null id list sends nothing; otherwise each id sends the message once, so n ids
            // give n sends.
            if (ids == null)
            {
                return;
            }
            foreach (var id in ids)
            {
                Send(message, id);
            }
        }

        public void SendToAll(IMessage message)
        {
            var data = PackMessageData(message);
            SocketClient.SendData(data);
        }

        /// <summary>
        /// 将消息打包
        /// </summary>
        private byte[] PackMessageData(IMessage message)
        {
            // The parser turns the message into bytes, which are then framed with AppendWithLength
            // before they go to the socket.
            var messageData = _messageParser.ParseData(message);
            var builder = new BytesBuilder();
            builder.AppendWithLength(messageData);
            return builder.ToBytes();
        }

        /// <summary>
        /// 处理接收到的处理
        /// </summary>
        private void HandleData(object sender, SocketClientDataReceivedEventArgs e)
        {
            var messageEntityList = _messageReader.Read(e.Data);
            // A null result from the reader means nothing is raised for this chunk of data.
            if (messageEntityList == null) return;
            foreach (var entity in messageEntityList)
            {
                var message = _messageParser.ParseMessage(entity.MessageData);
                // Entities that the parser turns into null are skipped without an error.
                if (message != null)
                {
                    // Copying the event to a local avoids a null reference if the last handler
                    // unsubscribes between the check and the call.
                    var received = Received;
                    if (received != null)
                    {
                        // The sender is passed on from the socket event, and the source string is
                        // always empty.
                        received(sender, new MessageEventArgs(string.Empty, message));
                    }
                }
            }
        }

    }
}
