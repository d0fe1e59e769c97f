/*
 * Converts between 5-bit values and characters through a fixed 32-entry alphabet, where each value
 * is its character's index, so GetInteger reverses GetString.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;


namespace BrimeDor.Shared
{
    public class Base32
    {
        private static char[] Base32Chars = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '0', '2', '3', '4', '5', '6', '7' };

        /// <summary>
        /// Each value must be 0 to 31, or indexing the alphabet throws.
        /// </summary>
        public static string GetString(short[] values)
        {
            string Result = "";
            var loopTo = values.Length - 1;
            for (var i = 0; i <= loopTo; i++)
                Result += Conversions.ToString(Base32Chars[(int)values[i]]);
            return Result;
        }

        public static short[] GetInteger(string s)
        {
            short[] Result = new short[s.Length - 1 + 1];
            var loopTo = s.Length - 1;
            for (var i = 0; i <= loopTo; i++)
                Result[i] = (short)Array.IndexOf(Base32Chars, s[i]);

            return Result;
        }
    }

}
