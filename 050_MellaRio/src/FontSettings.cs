/*
 * Holds mutable font attributes and turns them into a System.Drawing Font. CreateFont merges the
 * underline setting into the style. When regular style is requested but the family lacks it,
 * CreateFont switches to the first of bold, italic or bold italic that the family offers. Copy
 * returns a member-wise duplicate, so one instance can be changed without affecting another. The
 * static helpers build a style from an IFont's bold, italic and strikethrough flags and read a
 * character set from an ExcelFont.
 */
using System;


using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class FontSettings : ICloneable {
  internal string FontName {
    get { return fontName; }
    set { fontName = value; }
  }

  internal FontStyle Style {
    get { return style; }
    set { style = value; }
  }

  internal float Size {
    get { return size; }
    set { size = value; }
  }

  internal Nullable<byte> CharSet {
    get { return charSet; }
    set { charSet = value; }
  }

  internal MellaRio.FontUnderlineType Underline {
    get { return underline; }
    set { underline = value; }
  }

  internal bool IsEnabled {
    get { return isEnabled; }
    set { isEnabled = value; }
  }

  internal Color ForeColor {
    get { return foreColor; }
    set { foreColor = value; }
  }

  internal bool IsVisible {
    get { return isVisible; }
    set { isVisible = value; }
  }

  internal bool IsEmphasized {
    get { return isEmphasized; }
    set { isEmphasized = value; }
  }

  /// <summary>
  /// A member-wise copy suffices because every field is a value type or an immutable string.
  /// </summary>
  object ICloneable.Clone() {
    return MemberwiseClone();
  }

  internal FontSettings Copy() {
    return (FontSettings)((ICloneable)this).Clone();
  }

  /// <summary>
  /// Starts from Regular and ORs in one flag per set property, so a bold italic font yields Bold |
  /// Italic.
  /// </summary>
  private static FontStyle GetFontStyle(IFont font) {
    FontStyle result = FontStyle.Regular;
    if (font.IsBold)
      result |= FontStyle.Bold;
    if (font.IsItalic)
      result |= FontStyle.Italic;
    if (font.IsStrikethrough)
      result |= FontStyle.Strikeout;
    return result;
  }

  private static float ToSingle(double value) {
    return Convert.ToSingle(value);
  }

  /// <summary>
  /// Returns null when the call on font yields no XlsFont, so CreateFont later uses the overload
  /// without a character set.
  /// </summary>
  private static Nullable<byte> GetCharSet(MellaRio.ExcelFont font) {
    XlsFont xlsFont = font.__n5feceb66ffc86f38d952786c();
    if (xlsFont != null)
      return xlsFont.CharSet;
    return null;
  }

  internal Font CreateFont() {
    FontStyle fontStyle = Style;
    // Underline is held apart from Style and merged here; any value other than None adds
    // FontStyle.Underline.
    if (Underline != MellaRio.FontUnderlineType.None)
      fontStyle |= FontStyle.Underline;
    // If the family lookup fails, for example on an unknown font name, the error is swallowed and
    // the style computed so far is kept.
    try {
      using (FontFamily family = new FontFamily(FontName))
      if (fontStyle == FontStyle.Regular && !family.IsStyleAvailable(FontStyle.Regular)) {
        // fall back to a style the family provides
        if (family.IsStyleAvailable(FontStyle.Bold)) {
          fontStyle = FontStyle.Bold;
        } else if (family.IsStyleAvailable(FontStyle.Italic)) {
          fontStyle = FontStyle.Italic;
        } else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic)) {
          fontStyle = FontStyle.Bold | FontStyle.Italic;
        }
      }
    } catch (Exception) {
    }

    Nullable<byte> fontCharSet = CharSet;
    // Size is read as points; a character set, when present, is passed as the extra byte argument.
    if (fontCharSet.HasValue)
      return new Font(FontName, Size, fontStyle, GraphicsUnit.Point, fontCharSet.Value);
    return new Font(FontName, Size, fontStyle, GraphicsUnit.Point);
  }

  private string fontName;
  private FontStyle style;
  private float size;
  private Nullable<byte> charSet;
  private MellaRio.FontUnderlineType underline;
  private bool isEnabled;
  private Color foreColor;
  private bool isVisible;
  private bool isEmphasized;
}
