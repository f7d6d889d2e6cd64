/*
 * Turns a bar pattern string into text by cutting it into four-character chunks and looking each
 * chunk up in a fixed table of patterns. When a chunk equals the entry at some index, the
 * character at the same index of Alphabet is appended. Chunks that match nothing are dropped
 * silently, so a bad pattern yields shorter text rather than an error. Both the table and Alphabet
 * are built once, when the class is first used.
 */
using System;
using System.Text;
using GaldeVik.WebUI;

internal class PatternDecoder {

    /// <summary>
    /// Order matters: entry i pairs with Alphabet[i], so Alphabet must hold at least as many
    /// characters as this array.
    /// </summary>
    private static string[] patterns = new string[] 
        {
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10),
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10), 
        BarCodeHtmlHelper.DecodeString("",10),
        BarCodeHtmlHelper.DecodeString("",10)
        };

    internal static string Alphabet = BarCodeHtmlHelper.DecodeString("",10);

    internal static string Decode(string pattern)
    {
        StringBuilder builder = new StringBuilder();
        int position = 1;
        // Reading starts at index 1 and stops before the tail, so the first character and the last
        // ones are never decoded. For a 14-character pattern, chunks start at 1, 5 and 9 and cover
        // indices 1 to 12; a pattern shorter than 6 characters gives an empty string.
        while (position < pattern.Length - 4) {
          string chunk = pattern.Substring(position, 4);
          for (int index = 0; index < patterns.Length; index++) {
            // If more than one entry matches, the first one wins because of the break.
            if (chunk.Equals(patterns[index]) == true) {
              builder.Append(Alphabet[index]);
              break;
            }
          }
          position += 4;
        }

        return builder.ToString();
    }
}
