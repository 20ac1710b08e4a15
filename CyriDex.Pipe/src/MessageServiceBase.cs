/*
 * Dispatches incoming messages to typed callbacks. Init builds a MessageClient with a
 * BasicMessageParser, whose loader is given this assembly, and subscribes to the client's Received
 * event. Register and Unregister keep a lock-guarded dictionary from message type to a list of
 * callbacks. HandleReceivedMessage looks up the runtime type of each received message and calls
 * the matching callbacks with a MessageEventArgs of that type. Init must run before Connect, Start
 * or any send, since those use Client directly; only Close tolerates a missing client.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Sytazo.Pipe.Protocol;
using Sytazo.IO.Log;

#endregion


namespace CyriDex.Pipe
{
    /// <summary>
    ///     消息传递服务类
    /// </summary>
    public abstract class MessageServiceBase
    {
        /// <summary>
        /// Keyed by the concrete message class. Each value holds callbacks in registration order,
        /// and the same callback may appear in it more than once.
        /// </summary>
        private readonly IDictionary<Type, IList<Delegate>> _callbackDict;

        protected Core.MessageClient Client;

        protected MessageServiceBase()
        {
            _callbackDict = new Dictionary<Type, IList<Delegate>>();
        }


        public void Init()
        {
            Client = new Core.MessageClient();

            IMessageLoader loader = new MessageLoader();
            // GetExecutingAssembly here is the assembly that contains MessageServiceBase.
            loader.TryLoad(Assembly.GetExecutingAssembly());

            IMessageParser parser = new BasicMessageParser();
            parser.SetLoader(loader);

            Client.SetParser(parser);
            Client.Received += HandleReceivedMessage;
        }

        public bool Connect(string ip, int port)
        {
            return Client.TryConnect(ip, port);
        }

        public void Start()
        {
            Client.StartReceive();
        }

        public void Close()
        {
            // Calling Close before Init does nothing.
            if (Client == null)
            {
                return;
            }
            Client.Received -= HandleReceivedMessage;
            Client.Close();
        }

        public virtual void SendMessageSync(IMessage message)
        {
            Client.SendSync(message, string.Empty);

        }


        public virtual void SendMessage(IMessage message)
        {
            Client.Send(message, string.Empty);
        }

        public virtual void SendMessage(IMessage message, IList<string> ids)
        {
            Client.Send(message, string.Empty);
        }

        public void Register<T>(EventHandler<MessageEventArgs<T>> callback) where T : IMessage
        {
            // The key comes from the callback's second parameter, MessageEventArgs<X>, and is X: a
            // handler taking (object, MessageEventArgs<InsertVideoMessage>) is stored under
            // InsertVideoMessage.
            var parameter = callback.Method.GetParameters();
            var messageType = parameter[1].ParameterType.GetGenericArguments()[0];
            // get callbacks with same type
            IList<Delegate> callbacks;
            lock (_callbackDict)
            {
                if (!_callbackDict.TryGetValue(messageType, out callbacks))
                {
                    _callbackDict.Add(messageType, new List<Delegate> { callback });
                }
                else
                {
                    // Registering the same callback twice adds it twice, so it is then called
                    // twice for each message.
                    callbacks.Add(callback);
                }
            }
        }

        public void Unregister<T>(EventHandler<MessageEventArgs<T>> callback) where T : IMessage
        {
            var parameter = callback.Method.GetParameters();
            var messageType = parameter[1].ParameterType.GetGenericArguments()[0];
            // get callbacks with same type
            IList<Delegate> callbacks;
            lock (_callbackDict)
            {
                if (!_callbackDict.TryGetValue(messageType, out callbacks))
                {
                    return;
                }
                if (callbacks != null)
                {
                    // List.Remove drops only the first matching entry, and a list that becomes
                    // empty stays in the dictionary.
                    callbacks.Remove(callback);
                }
            }
        }

        // 内部使用的回调
        private void HandleReceivedMessage(object sender, MessageEventArgs args)
        {
            var message = args.Message;
            // The lookup uses the exact runtime type, so a callback registered for a base type is
            // not called for a derived message.
            var messageType = message.GetType();

            // get callbacks with same type
            IList<Delegate> callbacks;
            lock (_callbackDict)
            {
                if (!_callbackDict.TryGetValue(messageType, out callbacks))
                {
                    return;
                }
                // A copy, so a handler may register or unregister while the others run.
                callbacks = new List<Delegate>(callbacks);
            }

            foreach (var d in callbacks)
            {
                // A new MessageEventArgs<T> is built for each callback from the untyped args' From
                // and Message, matching the parameter type the callback was registered with.
                var argsType = typeof(MessageEventArgs<>).MakeGenericType(messageType);
                var typedArgs = Activator.CreateInstance(argsType, new object[] { args.From, message });
                // A handler that throws surfaces here as a TargetInvocationException. Its inner
                // exception is logged and the remaining callbacks still run.
                try
                {
                    d.DynamicInvoke(sender, typedArgs);
                }
                catch (TargetInvocationException e)
                {
                    LogService.WriteError(e.InnerException);
                }
            }
        }

        /// <summary>
        /// Puts the separator only between items: ["a","b","c"] gives "a|b|c", and a null or empty
        /// sequence gives an empty string.
        /// </summary>
        private static string BuildWithSeparator(IEnumerable<string> valueToBuild, string separator = "|")
        {
            if (valueToBuild == null)
            {
                return string.Empty;
            }
            var result = new StringBuilder();
            var isFirst = true;
            foreach (var value in valueToBuild)
            {
                if (isFirst)
                {
                    isFirst = false;
                    result.Append(value);
                }
                else
                {
                    // 后续内容添加分隔符
                    result.AppendFormat("{0}{1}", separator, value);
                }
            }
            return result.ToString();
        }
    }
}
