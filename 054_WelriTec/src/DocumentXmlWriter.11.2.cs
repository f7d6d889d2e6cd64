/*
 * Builds a paragraph-formatting text fragment by appending pieces to a StringBuilder in a fixed
 * order: alignment, keep and page-break flags, background color, line spacing, spacing before and
 * after, indents, right indent, text direction and, for a paragraph with no items, the break
 * character's font size. The two BuildParagraphStyle overloads differ mainly in how indents are
 * resolved: one derives them from the list level and tab stops, the other delegates to
 * ComputeListIndents or ResolveLeftIndent. Both hand the result to AppendBorders with the format's
 * borders and return what it produces. BuildLineSpacingStyle supplies the line-spacing piece to
 * both.
 */
using System;
using System.Text;
using System.Drawing;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
  /// <summary>
  /// This overload always writes alignment and both spacing values; indents follow one of three
  /// branches chosen by writeIndents and isListItem.
  /// </summary>
  private string BuildParagraphStyle(Paragraph paragraph, ParagraphFormat format, bool writeIndents, bool isListItem, ListFormat listFormat)
  {
    // Stays 0 unless the non-list indent branch computes it.
    float FirstPosition = 0f;
    ListLevel listLevel = null;
    StringBuilder xmlTags = new StringBuilder();
    xmlTags.Append("" + format.HorizontalAlignment.ToString().ToLower() + "");
    if (format.KeepLines)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.KeepFollow)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.PageBreakBefore)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.BackColor != Color.Empty)
      xmlTags.Append("" + this.ColorToHex(format.BackColor) + "");
    xmlTags.Append(this.BuildLineSpacingStyle(format));
    xmlTags.Append("" + XmlConvert.ToString(format.BeforeSpacing) + "");
    xmlTags.Append("" + XmlConvert.ToString(format.AfterSpacing) + "");
    if (writeIndents && !isListItem)
    {
      // Example: LeftIndent 20 and FirstLineIndent -10 give 10; if the first tab is a list tab at
      // 36, the next step makes it 26. The tab adjustment applies only when the sum is positive.
      FirstPosition = format.LeftIndent + format.FirstLineIndent;
      if (FirstPosition > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List)
        FirstPosition = format.Tabs[0].Position - FirstPosition;
      // For a paragraph owner the list level replaces the tab-based value. The level comes from
      // the listFormat argument, while the list type is read from the owning paragraph's own
      // ListFormat.
      if (format.OwnerBase is Paragraph)
      {
        if (listFormat != null)
          listLevel = listFormat.CurrentListLevel;
        // With no level, or a level whose text and number positions sum to 0, the position resets
        // to 0.
        if (listLevel == null || listLevel.TextPosition + listLevel.NumberPosition == 0f)
          FirstPosition = 0f;
        else if ((format.OwnerBase as Paragraph).ListFormat.ListType == ListType.Numbered)
          FirstPosition = listLevel.TextPosition + listLevel.NumberPosition;
        else if ((format.OwnerBase as Paragraph).ListFormat.ListType == ListType.Bulleted)
          FirstPosition = Math.Abs(FirstPosition - listLevel.TextPosition);
        else
          FirstPosition = listLevel.TextPosition + listLevel.NumberPosition;
      }
      xmlTags.Append("" + XmlConvert.ToString(FirstPosition) + "");
      xmlTags.Append("");
    }
    else if (writeIndents)
    {
      // For list items the summed indent is replaced by the level's positions when the owner is a
      // Paragraph; numberPosition stays 0 otherwise.
      float textPosition = format.LeftIndent + format.FirstLineIndent;
      float numberPosition = 0.0f;
      if (format.OwnerBase is Paragraph)
      {
        ListLevel currentListLevel = (format.OwnerBase as Paragraph).ListFormat.CurrentListLevel;
        textPosition = currentListLevel.TextPosition;
        numberPosition = currentListLevel.NumberPosition;
      }
      xmlTags.Append("" + XmlConvert.ToString(textPosition) + "");
      xmlTags.Append("" + XmlConvert.ToString(numberPosition) + "");
    }
    else
    {
      // Left indent is written only when positive; first-line indent only when HasValue(1170) is
      // true, so a zero indent can still be written.
      if (format.LeftIndent > 0f)
        xmlTags.Append("" + XmlConvert.ToString(format.LeftIndent) + "");
      if (format.HasValue(1170))
        xmlTags.Append("" + XmlConvert.ToString(format.FirstLineIndent) + "");
    }
    if (format.RightIndent > 0f)
      xmlTags.Append("" + XmlConvert.ToString(format.RightIndent) + "");
    bool hasExplicitValue = format.HasValue(1560);
    // The fragment is written when either condition holds; IsBidi alone picks which direction
    // value is used.
    if (format.IsBidi || hasExplicitValue)
    {
      string direction;
      if (format.IsBidi)
        direction = "";
      else
        direction = "";
      xmlTags.AppendFormat("", (object) direction);
    }
    // A paragraph with no items still carries its break character's font size.
    if (paragraph != null && paragraph.Items.Count == 0)
      xmlTags.AppendFormat("", (object) paragraph.BreakCharacterFormat.FontSize);
    return this.AppendBorders(format.Borders, xmlTags, true);
  }

  /// <summary>
  /// This overload writes alignment only when HasValue(1020) is true and skips each spacing value
  /// whose auto-spacing flag is set; isDirectional selects between two forms of the left and right
  /// indent pieces.
  /// </summary>
  private string BuildParagraphStyle(Paragraph paragraph, ParagraphFormat format, bool writeIndents, ListFormat listFormat)
  {
    StringBuilder xmlTags = new StringBuilder();
    bool isDirectional = format.IsBidi || format.HasValue(1560);
    if (format.HasValue(1020))
      xmlTags.Append("" + format.HorizontalAlignment.ToString().ToLower() + "");
    if (format.KeepLines)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.KeepFollow)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.PageBreakBefore)
      xmlTags.Append("");
    else
      xmlTags.Append("");
    if (format.BackColor != Color.Empty)
      xmlTags.Append("" + this.ColorToHex(format.BackColor) + "");
    xmlTags.Append(this.BuildLineSpacingStyle(format));
    if (!format.BeforeAutoSpacing)
      xmlTags.Append("" + XmlConvert.ToString(format.BeforeSpacing) + "");
    if (!format.AfterAutoSpacing)
      xmlTags.Append("" + XmlConvert.ToString(format.AfterSpacing) + "");
    if (writeIndents)
    {
      float leftIndent = 0.0f;
      float firstLineIndent = 0.0f;
      // Both indents start at 0 and are filled by reference.
      this.ComputeListIndents(paragraph, ref leftIndent, ref firstLineIndent);
      if (isDirectional)
        xmlTags.Append("" + XmlConvert.ToString(leftIndent) + "");
      else
        xmlTags.Append("" + XmlConvert.ToString(leftIndent) + "");
      xmlTags.Append("" + XmlConvert.ToString(firstLineIndent) + "");
    }
    else
    {
      // Values at or below 0 are written as 0, so -5 becomes 0.
      float indent = this.ResolveLeftIndent(paragraph, format);
      if (isDirectional)
        xmlTags.Append("" + XmlConvert.ToString(indent <= 0.0f ? 0.0f : indent) + "");
      else
        xmlTags.Append("" + XmlConvert.ToString(indent <= 0.0f ? 0.0f : indent) + "");
      xmlTags.Append("" + XmlConvert.ToString(format.FirstLineIndent) + "");
    }
    if (format.RightIndent > 0.0f)
    {
      if (isDirectional)
        xmlTags.Append("" + XmlConvert.ToString(format.RightIndent) + "");
      else
        xmlTags.Append("" + XmlConvert.ToString(format.RightIndent) + "");
    }
    if (isDirectional)
    {
      string direction;
      if (format.IsBidi)
        direction = "";
      else
        direction = "";
      xmlTags.AppendFormat("", (object) direction);
    }
    if (paragraph != null && paragraph.Items.Count == 0)
      xmlTags.AppendFormat("", (object) paragraph.BreakCharacterFormat.FontSize);
    return this.AppendBorders(format.Borders, xmlTags, true);
  }

  private string BuildLineSpacingStyle(ParagraphFormat format)
  {
    string str = string.Empty;
    // Returns an empty string unless spacing is positive and HasCustomParagraphValue is true;
    // rules other than AtLeast, Exactly and Multiple also yield empty.
    if (format.LineSpacing > 0.0f && this.HasCustomParagraphValue(format))
    {
      switch (format.LineSpacingRule)
      {
        case LineSpacingRule.AtLeast:
        case LineSpacingRule.Exactly:
          str = "" + XmlConvert.ToString(format.LineSpacing) + "";
          break;
        case LineSpacingRule.Multiple:
          // Multiple spacing is stored in points and converted to a ratio of 12: 18 gives 1.5 and
          // 14 gives 1.17 after rounding to two decimals.
          str = "" + XmlConvert.ToString(Math.Round((double) (format.LineSpacing / 12f), 2)) + "";
          break;
      }
    }
    return str;
  }
}
