/*
 * Sends one error message: GetData wraps it in an Error, pairs it with an empty event list and
 * serializes the envelope with the shared launch and header.
 */
using System.Collections.Generic;
using Myou.Utils;

namespace Myou
{
    public class ErrorTaskItem : TaskItem
    {
        private readonly string _errorMessage;

        public ErrorTaskItem(string errorMessage)
        {
            _errorMessage = errorMessage;
        }

        protected override byte[] GetData()
        {
            var error = new Error(_errorMessage);
            var body = new Body<BodyEvent>(error, new List<BodyEvent>());
            var objToPost = new Data<Body<BodyEvent>>(Launch, Header, body);
            return JsonUtil.ToJson(objToPost);
        }
    }
}
