/// <summary>
/// Decodes a string by XORing each character's two bytes with a rising key, swapping those bytes,
/// and interning the result.
/// </summary>
internal class Module
{
    internal static string Decode(string encoded, int keyOffset)
    {
        char[] chars = encoded.ToCharArray();
        // Each character uses two key values, low byte first, so the offset shifts where the key
        // sequence starts.
        int key = 1022626150 + keyOffset;
        for (int index = 0; index < chars.Length; index++)
        {
            int position = index;
            char[] target = chars;
            int targetIndex = position;
            short value = (short)chars[position];
            byte lowByte = (byte)(value & 255 ^ key++);
            byte highByte = (byte)(value >> 8 ^ key++);
            // The swap puts the XORed low byte into the high half of the rebuilt character.
            byte swap = highByte;
            highByte = lowByte;
            lowByte = swap;
            target[targetIndex] = (char)(highByte << 8 | lowByte);
        }
        // Interning returns one shared instance for equal decoded text.
        return string.Intern(new string(chars));
    }
}
