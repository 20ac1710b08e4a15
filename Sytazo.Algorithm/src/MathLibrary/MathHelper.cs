/*
 * An absolute tolerance below which geometry code treats a difference as zero.
 */
namespace Sytazo.Algorithm.MathLibrary
{
    public class MathHelper
    {
        public const double Zero = 0.00001;
    }
}
