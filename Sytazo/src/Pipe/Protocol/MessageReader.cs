using System;
using System.Collections.Generic;

namespace Sytazo.Pipe.Protocol
{
    public class MessageEntity
    {
        /// <summary>
        /// The frame without its length: message id and payload.
        /// </summary>
        public byte[] MessageData { get; set; }
    }

    public interface IMessageReader
    {
        IList<MessageEntity> Read(byte[] data);
    }

    /// <summary>
    /// Splits a byte stream of [int32 length][length bytes] frames. A partial frame is kept until
    /// the chunks that complete it arrive.
    /// </summary>
    public class MessageReader : IMessageReader
    {
        private readonly List<byte> _buffer = new List<byte>();

        /// <summary>
        /// Returns every frame completed by this chunk, or null when none is complete.
        /// </summary>
        public IList<MessageEntity> Read(byte[] data)
        {
            _buffer.AddRange(data);
            List<MessageEntity> entities = null;
            while (_buffer.Count >= 4)
            {
                var length = BitConverter.ToInt32(_buffer.GetRange(0, 4).ToArray(), 0);
                if (_buffer.Count < 4 + length)
                {
                    break;
                }
                (entities = entities ?? new List<MessageEntity>()).Add(new MessageEntity { MessageData = _buffer.GetRange(4, length).ToArray() });
                _buffer.RemoveRange(0, 4 + length);
            }
            return entities;
        }
    }

    public class BytesBuilder
    {
        private readonly List<byte> _bytes = new List<byte>();

        public void Append(int value)
        {
            _bytes.AddRange(BitConverter.GetBytes(value));
        }

        public void Append(byte[] data)
        {
            _bytes.AddRange(data);
        }

        /// <summary>
        /// Appends the data's length as an int32, then the data.
        /// </summary>
        public void AppendWithLength(byte[] data)
        {
            Append(data.Length);
            Append(data);
        }

        public byte[] ToBytes()
        {
            return _bytes.ToArray();
        }
    }
}
