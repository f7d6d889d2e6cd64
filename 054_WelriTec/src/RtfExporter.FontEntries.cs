/*
 * Helpers for an RTF exporter. Font and colour entries are appended as small text segments to
 * header and footer RtfBuffer lists, and the colour entries are deduplicated through a
 * colour-to-index map. Font names are resolved from the format itself, then the owning paragraph's
 * style, then the document defaults, and finally a fixed fallback. Text is escaped character by
 * character into RTF control sequences. The hasHeader flag is set while encoding characters in one
 * range, read by WriteBookmarkPair, and cleared by BuildStyleGroup. Buffers keep
 * StringBuilder-backed writers in append order and write them to a stream in that order.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
  /// <summary>
  /// Appends one braced entry to the header buffer: an opener, the name, then a separator chosen by
  /// hasHeader, then the value between two copies of the same delimiter, and a newline. An outer
  /// group opener comes first while fontBuffer is null.
  /// </summary>
  private void WriteBookmarkPair(string name, string value)
  {
    if (this.fontBuffer == null)
      GetHeaderBuffer().AppendText("{" + this.controlPrefix + "{");
    GetHeaderBuffer().AppendText("{");
    GetHeaderBuffer().AppendText(name);
    if (this.hasHeader)
      GetHeaderBuffer().AppendText(this.controlPrefix + "{");
    else
      GetHeaderBuffer().AppendText(this.controlPrefix + WelriTec.BookmarkStart.b("", 5));
    GetHeaderBuffer().AppendText(WelriTec.BookmarkStart.b("", 5));
    GetHeaderBuffer().AppendText(value);
    GetHeaderBuffer().AppendText(WelriTec.BookmarkStart.b("", 5));
    GetHeaderBuffer().AppendText(Environment.NewLine);
  }

  /// <summary>
  /// Returns prefix plus a number for a colour. A colour already in the index reuses its stored
  /// number, so repeated colours add no new table entry. A new colour is registered under
  /// nextColorIndex, and its R, G and B are written as separate integer segments, each after a
  /// control word; Color.FromArgb(255, 0, 0) writes 255, 0, 0. The number returned for a new colour
  /// comes from NextTokenCounter().
  /// </summary>
  private string ColorReference(Color color, string prefix)
  {
    if (this.colorBuffer == null)
      GetFooterBuffer().AppendText("{" + this.controlPrefix + "{");
    if (GetColorIndex().ContainsKey(color))
      return prefix + GetColorIndex()[color].ToString();
    GetColorIndex().Add(color, this.nextColorIndex);
    GetFooterBuffer().AppendText(this.controlPrefix + WelriTec.BookmarkStart.b("", 0));
    GetFooterBuffer().AppendInt(color.R);
    GetFooterBuffer().AppendText(this.controlPrefix + WelriTec.BookmarkStart.b("", 0));
    GetFooterBuffer().AppendInt(color.G);
    GetFooterBuffer().AppendText(this.controlPrefix + WelriTec.BookmarkStart.b("", 0));
    GetFooterBuffer().AppendInt(color.B);
    GetFooterBuffer().AppendText(WelriTec.BookmarkStart.b("", 0));
    GetFooterBuffer().AppendText(Environment.NewLine);
    return string.Concat((object) prefix, (object) NextTokenCounter());
  }

  /// <summary>
  /// Replaces Environment.NewLine before the lone '\n', so that on Windows "a\r\nb\nc" becomes
  /// "a\rb\rc" rather than leaving a doubled '\r'.
  /// </summary>
  private string NormalizeNewlines(string text)
  {
    char ch = '\r';
    char newLine = '\n';
    text = text.Replace(Environment.NewLine, ch.ToString());
    text = text.Replace(newLine, ch);
    return text;
  }

  /// <summary>
  /// Falls back when the format's own font is not used. List-level formats and formats whose owner
  /// sits directly under the Document return empty. Otherwise it tries the paragraph style's font,
  /// then the document's default character format, then a fixed name. The bidi flag selects key 270
  /// with FontNameBidi, or key 2 with FontName.
  /// </summary>
  private string GetFontName(CharacterFormat format, bool bidi)
  {
    if (format.OwnerBase is ListLevel)
      return string.Empty;
    if (format.OwnerBase != null && format.OwnerBase.OwnerBase is Document)
      return string.Empty;
    if (format.OwnerBase != null && format.OwnerBase.OwnerBase is Paragraph)
    {
      Paragraph paragraph = format.OwnerBase.OwnerBase as Paragraph;
      if (paragraph.ParaStyle.CharacterFormat.HasValue(bidi ? 270 : 2))
        return GetOrAddEntry(bidi, bidi ? paragraph.ParaStyle.CharacterFormat.FontNameBidi : paragraph.ParaStyle.CharacterFormat.FontName);
    }
    if (this.document.DefCharFormat != null && this.document.DefCharFormat.HasValue(bidi ? 270 : 2))
      return GetOrAddEntry(bidi, bidi ? this.document.DefCharFormat.FontNameBidi : this.document.DefCharFormat.FontName);
    return GetOrAddEntry(bidi, WelriTec.BookmarkStart.b("", 8));
  }

  /// <summary>
  /// Uses the format's own FontName when it differs from the built-in default name, when key 2 is
  /// set, or when the document has no grammar and spelling data and key 0 is present. Otherwise the
  /// inherited chain in GetFontName decides.
  /// </summary>
  private string BuildFontEntry(CharacterFormat format)
  {
    bool flag = false;
    if (format.FontName != WelriTec.BookmarkStart.b("", 3))
      flag = true;
    if (format.HasValue(2))
      flag = true;
    if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(0))
      flag = true;
    if (flag)
      return GetOrAddEntry(false, format.FontName);
    return GetFontName(format, false);
  }

  /// <summary>
  /// Complex-script counterpart: the test uses FontNameBidi and key 270, and it passes true as the
  /// bidi flag to GetOrAddEntry and GetFontName.
  /// </summary>
  private string BuildComplexFontEntry(CharacterFormat format)
  {
    bool flag = false;
    if (format.FontNameBidi != WelriTec.BookmarkStart.b("", 9))
      flag = true;
    if (format.HasValue(270))
      flag = true;
    if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(270))
      flag = true;
    if (flag)
      return GetOrAddEntry(true, format.FontName);
    return GetFontName(format, true);
  }

  /// <summary>
  /// Returns false for the final paragraph of a table cell, a footnote or a comment. Any other
  /// non-section owner gives true. Inside a section, false results only for the last paragraph of a
  /// section that has a following section and no header or footer owner.
  /// </summary>
  private bool IsLastInBody(Paragraph paragraph)
  {
    if (paragraph.IsInCell && paragraph.NextSibling == null)
      return false;
    // Footnotes compare Index with the child count minus one instead of checking NextSibling.
    if (paragraph.OwnerTextBody.OwnerBase is Footnote && paragraph.Index == paragraph.OwnerTextBody.ChildObjects.Count - 1)
      return false;
    if (paragraph.OwnerTextBody.OwnerBase is Comment && paragraph.NextSibling == null)
      return false;
    if (!(paragraph.OwnerTextBody.OwnerBase is Section))
      return true;
    if ((paragraph.OwnerTextBody.OwnerBase as Section).NextSibling == null)
      return true;
    if (paragraph.NextSibling != null)
      return true;
    return paragraph.GetOwnerHeaderFooter() != null;
  }

  /// <summary>
  /// Null or empty input gives null here, whereas EncodeRtfText gives an empty string, so callers
  /// can tell "nothing to write" apart from encoded text.
  /// </summary>
  private string EscapeText(string text)
  {
    if (string.IsNullOrEmpty(text))
      return null;
    return EncodeRtfText(text);
  }

  /// <summary>
  /// Works on each UTF-16 code unit. A backslash and the characters 9, 123 and 125 get control
  /// sequences. Printable ASCII from 32 to 127 is copied unchanged. Values above 255 are handled by
  /// range or by named control words. Everything else, meaning the other control characters and 128
  /// to 255, becomes a quoted escape of the code.
  /// </summary>
  private string EncodeRtfText(string text)
  {
    if (string.IsNullOrEmpty(text))
      return string.Empty;
    // Reserves about 1.75 times the input length for escape growth; a 100-character string starts
    // with a capacity of 175, truncated by the int cast.
    BufferedTextWriter writer = new BufferedTextWriter((int) (text.Length * 1.75));
    for (int index = 0; index < text.Length; index++)
    {
      int code = text[index];
      if (code == 92)
      {
        // A backslash directly followed by 't' is consumed as a pair, because index++ skips the
        // 't'.
        if (index + 1 < text.Length && text[index + 1] == 't')
        {
          writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
          index++;
        }
        else
          writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
      }
      else if (code == 123 || code == 125)
        writer.Append(this.controlPrefix).Append('\'').Append(code.ToString(WelriTec.BookmarkStart.b("", 13)));
      else if (code >= 32 && code < 128)
        writer.Append(text[index]);
      else if (code > 255)
      {
        // Shifts 848 to 1103 onto 0 to 255; for example 1040 becomes 192, written as a quoted
        // escape. It also sets hasHeader, which WriteBookmarkPair reads.
        if (code >= 848 && code <= 1103)
        {
          code -= 848;
          writer.Append(this.controlPrefix).Append('\'').Append(code.ToString(WelriTec.BookmarkStart.b("", 13)));
          this.hasHeader = true;
        }
        else
        {
          switch (code)
          {
            case 8211:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8212:
              writer.Append(this.controlPrefix).Append("emdash");
              break;
            case 8216:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8217:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8220:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8221:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8224:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8225:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            case 8230:
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
            default:
              // The short cast makes values above 32767 negative; 40000 is written as -25536.
              short value = (short) code;
              writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13)).Append((int) value).Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
              break;
          }
        }
      }
      else if (code == 9)
        writer.Append(this.controlPrefix).Append(WelriTec.BookmarkStart.b("", 13));
      else
        writer.Append(this.controlPrefix).Append('\'').Append(code.ToString(WelriTec.BookmarkStart.b("", 13)));
    }
    return writer.ToString();
  }

  /// <summary>
  /// Builds "{ styleName}" and then inserts the format's RTF at position 1, so the formatting lands
  /// right after the opening brace and before the space. It clears hasHeader once the group is
  /// built.
  /// </summary>
  private BufferedTextWriter BuildStyleGroup(CharacterFormat format, string styleName)
  {
    BufferedTextWriter writer = new BufferedTextWriter();
    writer.Append("{");
    writer.Append(' ');
    writer.Append(styleName);
    writer.Insert(1, CharacterFormatToRtf(format).ToString());
    writer.Append("}");
    writer.Append(Environment.NewLine);
    this.hasHeader = false;
    return writer;
  }

  /// <summary>
  /// True when the previous sibling is a checkbox or drop-down form field, or a Field of type
  /// FieldGoToButton; false when there is no previous sibling or it is anything else.
  /// </summary>
  private bool IsFormFieldMark(FieldMark mark)
  {
    if (mark.PreviousSibling == null)
      return false;
    if (mark.PreviousSibling is CheckBoxFormField)
      return true;
    if (mark.PreviousSibling is DropDownFormField)
      return true;
    if (!(mark.PreviousSibling is Field))
      return false;
    if ((mark.PreviousSibling as Field).Type != FieldType.FieldGoToButton)
      return false;
    return true;
  }

  /// <summary>
  /// Climbs the Owner chain, starting at obj itself, until it reaches a Section; it returns null if
  /// the chain ends first.
  /// </summary>
  private Section FindOwningSection(DocumentObject obj)
  {
    while (obj != null && obj.DocumentObjectType != DocumentObjectType.Section)
      obj = obj.Owner;
    if (obj == null)
      return null;
    return obj as Section;
  }

  private void FlushState()
  {
  }

  private partial class RtfBuffer : IDisposable
  {
    /// <summary>
    /// Output order equals append order; every piece of text is its own writer.
    /// </summary>
    private List<BufferedTextWriter> segments;

    /// <summary>
    /// Reads the field directly, whereas Segments() recreates the list when it is null.
    /// </summary>
    [SpecialName]
    public int SegmentCount()
    {
      return this.segments.Count;
    }

    [SpecialName]
    public List<BufferedTextWriter> Segments()
    {
      if (this.segments == null)
        this.segments = new List<BufferedTextWriter>();
      return this.segments;
    }

    public RtfBuffer()
    {
      this.segments = new List<BufferedTextWriter>();
    }

    /// <summary>
    /// Disposes each writer and clears its slot before dropping the list; a second call returns at
    /// the null check.
    /// </summary>
    public void Dispose()
    {
      if (this.segments == null)
        return;
      for (int index = 0; index < this.segments.Count; index++)
      {
        this.segments[index].Dispose();
        this.segments[index] = null;
      }
      this.segments.Clear();
      this.segments = null;
    }

    /// <summary>
    /// Null writers are ignored, so callers can pass optional results.
    /// </summary>
    public void Append(BufferedTextWriter writer)
    {
      if (writer == null)
        return;
      this.segments.Add(writer);
    }

    /// <summary>
    /// Each call adds exactly one new segment; ColorReference adds seven footer segments for a new
    /// colour.
    /// </summary>
    public void AppendText(string text)
    {
      BufferedTextWriter writer = new BufferedTextWriter();
      writer.Append(text);
      this.segments.Add(writer);
    }

    public void AppendInt(int value)
    {
      BufferedTextWriter writer = new BufferedTextWriter();
      writer.Append(value);
      this.segments.Add(writer);
    }

    public void AppendFloat(float value)
    {
      BufferedTextWriter writer = new BufferedTextWriter();
      writer.Append(value);
      this.segments.Add(writer);
    }

    /// <summary>
    /// The other buffer's writers are added by reference, so both buffers then hold the same
    /// writers and only one of them should dispose those writers.
    /// </summary>
    public void AppendAll(RtfBuffer other)
    {
      this.segments.AddRange(other.Segments());
    }

    /// <summary>
    /// Takes the count once and then writes the segments in insertion order.
    /// </summary>
    public void WriteTo(System.IO.StreamWriter output)
    {
      int count = this.SegmentCount();
      for (int index = 0; index < count; index++)
        this.Segments()[index].WriteTo(output);
    }
  }

  private partial class BufferedTextWriter : IDisposable
  {
    internal const int DefaultCapacity = 4096;
    private StringBuilder buffer;

    public BufferedTextWriter()
    {
      this.buffer = new StringBuilder();
    }

    /// <summary>
    /// Presized form, used by EncodeRtfText for its growth estimate.
    /// </summary>
    public BufferedTextWriter(int capacity)
    {
      this.buffer = new StringBuilder(capacity);
    }

    /// <summary>
    /// Empties the StringBuilder and drops it; later calls return at the null check.
    /// </summary>
    public void Dispose()
    {
      if (this.buffer == null)
        return;
      this.buffer.Length = 0;
      this.buffer = null;
    }
  }
}
