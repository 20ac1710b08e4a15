using System;

namespace Sytazo.Pipe.Protocol
{
    public interface IMessageParser
    {
        void SetLoader(IMessageLoader loader);

        byte[] ParseData(IMessage message);

        IMessage ParseMessage(byte[] data);
    }

    /// <summary>
    /// Message data is the message id (int32, little-endian) followed by the message's bytes.
    /// </summary>
    public class BasicMessageParser : IMessageParser
    {
        private IMessageLoader _loader;

        public void SetLoader(IMessageLoader loader)
        {
            _loader = loader;
        }

        public byte[] ParseData(IMessage message)
        {
            int id;
            if (!_loader.TryGetId(message.GetType(), out id))
            {
                throw new InvalidOperationException(message.GetType() + " is not a loaded message type.");
            }
            var builder = new BytesBuilder();
            builder.Append(id);
            builder.Append(message.ToBinary());
            return builder.ToBytes();
        }

        /// <summary>
        /// Returns null for data too short to hold an id, or for an id that no loaded class has.
        /// </summary>
        public IMessage ParseMessage(byte[] data)
        {
            Type type;
            if (data == null || data.Length < 4 || !_loader.TryGetType(BitConverter.ToInt32(data, 0), out type))
            {
                return null;
            }
            var message = (IMessage)Activator.CreateInstance(type);
            var payload = new byte[data.Length - 4];
            Buffer.BlockCopy(data, 4, payload, 0, payload.Length);
            message.FromBinary(payload);
            return message;
        }
    }
}
