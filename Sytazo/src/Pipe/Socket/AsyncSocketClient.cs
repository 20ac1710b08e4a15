using System;
using System.Net;
using System.Threading;
using Sytazo.IO.Log;

namespace Sytazo.Pipe.Socket
{
    public class SocketClientDataReceivedEventArgs : EventArgs
    {
        public byte[] Data { get; private set; }

        public SocketClientDataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }
    }

    public interface ISocketClient
    {
        event EventHandler<SocketClientDataReceivedEventArgs> OnDataReceived;

        string RemoteIp { get; }

        bool TryConnect(IPAddress ip, int port);

        void Start();

        void Close();

        bool SendDataSync(byte[] data);

        void TrySendData(byte[] data);

        void SendData(byte[] data);
    }

    /// <summary>
    /// TCP client that receives on a background thread and raises OnDataReceived for each chunk.
    /// Sends are written whole and in call order.
    /// </summary>
    public class AsyncSocketClient : ISocketClient
    {
        /// <summary>
        /// Size of the receive buffer, and so the most bytes one OnDataReceived can carry.
        /// </summary>
        private readonly int _bufferSize;
        private readonly object _sendLock = new object();
        private System.Net.Sockets.Socket _socket;

        public AsyncSocketClient(int bufferSize)
        {
            _bufferSize = bufferSize;
        }

        public event EventHandler<SocketClientDataReceivedEventArgs> OnDataReceived;

        public string RemoteIp
        {
            get
            {
                // Read once into a local, so a concurrent Close cannot null the field between the
                // check and the use.
                var socket = _socket;
                var endPoint = socket == null ? null : socket.RemoteEndPoint as IPEndPoint;
                return endPoint == null ? null : endPoint.Address.ToString();
            }
        }

        /// <summary>
        /// Drops any earlier connection, then connects; false when the peer refuses.
        /// </summary>
        public bool TryConnect(IPAddress ip, int port)
        {
            // The old connection is closed first. A failed connect leaves the client disconnected,
            // not on the old connection.
            Close();
            var socket = new System.Net.Sockets.Socket(ip.AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            try
            {
                socket.Connect(ip, port);
                _socket = socket;
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                socket.Close();
                return false;
            }
        }

        public void Start()
        {
            var socket = _socket;
            if (socket == null)
            {
                throw new InvalidOperationException("Not connected.");
            }
            // The thread is bound to this socket: after TryConnect makes a new one, Start must be
            // called again. Being a background thread, it does not keep the process alive.
            new Thread(() => Receive(socket)) { IsBackground = true }.Start();
        }

        private void Receive(System.Net.Sockets.Socket socket)
        {
            var buffer = new byte[_bufferSize];
            while (true)
            {
                int count;
                try
                {
                    // Throws once Close has closed the socket, which ends the thread.
                    count = socket.Receive(buffer);
                }
                catch (Exception)
                {
                    return;
                }
                // Zero means the peer closed the connection. The loop ends without raising any
                // event.
                if (count <= 0)
                {
                    return;
                }
                // The buffer is reused for the next receive, so each event gets its own copy. A
                // chunk is whatever TCP delivered and may hold part of a message or several.
                var data = new byte[count];
                Buffer.BlockCopy(buffer, 0, data, 0, count);
                try
                {
                    // A handler's exception is logged and receiving goes on.
                    var handler = OnDataReceived;
                    if (handler != null)
                    {
                        handler(this, new SocketClientDataReceivedEventArgs(data));
                    }
                }
                catch (Exception e)
                {
                    LogService.WriteError("error handling received data", e);
                }
            }
        }

        public void Close()
        {
            // Exchange lets only one caller take the socket, so repeated or concurrent Close calls
            // shut it down once.
            var socket = Interlocked.Exchange(ref _socket, null);
            if (socket == null)
            {
                return;
            }
            try
            {
                // Shutdown throws on a socket that is no longer connected. It is ignored so the
                // socket is still closed below.
                socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
            }
            catch (Exception)
            {
                // already disconnected
            }
            socket.Close();
        }

        /// <summary>
        /// Any exception, including "Not connected.", becomes false.
        /// </summary>
        public bool SendDataSync(byte[] data)
        {
            try
            {
                SendData(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void TrySendData(byte[] data)
        {
            if (!SendDataSync(data))
            {
                LogService.WriteError("socket send failed");
            }
        }

        /// <summary>
        /// Throws when there is no connection or the send fails.
        /// </summary>
        public void SendData(byte[] data)
        {
            // The lock keeps concurrent sends from interleaving their bytes.
            lock (_sendLock)
            {
                // Close does not take this lock, so the socket can be closed during Send, which
                // then throws.
                var socket = _socket;
                if (socket == null)
                {
                    throw new InvalidOperationException("Not connected.");
                }
                socket.Send(data);
            }
        }
    }
}
