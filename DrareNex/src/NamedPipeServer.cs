/*
 * Listens on a named pipe and raises an event for each text line a client sends. Each call to Run
 * starts a background thread that creates one pipe instance and blocks until a client connects.
 * Once a client connects, the thread calls Run again so that another instance waits for the next
 * client, which lets several clients be served at once up to the instance limit. Every instance
 * created is kept in a shared list so that Stop can close them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace DrareNex
{
    public class NamedPipeServer
    {
        private readonly string _pipeName;
        /// <summary>
        /// Guarded by a lock because listener threads add instances while Stop may be enumerating
        /// the list.
        /// </summary>
        private readonly List<NamedPipeServerStream> _serverPool;

        public NamedPipeServer(string pipeName)
        {
            _pipeName = pipeName;
            _serverPool = new List<NamedPipeServerStream>();
        }

        public event EventHandler<NamePipeEventArgs> MessageReceived;
        private static void DestroyObject(NamedPipeServerStream npss)
        {
            npss.Close();
        }

        private void OnMessageReceived(NamePipeEventArgs message)
        {
            // Copying the delegate first means that a subscriber removed on another thread between
            // the null check and the call cannot cause a null invocation; handlers receive null as
            // the sender.
            EventHandler<NamePipeEventArgs> handler = MessageReceived;

            if (handler != null)
                handler(null, message);
        }

        private NamedPipeServerStream CreateNamedPipeServerStream()
        {
            var ps = new PipeSecurity();
            // Users may read and write but neither open new instances nor change permissions. The
            // current user, the creator and SYSTEM get full control.
            ps.AddAccessRule(new PipeAccessRule("Users",
                        PipeAccessRights.ReadData | PipeAccessRights.WriteData
                           | PipeAccessRights.ReadAttributes | PipeAccessRights.WriteAttributes
                           | PipeAccessRights.ReadExtendedAttributes | PipeAccessRights.WriteExtendedAttributes
                           | PipeAccessRights.ReadPermissions, AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.FullControl, AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule("CREATOR OWNER", PipeAccessRights.FullControl, AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule("SYSTEM", PipeAccessRights.FullControl, AccessControlType.Allow));
            // Allows at most 64 simultaneous instances of this pipe name, with message-mode
            // transfers and 1024-byte in and out buffers.
            var serverStream = new NamedPipeServerStream(_pipeName,
                PipeDirection.InOut,
                64,
                PipeTransmissionMode.Message,
                PipeOptions.WriteThrough,
                1024,
                1024,
                ps);
            lock (_serverPool) _serverPool.Add(serverStream);
            return serverStream;
        }

        private void RunInternal()
        {
            using (var npss = CreateNamedPipeServerStream())
            {
                npss.WaitForConnection();

                Action keepAlive = Run;
                // Started asynchronously before reading, so a new listener is already waiting
                // while this client is served; BeginInvoke on a delegate works only on .NET
                // Framework.
                keepAlive.BeginInvoke(null, null);

                try
                {
                    bool isConnecting = true;
                    while (isConnecting)
                    {
                        string line;
                        var sr = new StreamReader(npss);
                        // ReadLine returns null at end of stream, which happens when the client
                        // closes its end; each line it returns has no line terminator.
                        while (npss.CanRead && (line = sr.ReadLine()) != null)
                        {

                            OnMessageReceived(new NamePipeEventArgs(line));

                            if (!npss.IsConnected)
                            {
                                isConnecting = false;
                                break;
                            }
                        }

                        if (!npss.IsConnected)
                            isConnecting = false;

                        // Pauses before building a fresh reader and reading again while the client
                        // is still connected.
                        Thread.Sleep(50);
                    }
                }
                catch (IOException)
                {
                }
                finally
                {
                    DestroyObject(npss);
                }
            }
        }

        public void Run()
        {
            var thread = new Thread(RunInternal) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            lock (_serverPool)
            {
                foreach (var item in _serverPool)
                {
                    DestroyObject(item);
                }
            }
        }
    }

    public class NamePipeEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public NamePipeEventArgs(string message)
        {
            Message = message;
        }
    }
}
