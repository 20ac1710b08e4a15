using System;

namespace Sytazo.Pipe.Protocol
{
    /// <summary>
    /// A message that turns itself into bytes and back; its id comes from its MessageAttribute.
    /// </summary>
    public interface IMessage
    {
        byte[] ToBinary();

        void FromBinary(byte[] data);
    }

    /// <summary>
    /// Inherited = false: a subclass does not take its base's id. It needs its own
    /// MessageAttribute, or MessageLoader skips it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class MessageAttribute : Attribute
    {
        public int Id { get; private set; }

        public MessageAttribute(int id)
        {
            Id = id;
        }
    }

    public class MessageEventArgs : EventArgs
    {
        public string From { get; private set; }

        public IMessage Message { get; private set; }

        public MessageEventArgs(string from, IMessage message)
        {
            From = from;
            Message = message;
        }
    }

    /// <summary>
    /// Typed form of MessageEventArgs, for handlers that already know the message class.
    /// </summary>
    public class MessageEventArgs<T> : EventArgs
    {
        public string From { get; private set; }

        public T Message { get; private set; }

        public MessageEventArgs(string from, T message)
        {
            From = from;
            Message = message;
        }
    }

    public interface IMessageClient
    {
        event EventHandler<MessageEventArgs> Received;

        void Connect(string ip, int port);

        void StartReceive();

        void Close();
    }

    public interface IMessagePipe
    {
        void Send(IMessage message, string id);

        void SendToAll(IMessage message);
    }
}
