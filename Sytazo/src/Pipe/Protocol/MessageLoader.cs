using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sytazo.Pipe.Protocol
{
    public interface IMessageLoader
    {
        bool TryLoad(Assembly assembly);

        bool TryGetType(int id, out Type type);

        bool TryGetId(Type type, out int id);
    }

    /// <summary>
    /// Maps message ids to the IMessage classes that carry a MessageAttribute.
    /// </summary>
    public class MessageLoader : IMessageLoader
    {
        /// <summary>
        /// The two maps are filled together: _types from id to class, _ids back again.
        /// </summary>
        private readonly IDictionary<int, Type> _types = new Dictionary<int, Type>();
        private readonly IDictionary<Type, int> _ids = new Dictionary<Type, int>();

        /// <summary>
        /// Returns false when the assembly holds no message class or cannot be read.
        /// </summary>
        public bool TryLoad(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types fail to load, e.Types holds null in their places. Those entries
                // are skipped below, and the readable message classes still load.
                types = e.Types;
            }
            var loaded = false;
            foreach (var type in types)
            {
                if (type == null || type.IsAbstract || !typeof(IMessage).IsAssignableFrom(type))
                {
                    continue;
                }
                var attribute = (MessageAttribute)Attribute.GetCustomAttribute(type, typeof(MessageAttribute));
                if (attribute == null)
                {
                    continue;
                }
                // On a duplicate id the later class replaces the earlier one in _types. The
                // earlier class stays in _ids, so TryGetId still returns that id for it.
                _types[attribute.Id] = type;
                _ids[type] = attribute.Id;
                loaded = true;
            }
            // True when at least one message class was found, even if part of the assembly could
            // not be read.
            return loaded;
        }

        public bool TryGetType(int id, out Type type)
        {
            return _types.TryGetValue(id, out type);
        }

        public bool TryGetId(Type type, out int id)
        {
            return _ids.TryGetValue(type, out id);
        }
    }
}
