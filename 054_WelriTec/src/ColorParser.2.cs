/*
 * Converts between colour text and System.Drawing.Color values. Parse runs one compiled,
 * case-insensitive pattern and tries its groups in a fixed order: the encoded group, then the
 * keyword group, then two value groups, then a short hex form; if none of them holds text it
 * throws. An encoded colour is marked by alpha 239, with small codes in the red and green
 * channels, and FormatColor reads that marker to write the text back. Other colours are written as
 * a mapped name, a three-digit hex form or a six-digit hex form.
 */
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec.Collections;

internal class ColorParser
{
    /// <summary>
    /// Capture group indices into ColorPattern; Parse reads the same groups by literal number, so
    /// they must stay in step with the pattern.
    /// </summary>
    private const int EncodedGroup = 2;
    private const int RedGroup = 3;
    private const int GreenGroup = 4;
    private const int BlueGroup = 5;
    private const int FirstValueGroup = 6;
    private const int KeywordGroup = 8;
    private const int SecondValueGroup = 10;
    private const int ShortHexGroup = 12;
    private static readonly Regex ColorPattern;

    private ColorParser()
    {
    }

    internal static Color Parse(string text)
    {
      Match match = ColorParser.ColorPattern.Match(text);
      string encoded = match.Groups[2].Value;
      string keyword = match.Groups[8].Value;
      string firstValue = match.Groups[6].Value;
      string secondValue = match.Groups[10].Value;
      string shortHex = match.Groups[12].Value;
      if (!string.IsNullOrEmpty(encoded))
      {
        // Alpha 239 is the marker that FormatColor checks to send a colour down its encoded
        // branch.
        int alpha = 239;
        string redCode = match.Groups[3].Value;
        if (redCode == null)
          throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(text));
        // Each accepted red code maps to a value from 240 to 243, and FormatColor maps those same
        // values back to text.
        int red;
        if (redCode == ColumnCollection.b("", 11))
          red = 240;
        else if (redCode == ColumnCollection.b("", 11))
          red = 241;
        else if (redCode == ColumnCollection.b("", 11))
          red = 242;
        else if (redCode == ColumnCollection.b("", 11))
          red = 243;
        else
          throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(text));
        string greenCode = match.Groups[4].Value;
        if (greenCode == null)
          throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(text));
        int green;
        if (greenCode == ColumnCollection.b("", 11))
          green = 1;
        else if (greenCode == ColumnCollection.b("", 11))
          green = 2;
        else if (greenCode == ColumnCollection.b("", 11))
          green = 3;
        else
          throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(text));
        // The blue channel carries the encoded group's numeric part as it is converted by
        // HexConverter.
        int blue = HexConverter.rnf(match.Groups[5].Value);
        return Color.FromArgb(alpha, red, green, blue);
      }
      if (!string.IsNullOrEmpty(keyword))
      {
        // This keyword is stored as (239, 17, 0, 0), which FormatColor's R == 17 branch turns back
        // into fixed text.
        if (keyword == ColumnCollection.b("", 11))
          return Color.FromArgb(239, 17, 0, 0);
        if (keyword == ColumnCollection.b("", 11))
          return Color.Black;
        if (keyword == ColumnCollection.b("", 11))
          return Color.Empty;
        // Any other keyword is resolved by ColorNameMapper.
        return ColorNameMapper.gtp(keyword);
      }
      if (!string.IsNullOrEmpty(firstValue))
        return ColorNames.tcs(firstValue);
      if (!string.IsNullOrEmpty(secondValue))
        return ColorNames.tcs(secondValue);
      if (string.IsNullOrEmpty(shortHex))
        throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(text));
      // Short hex is expanded by doubling each digit, so "abc" becomes "aabbcc" before the lookup.
      StringBuilder stringBuilder = new StringBuilder(6);
      for (int index = 0; index < shortHex.Length; ++index)
      {
        char ch = shortHex[index];
        stringBuilder.Append(ch);
        stringBuilder.Append(ch);
      }
      return ColorNames.tcs(stringBuilder.ToString());
    }

    internal static string Format(Color color)
    {
      return ColorParser.FormatColor(color, true, false);
    }

    internal static string FormatColor(Color color, bool allowShortForm, bool upperCase)
    {
      // An empty colour is written as fixed text, not as hex.
      if (color.IsEmpty)
        return ColumnCollection.b("", 3);
      if (color.A == (byte) 239)
      {
        StringBuilder stringBuilder = new StringBuilder();
        // Red values below 240 are keyword markers: 1 gives null, 17 gives fixed text, and any
        // other value throws.
        if (color.R < 240)
        {
          byte code = color.R;
          if (code == 1)
            return null;
          if (code != 17)
            throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(color));
          stringBuilder.Append(ColumnCollection.b("", 3));
          return stringBuilder.ToString();
        }
        // Red 240 to 243 reverse Parse's red codes, while 244 and 247 return null without writing
        // anything.
        switch (color.R)
        {
          case 240:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 241:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 242:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 243:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 244:
            return null;
          case 247:
            return null;
          default:
            throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(color));
        }
        switch (color.G)
        {
          case 1:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 2:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          case 3:
            stringBuilder.Append(ColumnCollection.b("", 3));
            break;
          default:
            throw new InvalidOperationException(ColorParser.GetInvalidColorMessage(color));
        }
        // The blue channel is formatted into the encoded text after the red and green codes.
        stringBuilder.AppendFormat(ColumnCollection.b("", 3), color.B);
        return stringBuilder.ToString();
      }
      // A mapped name is preferred over any hex form.
      string name = ColorNameMapper.gtp(color);
      if (name != "")
        return name;
      // The short form applies only to opaque colours whose channels each have two equal hex
      // digits, for example 0x33, 0x66, 0x99 giving the digits 3, 6, 9.
      if (allowShortForm && color.A == (byte) 255 && ColorParser.HasRepeatedDigits(color.R) && ColorParser.HasRepeatedDigits(color.G) && ColorParser.HasRepeatedDigits(color.B))
        return string.Format(ColumnCollection.b("", 3), ColorParser.ToHexDigit(color.R), ColorParser.ToHexDigit(color.G), ColorParser.ToHexDigit(color.B));
      string hex = string.Format(ColumnCollection.b("", 3), ColorParser.ToHexPair(color.R), ColorParser.ToHexPair(color.G), ColorParser.ToHexPair(color.B));
      if (!upperCase)
        return hex;
      return hex.ToUpper();
    }

    private static string GetInvalidColorMessage(Color color)
    {
      return string.Format(ColumnCollection.b("", 19), (object) color.ToString());
    }

    private static string GetInvalidColorMessage(string text)
    {
      return string.Format(ColumnCollection.b("", 13), (object) text);
    }

    private static string ToHexPair(int value)
    {
      return HexConverter.rmo(value);
    }

    private static string ToHexDigit(int value)
    {
      // Taking value % 16 gives the low digit, which equals the high digit whenever
      // HasRepeatedDigits holds.
      return HexConverter.rng(value % 16);
    }

    private static bool HasRepeatedDigits(int value)
    {
      // For 0xAA (170), 170 / 16 = 10 and 170 % 16 = 10, so the result is true. For 0xAB (171) the
      // values are 10 and 11, so it is false.
      return value / 16 == value % 16;
    }

    static ColorParser()
    {
      // The pattern is built once for the type and matches without regard to case.
      ColorParser.ColorPattern = new Regex(ColumnCollection.b("", 15), RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
