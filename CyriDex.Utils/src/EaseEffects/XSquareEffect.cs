/*
 * Gives ease-in progress by squaring frame/Frames, so the change starts slow and speeds up; the
 * result is 1 at or after the last frame, or when Frames is zero.
 */
using CyriDex.Utils.Interfaces;

namespace CyriDex.Utils.EaseEffects
{
    public class XSquareEffect : IEaseEffectTimeline
    {
        public uint Frames
        {
            get;
            private set;
        }

        public double GetIncrement(uint frame)
        {
            double result = 1;

            // The zero check keeps the division below from running with a zero divisor.
            if (Frames != 0 && frame < Frames)
            {
                double value = frame / (double) Frames;
                // Example: Frames 4 and frame 2 give 0.5, squared to 0.25.
                result = GetSquareValue(value);
            }

            return result;
        }

        public XSquareEffect(uint frames)
        {
            this.Frames = frames;
        }

        private double GetSquareValue(double x)
        {
            return x * x;
        }
    }
}
