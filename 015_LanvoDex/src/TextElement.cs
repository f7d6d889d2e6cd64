/*
 * Holds the state for one run of text, including colors, font, size, spacing, horizontal scale,
 * text matrix and a running cursor, and draws that run onto a PdfGraphicsCanvas. RenderText picks
 * a path from the font. Symbolic Type3 fonts are handed to the font loader. Symbolic fonts without
 * an embedded program, and all non-symbolic fonts, go to DrawText with text resolution on. Other
 * symbolic fonts are rendered to glyphs whose characters replace FontName before DrawText.
 * DrawText reads and advances CursorX, so repeated calls lay text end to end, and the private
 * resolveText flag is set by RenderText just before each DrawText call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal class TextElement
{
  internal Color FillColor;

  internal string FamilyName;

  internal float FontSize;

  internal FontStyle Style;

  /// <summary>
  /// Holds the string DrawText draws; RenderText can overwrite it with the characters of rendered
  /// glyphs.
  /// </summary>
  internal string FontName;

  /// <summary>
  /// Read as a percentage only in DrawText's plain path: a measured width of 200 with a scale of 50
  /// gives 100.
  /// </summary>
  internal float HorizontalScale;

  internal float WordSpacing;

  internal float CharacterSpacing;

  /// <summary>
  /// Offset added to the origin's X for every draw and advanced by each drawn width; nothing in
  /// this class resets it.
  /// </summary>
  internal float CursorX;

  internal bool IsEnabled;

  internal FontLoader2 Font;

  /// <summary>
  /// Read only by DrawText, where two negative diagonal terms together with a pending writer
  /// transform trigger a 180-degree canvas rotation.
  /// </summary>
  internal Matrix TextMatrix;

  internal bool IsDirty;

  internal bool IsFallback;

  internal Color StrokeColor;

  internal bool GetIsDirty()
  {
    return IsDirty;
  }

  internal void SetIsDirty(bool value)
  {
    IsDirty = value;
  }

  internal bool GetIsFallback()
  {
    return IsFallback;
  }

  internal void SetIsFallback(bool value)
  {
    IsFallback = value;
  }

  internal Color GetStrokeColor()
  {
    return StrokeColor;
  }

  internal void SetStrokeColor(Color value)
  {
    StrokeColor = value;
  }

  /// <summary>
  /// When true, DrawText passes FontName through the font's NormalizeDelimiters and ResolveText
  /// before drawing. When false, the characters are drawn as they are.
  /// </summary>
  private bool resolveText = true;

  private float scale = 1f;

  internal TextElement(string name)
  {
    FontName = name;
  }

  /// <summary>
  /// Splits the name into words, rejoins them with a separator after each word, then applies
  /// substitutions and trims. A new word starts only at a delimiter that follows a non-delimiter,
  /// so a run of delimiters stays in one word, and each word after the first begins with its
  /// delimiter.
  /// </summary>
  internal static string NormalizeFontName(string name)
  {
    int key = 2;
    string source = name;
    if (source.Contains(PdfNamedAction.b("", key)))
      source = source.Replace(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
    string[] words = new string[] { "" };
    int wordIndex = 0;
    for (int i = 0; i < source.Length; i++)
    {
      string current = source.Substring(i, 1);
      if (PdfNamedAction.b("", key).Contains(current) && i > 0)
      {
        char previous = source[i - 1];
        if (!PdfNamedAction.b("", key).Contains(previous.ToString()))
        {
          wordIndex++;
          // Grows the array by one slot per word. The new slot starts null, and C# string
          // concatenation treats null as empty, so the first character appended becomes the word.
          string[] grown = new string[wordIndex + 1];
          Array.Copy(words, 0, grown, 0, wordIndex);
          words = grown;
        }
      }
      words[wordIndex] = words[wordIndex] + current;
    }
    name = string.Empty;
    foreach (string word in words)
      name = name + word + PdfNamedAction.b("", key);
    if (name.Contains(PdfNamedAction.b("", key)))
      name = PdfNamedAction.b("", key);
    if (name == PdfNamedAction.b("", key))
      name = PdfNamedAction.b("", key);
    if (name.Contains(PdfNamedAction.b("", key)))
      name = name.Replace(PdfNamedAction.b("", key), "");
    else if (name.Contains(PdfNamedAction.b("", key)))
      name = name.Replace(PdfNamedAction.b("", key), "");
    else if (name.Contains(PdfNamedAction.b("", key)))
      name = name.Replace(PdfNamedAction.b("", key), "");
    return name.Trim();
  }

  /// <summary>
  /// The three tests run in order and the first match wins. If none matches, Style keeps its
  /// previous value.
  /// </summary>
  internal void ApplyStyleFromName(string name)
  {
    int key = 9;
    if (name.Contains(PdfNamedAction.b("", key)))
      SetStyle(FontStyles.Normal);
    else if (name.Contains(PdfNamedAction.b("", key)))
      SetStyle(FontStyles.Oblique);
    else if (name.Contains(PdfNamedAction.b("", key)))
      SetStyle(FontStyles.Italic);
  }

  internal FontStyle GetStyle()
  {
    return Style;
  }

  internal void SetStyle(FontStyle value)
  {
    Style = value;
  }

  private System.Drawing.Font CreateDrawingFont(string name, float size, System.Drawing.FontStyle style)
  {
    return new System.Drawing.Font(name, size, style);
  }

  internal void RenderText(PdfGraphicsCanvas canvas, AppearanceWriter writer, bool flag)
  {
    // Symbolic Type3 fonts are drawn entirely by ConfigureType3Font, which receives this element,
    // and nothing else in this method runs for them.
    if (GetFont() != null && GetFont().IsSymbolic() && GetFont().FontViewer != null && GetFont().FontViewer.Subtype == "Type3")
    {
      GetFont().ConfigureType3Font(writer, this, canvas);
      return;
    }
    if (GetFont().IsSymbolic())
    {
      Matrix combined = writer.Graphics().CombinedMatrix();
      // When the combined matrix is only a scale with positive X and negative Y, the current
      // matrix is replaced by MatrixHelper.mig applied to a vertical-flip matrix and the current
      // matrix.
      if (combined.M11 > 0.0 && combined.M22 < 0.0 && combined.M12 == 0.0 && combined.M21 == 0.0)
        writer.Graphics().CurrentMatrix(MatrixHelper.mig(new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, 0.0), writer.Graphics().CurrentMatrix()));
      // Starts true; only a Type0 font whose first descendant is a TTFFont can set it false.
      bool hasFontProgram = true;
      if (GetFont().FontViewer != null && GetFont().FontViewer is Type0Font)
      {
        TTFFont descendant = (GetFont().FontViewer as Type0Font).GetDescendantFont(0) as TTFFont;
        if (descendant != null)
          hasFontProgram = descendant.hasFontProgram;
      }
      // With no font program, FontName is drawn through DrawText with resolution through the font.
      if (!hasFontProgram)
      {
        resolveText = true;
        DrawText(canvas, writer, flag);
        return;
      }
      // A negative size is made positive both for the origin and in the stored value. A current
      // point of (50, 700) with size 12 gives an origin of (50, 688).
      float size = Math.Abs(GetFontSize());
      SetFontSize(Math.Abs(GetFontSize()));
      Point origin = new Point(writer.CurrentPoint2().X, writer.CurrentPoint2().Y - size);
      IList<PDFGlyph> glyphs = GetFont().RenderText(writer, this, canvas, origin);
      // A null glyph list ends the call with nothing drawn and FontName unchanged.
      if (glyphs == null)
        return;
      string text = string.Empty;
      foreach (PDFGlyph glyph in glyphs)
        text = text + glyph.Char.ToString();
      SetFontName(text);
      // The glyph characters are already final, so DrawText must not resolve them again.
      resolveText = false;
      DrawText(canvas, writer, flag);
    }
    else if (!GetFont().IsSymbolic())
    {
      Matrix combined = writer.Graphics().CombinedMatrix();
      if (combined.M11 > 0.0 && combined.M22 < 0.0 && combined.M12 == 0.0 && combined.M21 == 0.0)
        writer.Graphics().CurrentMatrix(MatrixHelper.mig(new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, 0.0), writer.Graphics().CurrentMatrix()));
      resolveText = true;
      DrawText(canvas, writer, flag);
    }
  }

  private void DrawText(PdfGraphicsCanvas canvas, AppearanceWriter writer, bool flag)
  {
    int key = 13;
    SetFontSize(Math.Abs(GetFontSize()));
    // The cached font is fetched at the size that was just made positive, so the origin offset and
    // the font size match.
    WpfFont font = GetFont().GetCachedFont(GetFontSize());
    Point origin = new Point(writer.CurrentPoint2().X, writer.CurrentPoint2().Y - GetFontSize());
    string text = GetFontName();
    // The emptiness check uses the raw FontName. An empty value returns before any drawing or
    // cursor movement.
    if (GetFontName().Length <= 0)
      return;
    if (resolveText)
      text = GetFont().ResolveText(GetFont().NormalizeDelimiters(GetFontName()), string.Empty, false);
    Matrix textMatrix = TextMatrix;
    if (textMatrix.M11 < 0.0 && textMatrix.M22 < 0.0 && writer.TransformPending)
      canvas.Rotate(180.0);
    // Nonzero spacing forces drawing piece by piece so gaps can be inserted. Otherwise the whole
    // string is drawn in a single call below.
    if (GetWordSpacing() != 0f || GetCharacterSpacing() != 0f)
    {
      int wordCount = 0;
      WPFStringFormat format = new WPFStringFormat();
      format.Alignment = WPFStringAlignment.Near;
      format.LineAlignment = WPFLineAlignment.Near;
      format.FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip;
      WPFStringFormat measureFormat = new WPFStringFormat();
      measureFormat.FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces;
      // Spaces are split out and never drawn. Each gap is instead the width of the
      // PdfNamedAction.b string, measured with MeasureTrailingSpaces, plus WordSpacing.
      string[] words = RemoveEscapes(text).Split(new char[] { ' ' });
      double spaceWidth = canvas.MeasureString(PdfNamedAction.b("", key), font, measureFormat).Width;
      // In canvas mode 90 with a nonzero M11, the X and Y coordinates of the origin are swapped.
      if (canvas.Mode == 90)
      {
        if (canvas.CurrentMatrix().M11 != 0.0)
        {
          double swap = origin.X;
          origin.X = origin.Y;
          origin.Y = swap;
        }
      }
      foreach (string word in words)
      {
        if (GetCharacterSpacing() == 0f)
        {
          Size measured = canvas.MeasureString(word, font, format);
          canvas.DrawString(word, font, new SolidColorBrush(GetFillColor()), origin.X + GetCursorX(), origin.Y, format);
          SetCursorX(GetCursorX() + (float)measured.Width);
        }
        else
        {
          // Each character advances the cursor by its own width plus CharacterSpacing. Widths 6
          // and 7 with a spacing of 1 advance it by 15.
          foreach (char ch in word)
          {
            Size measured = canvas.MeasureString(ch.ToString(), font, format);
            canvas.DrawString(ch.ToString(), font, new SolidColorBrush(GetFillColor()), origin.X + GetCursorX(), origin.Y, format);
            SetCursorX(GetCursorX() + ((float)measured.Width + GetCharacterSpacing()));
          }
        }
        // The gap is added after every word except the last, so three words get two gaps. Empty
        // words from consecutive spaces still count and still add gaps.
        if (++wordCount != words.Length)
          SetCursorX(GetCursorX() + (GetWordSpacing() + (float)spaceWidth));
      }
      return;
    }
    WPFStringFormat stringFormat = new WPFStringFormat();
    stringFormat.Alignment = WPFStringAlignment.Near;
    stringFormat.LineAlignment = WPFLineAlignment.Near;
    stringFormat.FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip;
    if (GetFontName().StartsWith(PdfNamedAction.b("", key)) || GetFontName().EndsWith(PdfNamedAction.b("", key)))
      stringFormat.FormatFlags |= WPFStringFormatFlags.MeasureTrailingSpaces;
    Size textSize = canvas.MeasureString(text, font, stringFormat);
    // A zero width, unless the text equals either excluded string, triggers a retry that maps the
    // raw FontName, not the resolved text, through MapToGlyphNames.
    if (textSize.Width == 0.0 && text != PdfNamedAction.b("", key) && text != PdfNamedAction.b("", key))
    {
      text = MapToGlyphNames(GetFontName());
      textSize = canvas.MeasureString(text, font, stringFormat);
    }
    // Measurement uses the text before RemoveEscapes. A width of 80 at a scale of 50 gives 40: the
    // layout rect is 42 wide (2 units of padding), and the cursor advances by 40.
    double width = Math.Abs(textSize.Width / 100.0 * GetHorizontalScale());
    canvas.DrawString(RemoveEscapes(text), font, new SolidColorBrush(GetFillColor()), new Rect(origin, new Size(width + 2.0, textSize.Height + 2.0)), stringFormat);
    SetCursorX(GetCursorX() + (float)width);
  }

  /// <summary>
  /// Maps each character whose code falls inside winAnsiEncoding to an index, and replaces it with
  /// the fdu entry when that index is in range. An entry can be several characters long, so the
  /// output can grow. Any other character is kept.
  /// </summary>
  private string MapToGlyphNames(string text)
  {
    string result = string.Empty;
    foreach (char ch in text)
    {
      int code = ch;
      if (code < FontSupport.winAnsiEncoding.Length)
      {
        int index = FontSupport.winAnsiEncoding[code];
        if (index < FontSupport.fdu.Length)
          result += FontSupport.fdu[index];
        else
          result = result + ch;
      }
      else
        result = result + ch;
    }
    return result;
  }

  /// <summary>
  /// Same lookup as MapToGlyphNames, but an fdu entry is used only if it has at most one character,
  /// so the output is never longer than the input.
  /// </summary>
  private string MapToSingleCharacters(string text)
  {
    string result = string.Empty;
    foreach (char ch in text)
    {
      int code = ch;
      if (code < FontSupport.winAnsiEncoding.Length)
      {
        int index = FontSupport.winAnsiEncoding[code];
        if (index < FontSupport.fdu.Length)
        {
          if (FontSupport.fdu[index].Length <= 1)
            result += FontSupport.fdu[index];
          else
            result = result + ch;
        }
        else
          result = result + ch;
      }
      else
        result = result + ch;
    }
    return result;
  }

  /// <summary>
  /// Finds each match of the marker string and deletes one character there. A match at the very end
  /// is deleted and the scan restarts from the start; otherwise a deletion happens only when the
  /// next character is one of the four listed strings.
  /// </summary>
  private string RemoveEscapes(string text)
  {
    int key = 1;
    int index = -1;
    do
    {
      index = text.IndexOf(PdfNamedAction.b("", key), index + 1);
      if (index >= 0)
      {
        // After a mid-string removal the next search starts at index + 1, which skips the
        // character that moved into the removed slot. A doubled marker therefore keeps its second
        // copy.
        if (text.Length <= index + 1)
        {
          text = text.Remove(index, 1);
          index = -1;
        }
        else
        {
          string next = text[index + 1].ToString();
          if (next == PdfNamedAction.b("", key) || next == PdfNamedAction.b("", key) || next == PdfNamedAction.b("", key) || next == PdfNamedAction.b("", key))
            text = text.Remove(index, 1);
        }
      }
    }
    while (index >= 0);
    // After the scan, any remaining occurrences of another string are removed, then NUL and
    // carriage-return characters are stripped.
    if (text.Contains(PdfNamedAction.b("", key)))
      text = text.Replace(PdfNamedAction.b("", key), "");
    if (text.Contains('\0'.ToString()))
      text = text.Replace('\0'.ToString(), string.Empty);
    if (text.Contains('\r'.ToString()))
      text = text.Replace('\r'.ToString(), string.Empty);
    return text;
  }

  internal Color GetFillColor()
  {
    return FillColor;
  }

  internal void SetFillColor(Color value)
  {
    FillColor = value;
  }

  internal string GetFamilyName()
  {
    return FamilyName;
  }

  /// <summary>
  /// Style is read from the unnormalized value, and only the normalized form is stored.
  /// </summary>
  internal void SetFamilyName(string value)
  {
    ApplyStyleFromName(value);
    FamilyName = NormalizeFontName(value);
  }

  internal float GetFontSize()
  {
    return FontSize;
  }

  internal void SetFontSize(float value)
  {
    FontSize = value;
  }

  internal string GetFontName()
  {
    return FontName;
  }

  internal void SetFontName(string value)
  {
    FontName = value;
  }

  internal float GetHorizontalScale()
  {
    return HorizontalScale;
  }

  internal void SetHorizontalScale(float value)
  {
    HorizontalScale = value;
  }

  internal float GetWordSpacing()
  {
    return WordSpacing;
  }

  internal void SetWordSpacing(float value)
  {
    WordSpacing = value;
  }

  internal FontLoader2 GetFont()
  {
    return Font;
  }

  internal void SetFont(FontLoader2 value)
  {
    Font = value;
  }

  internal float GetCursorX()
  {
    return CursorX;
  }

  internal void SetCursorX(float value)
  {
    CursorX = value;
  }

  internal float GetCharacterSpacing()
  {
    return CharacterSpacing;
  }

  internal void SetCharacterSpacing(float value)
  {
    CharacterSpacing = value;
  }

  internal bool GetIsEnabled()
  {
    return IsEnabled;
  }

  internal void SetIsEnabled(bool value)
  {
    IsEnabled = value;
  }

  internal float GetScale()
  {
    return scale;
  }

  internal void SetScale(float value)
  {
    scale = value;
  }
}
