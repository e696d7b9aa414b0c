/*
 * Holds a fixed two-way lookup between the 26 uppercase letters A–Z and five-character strings of
 * '0' and '1'. The second dictionary is the exact inverse of the first, so a letter converted to
 * its string and back gives the same letter.
 */
using System.Collections.Generic;

namespace Common.ITA2
{
    public static class ITA2Helper
    {
        /// <summary>
        /// Only uppercase letters have keys, so indexing with a lowercase letter, digit or space
        /// throws KeyNotFoundException; use TryGetValue when input is not known to be uppercase.
        /// </summary>
        public static readonly Dictionary<char, string> CharToBitStringDictionary = new Dictionary<char, string>
        {
            {'Q', "11101"}, {'W', "11001"}, {'E', "10000"}, {'R', "01010"}, {'T', "00001"},
            {'Y', "10101"}, {'U', "11100"}, {'I', "01100"}, {'O', "00011"}, {'P', "01101"},
            {'A', "11000"}, {'S', "10100"}, {'D', "10010"}, {'F', "10110"}, {'G', "01011"},
            {'H', "00101"}, {'J', "11010"}, {'K', "11110"}, {'L', "01001"},
            {'Z', "10001"}, {'X', "10111"}, {'C', "01110"}, {'V', "01111"}, {'B', "10011"},
            {'N', "00110"}, {'M', "00111"},
        };

        public static readonly Dictionary<string, char> BitStringToCharDictionary = new Dictionary<string, char>
        {
            {"11101", 'Q'}, {"11001", 'W'}, {"10000", 'E'}, {"01010", 'R'}, {"00001", 'T'},
            {"10101", 'Y'}, {"11100", 'U'}, {"01100", 'I'}, {"00011", 'O'}, {"01101", 'P'},
            {"11000", 'A'}, {"10100", 'S'}, {"10010", 'D'}, {"10110", 'F'}, {"01011", 'G'},
            {"00101", 'H'}, {"11010", 'J'}, {"11110", 'K'}, {"01001", 'L'},
            {"10001", 'Z'}, {"10111", 'X'}, {"01110", 'C'}, {"01111", 'V'}, {"10011", 'B'},
            {"00110", 'N'}, {"00111", 'M'},
        };
    }
}
