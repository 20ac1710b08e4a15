/*
 * Buffers events of one type and, when run as a task, serializes all of them into a single payload
 * with the shared launch and header.
 */
using System.Collections.Generic;
using Myou.Utils;

namespace Myou
{
    public class BatchEventTaskItem<T> : TaskItem, IEventGroup where T : BodyEvent
    {
        private readonly IList<T> _bodyEvents;

        public int Count
        {
            get { return _bodyEvents.Count; }
        }

        public BatchEventTaskItem(IList<T> bodyEvents)
        {
            // A null list becomes an empty one, so Add and Count work from the start.
            _bodyEvents = bodyEvents ?? new List<T>();
        }

        public void Add(T bodyEvent)
        {
            _bodyEvents.Add(bodyEvent);
        }

        protected override byte[] GetData()
        {
            var body = new Body<T>(_bodyEvents);
            var objToPost = new Data<Body<T>>(Launch, Header, body);
            return JsonUtil.ToJson(objToPost);
        }

        public void Add(BodyEvent bodyEvent)
        {
            // Events of any other type are dropped silently, since the list can only hold T.
            if (bodyEvent is T)
            {
                _bodyEvents.Add(bodyEvent as T);
            }
        }

        public void Clear()
        {
            _bodyEvents.Clear();
        }
    }
}
