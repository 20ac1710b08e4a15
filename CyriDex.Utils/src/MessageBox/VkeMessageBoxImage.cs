/*
 * Icon choices for the message window, taken by the custom-icon Show overloads.
 */
namespace CyriDex.Utils.MessageBox
{
    public enum VkeMessageBoxImage
    {
        None,
        Empty,
        CorruptedVideo,
        Caution
    }
}
