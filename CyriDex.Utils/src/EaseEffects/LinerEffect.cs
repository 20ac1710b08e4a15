/*
 * Gives linear animation progress as frame/Frames, and 1 once frame reaches Frames or when Frames
 * is zero.
 */
using CyriDex.Utils.Interfaces;

namespace CyriDex.Utils.EaseEffects
{
    public class LinerEffect : IEaseEffectTimeline
    {
        public uint Frames
        {
            get;
            private set;
        }


        public double GetIncrement(uint frame)
        {
            double result = 1;

            if ( Frames > 0 && frame < Frames)
            {
                // Example: Frames 4 and frame 1 give 0.25.
                result = frame / (double) Frames;
            }

            return result;
        }

        public LinerEffect(uint frames)
        {
            this.Frames = frames;
        }
    }
}
