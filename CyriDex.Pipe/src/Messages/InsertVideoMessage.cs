/*
 * Message whose only field, the video file path, is kept as string parameter 0 of the inherited
 * list.
 */
using Sytazo.Pipe.Protocol;

namespace CyriDex.Pipe.Messages
{
    [Message(MessageIds.InsertVideo)]
    public class InsertVideoMessage : ParametersMessage
    {
        public string FilePath
        {
            get
            {
                return GetParameter(0);
            }
            set
            {
                SetParameter(value, 0);
            }
        }
    }
}
