/*
 * Converts between non-negative integers and strings of base-2 digits, which the request and
 * response classes use for type and range codes.
 */
using System.Text;

namespace Sytazo.SEP.Foundation.Utilities {
    public class BinaryUtility {
        public static string ConvertIntToBinaryString( int value ) {
            // Zero and every negative value both become "0", so a negative value does not survive
            // a round trip.
            if ( value <= 0 )
                return "0";

            var sb = new StringBuilder();
            // Builds the digits most significant first by inserting each remainder at the front.
            // For 6 the remainders are 0, then 1, then 1, producing "110".
            while ( value >= 1 ) {
                sb.Insert( 0, value % 2 );
                value /= 2;
            }

            return sb.ToString();
        }

        public static int ConvertBinaryStringToInt( string value ) {
            int num = 0;

            int flag = 1;
            // Reads from right to left, doubling the place value at each step. Any character other
            // than '1' counts as 0, and an empty string gives 0.
            for ( int i = value.Length - 1; i >= 0; i-- ) {
                if ( value[ i ] == '1' ) {
                    num += flag;
                }
                flag *= 2;
            }

            return num;
        }
    }
}
