/*
 * Decodes a PDF-style text operand into a string. The first character picks the form: '(' for a
 * literal string, '<' for a hex string, '[' for an array mixing strings and numbers. All three
 * methods scan arrays the same way. Each pass takes whichever of '(' or '<' comes first, finds the
 * closing delimiter while skipping escaped or nested parentheses, and then drops the consumed
 * text. ParseOperand joins the decoded pieces. ParseOperandWithOffsets also turns the numbers into
 * spacers and offsets. SplitOperand returns each piece as a FontEntry flagged as hex or literal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class TextOperandParser
{
  /// <summary>
  /// The operand must be non-empty, because text[0] throws otherwise. Its last character is taken
  /// to be the closing delimiter, so Substring(1, Length - 2) keeps only the inside, for example
  /// "(Hi)" gives "Hi". Any other first character yields an empty string.
  /// </summary>
  public string ParseOperand(GraphicsRenderer renderer, string fontName, string operand)
  {
    string empty = string.Empty;
    string text = operand;
    char ch1 = text[0];
    if (ch1 == '(')
    {
      text = text.Substring(1, text.Length - 2);
      empty = UnescapeValue(text, renderer.IsRawText());
      return empty;
    }
    if (ch1 == '<')
    {
      string hex = text.Substring(1, text.Length - 2);
      empty = DecodeHexChars(hex);
      return empty;
    }
    if (ch1 != '[')
      return empty;
    text = text.Substring(1, text.Length - 2);
    while (text.Length > 0)
    {
      bool flag = false;
      int index1 = text.IndexOf('(');
      int num = text.IndexOf('<');
      int index2 = text.IndexOf(')');
      // Hex is chosen when no '(' remains or a '<' comes before the first '('. For example,
      // "<0041>(B)" takes the hex element first.
      if (index1 < 0 || (num >= 0 && num < index1))
      {
        index1 = text.IndexOf('<');
        index2 = text.IndexOf('>');
        if (index1 < 0)
          return empty;
        flag = true;
      }
      else
      {
        // A ')' preceded by a backslash is escaped, so the search moves to the next ')'. It stops
        // early if the text between this ')' and the marker string parses as a number, since that
        // means a number element follows and this ')' closes the string. It also stops when no
        // later ')' exists.
        while (index2 > 0 && text[index2 - 1] == '\\')
        {
          int marker = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 19), index2);
          float value;
          if (marker >= 0 && float.TryParse(text.Substring(index2 + 1, marker - index2 - 1), out value))
            break;
          if (text.IndexOf(')', index2 + 1) < 0)
            break;
          index2 = text.IndexOf(')', index2 + 1);
        }
      }
      string str = text.Substring(index1 + 1, index2 - index1 - 1);
      int length = str.IndexOf('(');
      // An unescaped '(' inside the slice is treated as one nested level, so the slice is extended
      // to the next ')'. If there is none, it runs to the end of the text.
      if (length >= 0 && (length == 0 || str[length - 1] != '\\'))
      {
        index2 = text.IndexOf(')', index2 + 1);
        if (index2 < 0)
          index2 = text.Length - 1;
        str = text.Substring(index1 + 1, index2 - index1 - 1);
      }
      if (!flag)
        empty += UnescapeValue(str, renderer.IsRawText());
      else
        empty += DecodeHexChars(str);
      text = text.Substring(index2 + 1, text.Length - index2 - 1);
    }
    return empty;
  }

  /// <summary>
  /// Uses the same dispatch as ParseOperand, but literal strings are always unescaped with the raw
  /// flag false. Both offsets start at zero and accumulate -(number / 1000) for the numbers that
  /// precede string elements.
  /// </summary>
  public string ParseOperandWithOffsets(string fontName, string operand, out float horizontalOffset, out float verticalOffset)
  {
    string empty1 = string.Empty;
    string text = operand;
    string spacer = LanvoDex.Actions.PdfNamedAction.b("", 6);
    if (this.FontViewer != null && this.FontViewer.Encoding != null && this.FontViewer.Encoding.Type == 1)
      spacer = LanvoDex.Actions.PdfNamedAction.b("", 6);
    horizontalOffset = 0.0f;
    verticalOffset = 0.0f;
    int decodedLength = 0;
    float spaceWidth = this.GetCharWidth(' ');
    if (spaceWidth <= 0.0f)
      spaceWidth = 0.4f;
    char ch1 = text[0];
    if (ch1 == '(')
    {
      text = text.Substring(1, text.Length - 2);
      empty1 = UnescapeValue(text, false);
      return empty1;
    }
    if (ch1 == '<')
    {
      string hex = text.Substring(1, text.Length - 2);
      empty1 = DecodeHexChars(hex);
      // Here the decoded characters are read in pairs as two-byte codes. For example, characters
      // 0x00 and 0x41 give "0041", which is key 65. The width table's entry for each code is
      // appended, and codes missing from the table are dropped. An odd trailing character is
      // ignored.
      if (this.FontViewer == null && !GetIsLoaded() && null != this.WidthTable() && this.WidthTable().Count > 0)
      {
        int key = -1;
        string @string = string.Empty;
        if (empty1.Length <= 1)
          return empty1;
        for (int index = 0; index + 1 < empty1.Length; index += 2)
        {
          key = int.Parse(string.Concat(System.Convert.ToString((int) empty1[index], 16).PadLeft(2, '0'), System.Convert.ToString((int) empty1[index + 1], 16).PadLeft(2, '0')), NumberStyles.HexNumber);
          if (this.WidthTable().ContainsKey(key))
            @string += this.WidthTable()[key];
        }
        empty1 = @string;
        return empty1;
      }
      if (null == this.WidthTable() || this.WidthTable().Count <= 0)
        return empty1;
      // NormalizeOperand runs only when the font name matches and fontSource holds a PdfName whose
      // value is one of the two compared strings. Otherwise the decoded hex string is returned
      // unchanged.
      if (!(GetFontName() == LanvoDex.Actions.PdfNamedAction.b("", 6)))
        return empty1;
      object item = this.fontSource.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 6));
      PdfName pdfName = item as PdfName;
      if (pdfName == null)
        return empty1;
      string name = pdfName.GetValue();
      if (name == LanvoDex.Actions.PdfNamedAction.b("", 6) || name == LanvoDex.Actions.PdfNamedAction.b("", 6))
        empty1 = this.NormalizeOperand(empty1, "", false);
      return empty1;
    }
    if (ch1 != '[')
      return empty1;
    // The prefix is the text between '[' and the first '<', and it exists only when '<' sits at
    // index 2 or later. A non-empty prefix enables the vertical offset for hex elements.
    int num4 = text.IndexOf('<');
    string prefix = "";
    string part = string.Empty;
    if (num4 - 1 > 0)
      prefix = text.Substring(1, num4 - 1);
    text = text.Substring(1, text.Length - 2).Trim();
    while (text.Length > 0)
    {
      float kerning = 0.0f;
      bool isHex = false;
      int num3 = text.IndexOf('(');
      num4 = text.IndexOf('<');
      int index1 = text.IndexOf(')');
      if (num3 < 0 || (num4 >= 0 && num4 < num3))
      {
        num3 = text.IndexOf('<');
        index1 = text.IndexOf('>');
        if (num3 < 0)
          return empty1;
        isHex = true;
      }
      else
      {
        while (index1 > 0 && text[index1 - 1] == '\\')
        {
          int marker = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6), index1);
          float value;
          if (marker >= 0 && float.TryParse(text.Substring(index1 + 1, marker - index1 - 1), out value))
            break;
          if (text.IndexOf(')', index1 + 1) < 0)
            break;
          index1 = text.IndexOf(')', index1 + 1);
        }
      }
      part = text.Substring(num3 + 1, index1 - num3 - 1);
      int nested = part.IndexOf('(');
      if (nested >= 0 && (nested == 0 || part[nested - 1] != '\\'))
      {
        index1 = text.IndexOf(')', index1 + 1);
        if (index1 < 0)
          index1 = text.Length - 1;
        part = text.Substring(num3 + 1, index1 - num3 - 1);
      }
      if (isHex)
      {
        // The kerning number is the text before '<' with the marker strings removed.
        // Convert.ToSingle parses it with the current culture.
        if (num4 > 0)
        {
          Convert.ToSingle(text.Substring(0, num4));
          kerning = Convert.ToSingle(text.Substring(0, num4).Replace(LanvoDex.Actions.PdfNamedAction.b("", 6), "").Replace(LanvoDex.Actions.PdfNamedAction.b("", 6), ""));
        }
        if (kerning / 1000f >= 0.98)
        {
          decodedLength += DecodeHexChars(part).Length;
          if (empty1.Length - decodedLength - 2 >= 0 && empty1[empty1.Length - decodedLength - 2] == 0 && empty1[empty1.Length - decodedLength - 1] == 1)
            empty1 = string.Concat(empty1.Substring(0, empty1.Length - decodedLength - 2), DecodeHexChars(part), empty1.Substring(empty1.Length - decodedLength));
          else if (empty1.Length - decodedLength >= 0)
            empty1 = string.Concat(empty1.Substring(0, empty1.Length - decodedLength), DecodeHexChars(part), empty1.Substring(empty1.Length - decodedLength));
          else
            empty1 += DecodeHexChars(part);
        }
        else
          empty1 += DecodeHexChars(part);
        // The number before '<' is divided by 1000 and subtracted, so 250 lowers verticalOffset by
        // 0.25. Non-numeric leading text makes Convert.ToSingle throw.
        if (prefix != "")
        {
          string leading = text.Substring(0, num3);
          if (!string.IsNullOrEmpty(leading))
          {
            leading.Replace(LanvoDex.Actions.PdfNamedAction.b("", 6), "");
            leading.Replace(LanvoDex.Actions.PdfNamedAction.b("", 6), "");
            verticalOffset = verticalOffset + -(Convert.ToSingle(leading) / 1000f);
          }
        }
      }
      else
      {
        // Before the font is loaded, the number ahead of the marker string is scaled by 1/1000.
        // One spacer is added if the result reaches spaceWidth.
        if (!GetIsLoaded())
        {
          int length = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 6));
          string s = text.Substring(0, length);
          float result = 0.0f;
          float.TryParse(s, out result);
          if (result / 1000f >= spaceWidth)
            empty1 += spacer;
        }
        if (num3 <= 0)
        {
          empty1 += UnescapeValue(part, false);
        }
        else
        {
          string empty2 = text.Substring(0, num3);
          float num1;
          // A number that fails to parse with the invariant culture is ignored, and the part is
          // appended plainly.
          if (!float.TryParse(empty2, NumberStyles.Float, CultureInfo.InvariantCulture, out num1))
          {
            empty1 += UnescapeValue(part, false);
          }
          else
          {
            if (spaceWidth <= 0.0f)
              spaceWidth = 0.4f;
            string padding = "";
            if (!this.WidthTable().ContainsKey(32.0))
            {
              // Negative numbers become spacer padding when the width table has no entry for the
              // space code 32. For example, -800 with spaceWidth 0.4 gives Math.Round(2.0) = 2
              // spacers, and the same number adds 0.8 to horizontalOffset. Positive numbers give a
              // count of zero or less, so no padding. Math.Round rounds midpoints to even.
              int count = (int) Math.Round((double) (-num1 / 1000f / spaceWidth), 0);
              for (int index = 0; index < count; ++index)
                padding += spacer;
            }
            empty1 = string.Concat(empty1, padding, UnescapeValue(part, false));
            horizontalOffset = horizontalOffset + -(num1 / 1000f);
          }
        }
      }
      // Dropping the text through the closing delimiter also removes the number that preceded this
      // element.
      text = text.Substring(index1 + 1, text.Length - index1 - 1);
    }
    return empty1;
  }

  /// <summary>
  /// Uses the same scan as ParseOperand, but each string element becomes its own FontEntry, with
  /// true for hex and false for literal. Numbers are dropped. Any other first character gives an
  /// empty list.
  /// </summary>
  public List<FontEntry> SplitOperand(GraphicsRenderer renderer, string fontName, string operand)
  {
    List<FontEntry> contentItemList = new List<FontEntry>();
    string empty1 = string.Empty;
    string input = operand;
    char ch1 = input[0];
    if (ch1 == '(')
    {
      input = input.Substring(1, input.Length - 2);
      empty1 = UnescapeValue(input, renderer.IsRawText());
      contentItemList.Add(new FontEntry(false, empty1));
      empty1 = "";
      return contentItemList;
    }
    if (ch1 == '<')
    {
      string empty2 = input.Substring(1, input.Length - 2);
      empty1 = DecodeHexChars(empty2);
      contentItemList.Add(new FontEntry(true, empty1));
      empty1 = "";
      return contentItemList;
    }
    if (ch1 != '[')
      return contentItemList;
    input = input.Substring(1, input.Length - 2);
    while (input.Length > 0)
    {
      bool flag = false;
      int index1 = input.IndexOf('(');
      int num = input.IndexOf('<');
      int index2 = input.IndexOf(')');
      if (index1 < 0 || (num >= 0 && num < index1))
      {
        index1 = input.IndexOf('<');
        index2 = input.IndexOf('>');
        if (index1 < 0)
          return contentItemList;
        flag = true;
      }
      else
      {
        while (index2 > 0 && input[index2 - 1] == '\\')
        {
          int marker = input.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 10), index2);
          float value;
          if (marker >= 0 && float.TryParse(input.Substring(index2 + 1, marker - index2 - 1), out value))
            break;
          if (input.IndexOf(')', index2 + 1) < 0)
            break;
          index2 = input.IndexOf(')', index2 + 1);
        }
      }
      string str = input.Substring(index1 + 1, index2 - index1 - 1);
      int length1 = str.IndexOf('(');
      if (length1 >= 0 && (length1 == 0 || str[length1 - 1] != '\\'))
      {
        index2 = input.IndexOf(')', index2 + 1);
        if (index2 < 0)
          index2 = input.Length - 1;
        str = input.Substring(index1 + 1, index2 - index1 - 1);
      }
      if (!flag)
      {
        empty1 += UnescapeValue(str, renderer.IsRawText());
        contentItemList.Add(new FontEntry(false, empty1));
        // The accumulator is reset after each Add, so every entry holds only its own decoded
        // piece.
        empty1 = "";
      }
      else
      {
        empty1 += DecodeHexChars(str);
        contentItemList.Add(new FontEntry(true, empty1));
        empty1 = "";
      }
      input = input.Substring(index2 + 1, input.Length - index2 - 1);
    }
    return contentItemList;
  }
}
