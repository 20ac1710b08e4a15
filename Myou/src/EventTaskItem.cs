/*
 * Sends a single event without buffering: GetData puts it in a one-item event list and serializes
 * it with the shared launch and header.
 */
using System.Collections.Generic;
using Myou.Utils;

namespace Myou
{
    public class EventTaskItem<T> : TaskItem where T : BodyEvent
    {
        private readonly T _bodyEvent;
        public EventTaskItem(T bodyEvent)
        {
            _bodyEvent = bodyEvent;
        }

        protected override byte[] GetData()
        {
            var body = new Body<T>(new List<T>() { _bodyEvent });
            var objToPost = new Data<Body<T>>(Launch, Header, body);
            return JsonUtil.ToJson(objToPost);
        }
    }
}
