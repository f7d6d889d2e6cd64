/*
 * Turns one header or footer section string into an ordered list of formatted items. Create trims
 * the text, passes it to the nested parser and attaches the section's image. The parser walks the
 * text once, collecting plain characters in a buffer and treating '&' plus the next character as a
 * command. A command either inserts a field item, changes the running format, or sets the font
 * name, size or label. Before each command the buffered text is flushed as a Text item that keeps
 * the format in force when that text was read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSection : LayoutMarker
{
  private List<FieldBase> items;
  private Image picture;

  private HeaderFooterSection()
  {
  }

  internal List<FieldBase> Items()
  {
    return this.items;
  }

  private void SetItems(List<FieldBase> value)
  {
    this.items = value;
  }

  internal Image Picture()
  {
    return this.picture;
  }

  private void SetPicture(Image value)
  {
    this.picture = value;
  }

  /// <summary>
  /// Returns null for null, empty or whitespace-only text, so callers must allow a missing section.
  /// Otherwise the trimmed text is parsed, which means surrounding spaces never reach the items.
  /// </summary>
  internal static HeaderFooterSection Create(string text, Image image, Dictionary<HFFieldType, string> fieldValues)
  {
    if (string.IsNullOrEmpty(text))
      return null;
    if ((text = text.Trim()).Length == 0)
      return null;
    HeaderFooterSection section = HeaderFooterSection.HeaderFooterParser.Parse(text, fieldValues);
    section.SetPicture(image);
    return section;
  }

  private class HeaderFooterParser
  {
    /// <summary>
    /// Maps a style to a suffix that may end a quoted font name. Each entry is tried in turn, so
    /// dictionary order decides which suffix wins.
    /// </summary>
    private static Dictionary<FontStyle, string> styleSuffixes;
    private string text;
    private Dictionary<HFFieldType, string> fieldValues;
    private List<FieldBase> items;
    /// <summary>
    /// The running format. Codes change it in place, and every emitted item gets a snapshot of it.
    /// </summary>
    private LabelItem format;
    private StringBuilder buffer;

    static HeaderFooterParser()
    {
      HeaderFooterSection.HeaderFooterParser.styleSuffixes = new Dictionary<FontStyle, string>()
      {
        {
          FontStyle.Regular,
          "\u0001\u0010"
        },
        {
          FontStyle.Italic,
          "\u0001\u0010"
        },
        {
          FontStyle.Bold,
          "\u0001\u0010"
        },
        {
          FontStyle.Bold | FontStyle.Italic,
          "\u0001\u0010"
        }
      };
    }

    private HeaderFooterParser(string text, Dictionary<HFFieldType, string> fieldValues)
    {
      this.text = text;
      this.fieldValues = fieldValues;
    }

    /// <summary>
    /// Starts from an empty item list, format and buffer on every call, so a repeated call rebuilds
    /// the result rather than appending to it.
    /// </summary>
    private List<FieldBase> BuildItems()
    {
      this.items = new List<FieldBase>();
      this.format = new LabelItem();
      this.buffer = new StringBuilder();
      int index = 0;
      int last = this.text.Length - 1;
      // Characters are read in pairs (current, next), stopping before the final character. For
      // "abc", 'a' and 'b' are taken together, index becomes 2 and equals last, so 'c' is appended
      // after the loop.
      while (index < last)
      {
        char current = this.text[index++];
        char next = this.text[index];
        // A plain character is buffered. Its neighbour is also buffered unless that neighbour
        // starts a code.
        if (current != '&')
        {
          this.AppendChar(current);
          if (next != '&')
          {
            this.AppendChar(next);
            ++index;
          }
          continue;
        }
        // Skips past the code character. From here on, index points just after the two-character
        // command.
        ++index;
        switch (next)
        {
          case '"':
            this.FlushText(true);
            // Without a closing quote, index jumps to the end and the rest of the text is dropped.
            int closingQuote = this.text.IndexOf('"', index);
            if (closingQuote == -1)
            {
              index = this.text.Length;
              continue;
            }
            string fontName = this.text.Substring(index, closingQuote - index);
            this.format.SetFontName(fontName);
            int commaIndex = fontName.LastIndexOf(',');
            if (commaIndex != -1)
            {
              // Only a name containing a comma is checked for a style suffix. The first matching
              // suffix sets the style and is cut off the stored name.
              foreach (KeyValuePair<FontStyle, string> suffix in HeaderFooterSection.HeaderFooterParser.styleSuffixes)
              {
                if (fontName.EndsWith(suffix.Value))
                {
                  this.format.SetStyle(suffix.Key);
                  this.format.SetFontName(fontName.Substring(0, fontName.Length - suffix.Value.Length));
                  break;
                }
              }
            }
            index = closingQuote + 1;
            continue;
          case 'A':
            this.FlushText(true);
            this.AddField(HFFieldType.SheetName);
            continue;
          case 'B':
            this.FlushText(true);
            this.format.SetStyle(this.format.GetStyle() ^ FontStyle.Bold);
            continue;
          case 'D':
            this.FlushText(true);
            this.AddField(HFFieldType.Date);
            continue;
          case 'E':
            this.FlushText(true);
            // E and U switch between None and their own underline kind. E applied over a single
            // underline gives Double rather than None.
            this.format.SetUnderlineType(this.format.GetUnderlineType() == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double);
            continue;
          case 'F':
            this.FlushText(true);
            this.AddField(HFFieldType.FileName);
            continue;
          case 'G':
            this.FlushText(true);
            this.AddField(HFFieldType.NumberOfPages);
            continue;
          case 'I':
            this.FlushText(true);
            this.format.SetStyle(this.format.GetStyle() ^ FontStyle.Italic);
            continue;
          case 'K':
            this.FlushText(true);
            // K takes exactly the next six characters as the label. If fewer than six remain,
            // parsing stops there.
            if (index + 6 <= this.text.Length)
            {
              this.format.SetLabel(this.text.Substring(index, 6));
              index += 6;
              continue;
            }
            index = this.text.Length;
            continue;
          case 'N':
            this.FlushText(true);
            this.AddField(HFFieldType.NumberOfPages);
            continue;
          case 'P':
            this.FlushText(true);
            this.AddField(HFFieldType.PageNumber);
            continue;
          case 'S':
            this.FlushText(true);
            this.format.SetStyle(this.format.GetStyle() ^ FontStyle.Strikeout);
            continue;
          case 'T':
            this.FlushText(true);
            this.AddField(HFFieldType.Time);
            continue;
          case 'U':
            this.FlushText(true);
            this.format.SetUnderlineType(this.format.GetUnderlineType() == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single);
            continue;
          case 'X':
            this.FlushText(true);
            // X and Y exclude each other: each clears the other's flag before toggling its own.
            this.format.SetIsAutoSized(false);
            this.format.SetIsVisible(!this.format.GetIsVisible());
            continue;
          case 'Y':
            this.FlushText(true);
            this.format.SetIsVisible(false);
            this.format.SetIsAutoSized(!this.format.GetIsAutoSized());
            continue;
          case 'Z':
            this.FlushText(true);
            this.AddField(HFFieldType.FilePath);
            continue;
          case 'C':
          case 'H':
          case 'J':
          case 'L':
          case 'M':
          case 'O':
          case 'Q':
          case 'R':
          case 'V':
          case 'W':
          default:
            // One or two digits set the size. For "&12", size starts at 1, the following '2' gives
            // 1*10+2 = 12, and index moves past it.
            if (next >= '0' && next <= '9')
            {
              int size = next - '0';
              if (index < this.text.Length && this.text[index] >= '0' && this.text[index] <= '9')
              {
                size = size * 10 + this.text[index] - '0';
                ++index;
              }
              this.FlushText(true);
              this.format.SetSize(size);
              continue;
            }
            // An unknown code adds its character as text without the '&', so "&&" yields a literal
            // '&'.
            this.AppendChar(next);
            continue;
        }
      }
      // The last character is handled here only when the loop stopped right before it. A pair
      // ending on it, or a jump past the end, leaves index beyond last.
      if (index == last)
        this.AppendChar(this.text[last]);
      // The final flush passes the live format without copying, since nothing changes it
      // afterwards.
      this.FlushText(false);
      return this.items;
    }

    private void FlushText(bool copyFormat)
    {
      if (this.buffer.Length > 0)
      {
        HeaderFooterFieldInfo field = new HeaderFooterFieldInfo();
        // The copy keeps later format changes out of this item. The buffer is emptied either way.
        field.SetFormat(copyFormat ? this.format.Duplicate2() : this.format);
        field.SetFieldType(HFFieldType.Text);
        field.SetText(this.buffer.ToString());
        this.items.Add(field);
      }
      this.buffer.Length = 0;
    }

    private void AppendChar(char value)
    {
      this.buffer.Append(value);
    }

    private void AddField(HFFieldType fieldType)
    {
      HeaderFooterFieldInfo field = new HeaderFooterFieldInfo();
      field.SetFormat(this.format.Duplicate2());
      field.SetFieldType(fieldType);
      // With no value supplied for the field type, the item gets no text.
      if (this.fieldValues != null && this.fieldValues.ContainsKey(fieldType))
        field.SetText(this.fieldValues[fieldType]);
      this.items.Add(field);
    }

    internal static HeaderFooterSection Parse(string text, Dictionary<HFFieldType, string> fieldValues)
    {
      HeaderFooterSection.HeaderFooterParser parser = new HeaderFooterSection.HeaderFooterParser(text, fieldValues);
      parser.BuildItems();
      HeaderFooterSection section = new HeaderFooterSection();
      section.SetItems(parser.BuildItems());
      return section;
    }
  }
}
