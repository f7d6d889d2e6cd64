/*
 * Serializes a CharacterFormat into a single markup string by concatenating fragments in a fixed
 * order. BuildCharacterStyle is the entry point: it appends spacing, text color, format and
 * background pieces, toggle markup for six property codes, vertical alignment, font decorations
 * and an optional direction fragment. The helpers for inherited values visit the same layers in
 * the same order: the document's default character format, activeParagraphStyle, the current
 * paragraph's style, the character style, then the format itself. They read the serializer's
 * paragraph fields as they stand at the call.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class CharacterFormatSerializer {
  /// <summary>
  /// The append order fixes the order of fragments in the output, so moving a line changes the
  /// markup. cFmt.Document must be non-null, because the helpers dereference it without a check.
  /// </summary>
  private string BuildCharacterStyle(CharacterFormat cFmt) {
    StringBuilder formatBuilder = new StringBuilder();
    formatBuilder.Append(this.SerializeCharacterSpacing(cFmt));
    formatBuilder.Append(this.SerializeTextColor(cFmt));
    formatBuilder.Append(this.SerializeCharacterFormat(cFmt));
    formatBuilder.Append(this.BuildBackgroundColor(cFmt));
    // AppendToggleMarkup writes straight into formatBuilder instead of returning a string. Each
    // call passes a property code, two strings and the format; only the code-53 call passes
    // string.Empty as its third argument.
    this.AppendToggleMarkup(54, EmptyValue, EmptyValue, cFmt, formatBuilder);
    this.AppendToggleMarkup(4, EmptyValue, EmptyValue, cFmt, formatBuilder);
    this.AppendToggleMarkup(53, EmptyValue, string.Empty, cFmt, formatBuilder);
    this.AppendToggleMarkup(5, EmptyValue, EmptyValue, cFmt, formatBuilder);
    this.AppendToggleMarkup(55, EmptyValue, EmptyValue, cFmt, formatBuilder);
    this.AppendToggleMarkup(6, EmptyValue, EmptyValue, cFmt, formatBuilder);
    formatBuilder.Append(this.GetInheritedFormatting(cFmt));
    formatBuilder.Append(this.GetStyleFormatting(cFmt));
    // The direction fragment is written when Bidi is true, and also when Bidi is false but code 58
    // has a value.
    if (cFmt.Bidi || cFmt.HasValue(58)) {
      string direction;
      if (cFmt.Bidi) {
        direction = EmptyValue;
      } else {
        direction = EmptyValue;
      }
      formatBuilder.AppendFormat(EmptyValue, direction);
    }
    return formatBuilder.ToString();
  }
  
  /// <summary>
  /// Calls BuildFontDecorations on each present layer, from the document default through to cFmt,
  /// assigning each result to result in turn.
  /// </summary>
  private string GetStyleFormatting(CharacterFormat cFmt) {
    string result = string.Empty;
    if (cFmt.Document.DefCharFormat != null) {
      result = this.BuildFontDecorations(cFmt.Document.DefCharFormat);
    }
    if (this.activeParagraphStyle != null) {
      result = this.BuildFontDecorations(this.activeParagraphStyle.CharacterFormat);
    }
    if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null) {
      result = this.BuildFontDecorations(this.currentParagraph.ParaStyle.CharacterFormat);
    }
    if (cFmt.CharStyle != null) {
      result = this.BuildFontDecorations(cFmt.CharStyle.CharacterFormat);
    }
    // This call always runs, so the returned string is the one built from cFmt itself.
    result = this.BuildFontDecorations(cFmt);
    return result;
  }
  
  /// <summary>
  /// Returns null for a null format. It returns an empty string when code 7 has no value, when
  /// there is neither underline nor any strikeout, or when the current paragraph's text is empty.
  /// </summary>
  private string BuildFontDecorations(CharacterFormat cFmt) {
    if (cFmt == null) {
      return null;
    }
    StringBuilder formatBuilder = new StringBuilder();
    if (!cFmt.HasValue(7)) {
      return formatBuilder.ToString();
    }
    if (cFmt.UnderlineStyle == UnderlineStyle.None && !cFmt.DoubleStrike && !cFmt.IsStrikeout) {
      return formatBuilder.ToString();
    }
    if (this.currentParagraph != null && this.currentParagraph.Text == string.Empty) {
      return formatBuilder.ToString();
    }
    // The output is an opening piece and a closing piece around an underline piece, a strike
    // piece, or both; double strike and plain strikeout share one piece.
    formatBuilder.Append(EmptyValue);
    if (cFmt.UnderlineStyle != UnderlineStyle.None) {
      formatBuilder.Append(EmptyValue);
    }
    if (cFmt.DoubleStrike || cFmt.IsStrikeout) {
      formatBuilder.Append(EmptyValue);
    }
    formatBuilder.Append(EmptyValue);
    return formatBuilder.ToString();
  }
  
  /// <summary>
  /// Walks the same layers in the same order as GetStyleFormatting, but through BuildVerticalAlign.
  /// The last call, on cFmt, gives the returned string.
  /// </summary>
  private string GetInheritedFormatting(CharacterFormat cFmt) {
    string result = string.Empty;
    if (cFmt.Document.DefCharFormat != null) {
      result = this.BuildVerticalAlign(cFmt.Document.DefCharFormat);
    }
    if (this.activeParagraphStyle != null) {
      result = this.BuildVerticalAlign(this.activeParagraphStyle.CharacterFormat);
    }
    if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null) {
      result = this.BuildVerticalAlign(this.currentParagraph.ParaStyle.CharacterFormat);
    }
    if (cFmt.CharStyle != null) {
      result = this.BuildVerticalAlign(cFmt.CharStyle.CharacterFormat);
    }
    result = this.BuildVerticalAlign(cFmt);
    return result;
  }
  
  /// <summary>
  /// Returns an empty string for a null format, for no value at code 10, and for any SubSuperScript
  /// other than SubScript or SuperScript.
  /// </summary>
  private string BuildVerticalAlign(CharacterFormat cFmt) {
    if (cFmt == null) {
      return string.Empty;
    }
    StringBuilder formatBuilder = new StringBuilder();
    if (!cFmt.HasValue(10)) {
      return string.Empty;
    }
    if (cFmt.SubSuperScript == SubSuperScript.SubScript) {
      formatBuilder.Append(EmptyValue);
      // The size is HalfFontSize divided by 12, rounded to two places. For example, 10 gives
      // 0.8333, which rounds to 0.83, and XmlConvert writes it as "0.83" whatever the current
      // culture.
      formatBuilder.Append(EmptyValue + XmlConvert.ToString(Math.Round(this.HalfFontSize(cFmt) / 12f, 2)) + EmptyValue);
    } else if (cFmt.SubSuperScript == SubSuperScript.SuperScript) {
      formatBuilder.Append(EmptyValue);
      formatBuilder.Append(EmptyValue + XmlConvert.ToString(Math.Round(this.HalfFontSize(cFmt) / 12f, 2)) + EmptyValue);
    }
    return formatBuilder.ToString();
  }
  
  /// <summary>
  /// Each layer replaces result only when it has one of codes 63, 9 or 100 set and a usable color.
  /// A later layer therefore wins, and a layer without a usable color keeps the earlier value.
  /// </summary>
  private string BuildBackgroundColor(CharacterFormat cFmt) {
    string result = string.Empty;
    if (cFmt.Document.DefCharFormat != null) {
      CharacterFormat defaultFormat = cFmt.Document.DefCharFormat;
      if (defaultFormat.HasValue(63) || defaultFormat.HasValue(9) || defaultFormat.HasValue(100)) {
        // Highlight is preferred over text background. Color.Empty and Color.White both count as
        // no color, so a white-only layer contributes nothing.
        if (defaultFormat.HighlightColor != Color.Empty && defaultFormat.HighlightColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(defaultFormat.HighlightColor), EmptyValue);
        } else if (defaultFormat.TextBackgroundColor != Color.Empty && defaultFormat.TextBackgroundColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(defaultFormat.TextBackgroundColor), EmptyValue);
        }
      }
    }
    if (this.activeParagraphStyle != null) {
      CharacterFormat styleFormat = this.activeParagraphStyle.CharacterFormat;
      if (styleFormat.HasValue(63) || styleFormat.HasValue(9) || styleFormat.HasValue(100)) {
        if (styleFormat.HighlightColor != Color.Empty && styleFormat.HighlightColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(styleFormat.HighlightColor), EmptyValue);
        } else if (styleFormat.TextBackgroundColor != Color.Empty && styleFormat.TextBackgroundColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(styleFormat.TextBackgroundColor), EmptyValue);
        }
      }
    }
    if (this.currentParagraph != null && this.currentParagraph.ParaStyle != null) {
      CharacterFormat paragraphFormat = this.currentParagraph.ParaStyle.CharacterFormat;
      if (paragraphFormat.HasValue(63) || paragraphFormat.HasValue(9) || paragraphFormat.HasValue(100)) {
        if (paragraphFormat.HighlightColor != Color.Empty && paragraphFormat.HighlightColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(paragraphFormat.HighlightColor), EmptyValue);
        } else if (paragraphFormat.TextBackgroundColor != Color.Empty && paragraphFormat.TextBackgroundColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(paragraphFormat.TextBackgroundColor), EmptyValue);
        }
      }
    }
    if (cFmt.CharStyle != null) {
      CharacterFormat charStyleFormat = cFmt.CharStyle.CharacterFormat;
      if (charStyleFormat.HasValue(63) || charStyleFormat.HasValue(9) || charStyleFormat.HasValue(100)) {
        if (charStyleFormat.HighlightColor != Color.Empty && charStyleFormat.HighlightColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(charStyleFormat.HighlightColor), EmptyValue);
        } else if (charStyleFormat.TextBackgroundColor != Color.Empty && charStyleFormat.TextBackgroundColor != Color.White) {
          result = string.Concat(EmptyValue, this.FormatColor(charStyleFormat.TextBackgroundColor), EmptyValue);
        }
      }
    }
    // The format's own values are checked last, so they override every inherited layer.
    if (cFmt.HasValue(63) || cFmt.HasValue(9) || cFmt.HasValue(100)) {
      if (cFmt.HighlightColor != Color.Empty && cFmt.HighlightColor != Color.White) {
        result = string.Concat(EmptyValue, this.FormatColor(cFmt.HighlightColor), EmptyValue);
      } else if (cFmt.TextBackgroundColor != Color.Empty && cFmt.TextBackgroundColor != Color.White) {
        result = string.Concat(EmptyValue, this.FormatColor(cFmt.TextBackgroundColor), EmptyValue);
      }
    }
    // Returns string.Empty when no layer has a usable color.
    return result;
  }
}
