/*
 * Contract for frame-based easing: a frame count and a progress value for each frame.
 */
namespace CyriDex.Utils.Interfaces
{
    public interface IEaseEffectTimeline
    {
        uint Frames { get; }

        double GetIncrement(uint frame);
    }
}
