/*
 * Message service subclass that adds nothing to the MessageServiceBase behaviour it inherits.
 */
#region

using Sytazo.Pipe.Protocol;
using CyriDex.Pipe.Messages;

#endregion

namespace CyriDex.Pipe
{
    public class ActionMessageClient : MessageServiceBase
    {

    }
}
