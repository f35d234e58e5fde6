using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    /// <summary>
    /// Helper to scramble/unscramble strings based on a key and a static seed
    /// Can be used to make object names in storage unpredictable
    /// </summary>
    class ScrambleHelper
    {
        /// <summary>
        /// Change to define the scrambler of string
        /// </summary>
        static readonly int seed = 283;

        /// <summary>
        /// Scramble a string
        /// </summary>
        /// <param name="input">String to scramble</param>
        /// <returns>Scrambled string</returns>
        internal static string Scramble(string input)
        {
            char[] charArr = input.ToArray();
            // The fixed seed makes the swap sequence repeat on every call, so UnScramble can
            // replay it; a seed that varied per call would leave stored names unrecoverable.
            Random r = new Random(seed);

            for (int i = 0; i < charArr.Length; i++)
            {
                // j may equal i or a position already swapped; any order is fine as long as
                // UnScramble undoes the same swaps in reverse.
                int j = r.Next(0, charArr.Length);
                var tmp = charArr[j];
                charArr[j] = charArr[i];
                charArr[i] = tmp;
            }

            return new string(charArr);
        }

        /// <summary>
        /// Unscramble a string
        /// </summary>
        /// <param name="input">Scrambled string</param>
        /// <returns>Unscrambled string</returns>
        internal static string UnScramble(string input)
        {
            char[] charArr = input.ToArray();
            Random r = new Random(seed);
            // Draws the same indices Scramble drew for a string of this length, since Next depends
            // on both the seed and the range.
            var randomIndex = new List<int>();

            for (int i = 0; i < charArr.Length; i++)
            {
                randomIndex.Add(r.Next(0, charArr.Length));
            }

            // Undoing the swaps from last to first restores the input; replaying them forward
            // would not.
            for (int i = charArr.Length - 1; i >= 0; i--)
            {
                var tmp = charArr[randomIndex[i]];
                charArr[randomIndex[i]] = charArr[i];
                charArr[i] = tmp;
            }

            return new string(charArr);
        }
    }
}
