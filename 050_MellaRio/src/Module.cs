/*
 * Recovers text from an encoded string by XORing each character's two bytes with a seed-offset
 * counter key, swapping those bytes, and interning the result.
 */
using System;

internal class Module
{
    internal static String Decode(String encoded, int seed)
    {
        char[] chars = encoded.ToCharArray();
        int key = 458862244 + seed;
        for (int index = 0; index < chars.Length; index++)
        {
            short value = (short)chars[index];
            // The key advances once per byte, so two steps per character.
            byte low = (byte)((value & 255) ^ (key++));
            byte high = (byte)((value >> 8) ^ (key++));
            byte swap = high;
            high = low;
            low = swap;
            chars[index] = (char)((high << 8) | low);
        }
        return String.Intern(new String(chars));
    }
}
