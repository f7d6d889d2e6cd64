/*
 * Turns an inline style string, plus the value of one matching attribute, into formatting on the
 * table at the top of tableStack. It covers row background, preferred width, border width, color
 * and style, cell spacing, hidden state, text color, font, left indent and horizontal alignment.
 * Declarations are read as name and value pairs. Names it does not recognize go to
 * BorderFormat.ParseBorder, and the BorderFormat object receives border defaults alongside the row
 * format. A percentage width calls NormalizeTableWidth, which gives enclosing tables with an auto
 * or unset width a width of 100 percent.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
  private void ApplyStyleAttribute(XmlAttribute attribute, string styleText, HtmlTableConverter.BorderFormat borders, HtmlTableConverter.CellStyleContext context)
  {
    string style = styleText;
    // If the attribute's name matches the keyword, its value is appended directly to styleText,
    // with no separator added.
    if (attribute != null && attribute.Name.ToLower() == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
      style += attribute.Value;
    if (string.IsNullOrEmpty(style))
      return;
    style = style.Trim();
    if (style.Length == 0)
      return;
    // Peek reads the innermost current table and leaves the stack unchanged.
    Table table = this.tableStack.Count > 0 ? this.tableStack.Peek() : (Table) null;
    RowFormat rowFormat = table.TableFormat;
    // Splitting on both separators yields alternating name and value tokens, so "a:1;b:2" becomes
    // [a, 1, b, 2]. A trailing ';' leaves an odd empty last token, which the loop bound skips.
    string[] strArray = style.Split(new char[] { ';', ':' });
    // -1 means no width has been seen in this call. A later style declaration then falls back to
    // 3.
    float borderWidth = -1f;
    // The same pattern is used below to strip matching text from font-size and margin values, and
    // to test whether a margin value matched at all.
    Regex regex = new Regex(BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3), RegexOptions.IgnoreCase);
    bool marginLeftAuto = false;
    bool marginRightAuto = false;
    // These stay true only while no margin value on that side has matched the regex. An auto
    // keyword counts only while its flag holds.
    bool marginLeftUnitless = true;
    bool marginRightUnitless = true;
    int index = 0;
    int length = strArray.Length;
    // The loop steps by two. With an odd token count, the final unpaired token is never read.
    while (index < length - 1)
    {
      string name = strArray[index].ToLower().Trim();
      string value = strArray[index + 1].ToLower().Trim();
      // Declarations whose value equals this keyword are skipped entirely, whatever their name.
      if (value != BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
      {
        if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          this.ApplyRowBackColor(rowFormat, value);
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3) || name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          // The parsed color goes on the row and is copied into the current text format, so both
          // carry the same background.
          rowFormat.BackColor = ColorParser.Parse(value);
          this.CurrentFormat().SetBackColor(rowFormat.BackColor);
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          // This keyword makes the table auto-resized, with an auto preferred width of 0.
          if (value.ToLower() == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
          {
            table.TableFormat.IsAutoResized = true;
            table.PreferredTableWidth.SetWidthType(ImageKind.Auto);
            table.PreferredTableWidth.SetValue(0f);
          }
          else if (value.Contains(BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3)))
          {
            table.PreferredTableWidth.SetWidthType(ImageKind.Percentage);
            // The marker is removed and the rest is read as a percentage. Convert.ToSingle throws
            // FormatException if what remains is not numeric.
            table.PreferredTableWidth.SetValue(Convert.ToSingle(value.Replace(BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3), string.Empty)));
            table.TableFormat.IsAutoResized = false;
            this.NormalizeTableWidth(table);
          }
          else
          {
            // The normalized length is kept in context.Width and stored in twips at 20 per point,
            // so 36 becomes 720.
            float width = Convert.ToSingle(this.NormalizeLength(value));
            context.Width = width;
            table.PreferredTableWidth.SetWidthType(ImageKind.Twip);
            table.PreferredTableWidth.SetValue(width * 20f);
            table.TableFormat.IsAutoResized = false;
          }
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          borderWidth = Convert.ToSingle(this.NormalizeLength(value));
          // When no default width is recorded, the width is applied only if the row already has a
          // visible top border. Otherwise it becomes the new default and is applied to all sides.
          if (borders.DefaultWidth == -1f)
          {
            if (rowFormat.Borders.Top.LineWidth != 0f)
              rowFormat.Borders.LineWidth = borderWidth;
          }
          else
          {
            borders.DefaultWidth = borderWidth;
            rowFormat.Borders.LineWidth = borderWidth;
          }
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          borders.Color = ColorParser.Parse(value);
          rowFormat.Borders.Color = borders.Color;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          string[] styles = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          if (borderWidth == -1f)
            borderWidth = 3f;
          // Widths are filled in only when all four sides are 0. The width comes from a width
          // declaration earlier in this call, or else 3, so a style alone still gives visible
          // borders.
          if (rowFormat.Borders.Top.LineWidth == rowFormat.Borders.Right.LineWidth
            && rowFormat.Borders.Right.LineWidth == rowFormat.Borders.Left.LineWidth
            && rowFormat.Borders.Left.LineWidth == rowFormat.Borders.Bottom.LineWidth
            && rowFormat.Borders.Bottom.LineWidth == 0f)
          {
            rowFormat.Borders.Left.LineWidth = borderWidth;
            rowFormat.Borders.Bottom.LineWidth = borderWidth;
            rowFormat.Borders.Right.LineWidth = borderWidth;
            rowFormat.Borders.Top.LineWidth = borderWidth;
          }
          // Values follow the usual shorthand order. One value sets all sides. With two, the first
          // sets top and bottom and the second sets left and right. With three, they set top, both
          // sides, then bottom. With four, they set top, right, bottom, left. Five or more values
          // change no style.
          switch (styles.Length)
          {
            case 1:
              BorderStyle allStyle = this.ParseBorderStyle(styles[0]);
              rowFormat.Borders.Left.BorderType = allStyle;
              rowFormat.Borders.Bottom.BorderType = allStyle;
              rowFormat.Borders.Right.BorderType = allStyle;
              rowFormat.Borders.Top.BorderType = allStyle;
              break;
            case 2:
              BorderStyle verticalStyle = this.ParseBorderStyle(styles[0]);
              rowFormat.Borders.Bottom.BorderType = verticalStyle;
              rowFormat.Borders.Top.BorderType = verticalStyle;
              BorderStyle horizontalStyle = this.ParseBorderStyle(styles[1]);
              rowFormat.Borders.Right.BorderType = horizontalStyle;
              rowFormat.Borders.Left.BorderType = horizontalStyle;
              break;
            case 3:
              rowFormat.Borders.Top.BorderType = this.ParseBorderStyle(styles[0]);
              BorderStyle sideStyle = this.ParseBorderStyle(styles[1]);
              rowFormat.Borders.Right.BorderType = sideStyle;
              rowFormat.Borders.Left.BorderType = sideStyle;
              rowFormat.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[2]);
              break;
            case 4:
              rowFormat.Borders.Top.BorderType = this.ParseBorderStyle(styles[0]);
              rowFormat.Borders.Right.BorderType = this.ParseBorderStyle(styles[1]);
              rowFormat.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[2]);
              rowFormat.Borders.Left.BorderType = this.ParseBorderStyle(styles[3]);
              break;
          }
          // Once a style arrives while a default style is set, the default is cleared and each
          // side's style is copied from the row borders.
          if (borders.DefaultStyle != BorderStyle.None)
          {
            borders.DefaultStyle = BorderStyle.None;
            borders.LeftStyle = rowFormat.Borders.Left.BorderType;
            borders.RightStyle = rowFormat.Borders.Right.BorderType;
            borders.TopStyle = rowFormat.Borders.Top.BorderType;
            borders.BottomStyle = rowFormat.Borders.Bottom.BorderType;
          }
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          // Each side parses the shorthand separately. The top side is then taken as
          // representative, and its color and style are copied to all four sides of borders.
          this.ApplyBorderShorthand(name, value, rowFormat.Borders.Left);
          this.ApplyBorderShorthand(name, value, rowFormat.Borders.Right);
          this.ApplyBorderShorthand(name, value, rowFormat.Borders.Top);
          this.ApplyBorderShorthand(name, value, rowFormat.Borders.Bottom);
          Color topColor = rowFormat.Borders.Top.Color;
          borders.BottomColor = topColor;
          borders.TopColor = topColor;
          borders.RightColor = topColor;
          borders.LeftColor = topColor;
          BorderStyle topStyle = rowFormat.Borders.Top.BorderType;
          borders.BottomStyle = topStyle;
          borders.TopStyle = topStyle;
          borders.RightStyle = topStyle;
          borders.LeftStyle = topStyle;
          // The width becomes -1 (unset) only when the style is None and the top width is 0.
          // Otherwise the top width is used.
          float sideWidth = borders.LeftStyle != BorderStyle.None || rowFormat.Borders.Top.LineWidth != 0f
            ? rowFormat.Borders.Top.LineWidth
            : -1f;
          borders.BottomWidth = sideWidth;
          borders.TopWidth = sideWidth;
          borders.RightWidth = sideWidth;
          borders.LeftWidth = sideWidth;
          // The defaults are reset, so later width or style declarations in the second branch of
          // the width handling do not reapply stale values.
          borders.Color = Color.Empty;
          borders.DefaultStyle = BorderStyle.None;
          borders.DefaultWidth = -1f;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          if (value == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
            rowFormat.CellSpacingEx = -1f;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          if (value == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
            rowFormat.Hidden = true;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          this.CurrentFormat().SetTextColor(ColorParser.Parse(value));
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          // Text matching the regex is stripped first. RoundFontSize also receives the current
          // size.
          value = regex.Replace(value, string.Empty).Trim();
          this.CurrentFormat().SetFontSize(this.RoundFontSize(value, this.CurrentFormat().GetFontSize()));
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          this.CurrentFormat().SetFontName(this.NormalizeFontName(value));
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          marginLeftUnitless = marginLeftUnitless && !regex.IsMatch(value);
          value = regex.Replace(value, string.Empty).Trim();
          if (value == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3) && marginLeftUnitless)
            marginLeftAuto = true;
          // A zero indent leaves LeftIndent unchanged.
          float leftIndent = Convert.ToSingle(this.NormalizeLength(value));
          if (leftIndent != 0f)
            rowFormat.LeftIndent = leftIndent;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          marginRightUnitless = marginRightUnitless && !regex.IsMatch(value);
          value = regex.Replace(value, string.Empty).Trim();
          if (value == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3) && marginRightUnitless)
            marginRightAuto = true;
          float rightMargin = Convert.ToSingle(this.NormalizeLength(value));
          // A zero right margin that was not auto right-aligns the row, unless the check after the
          // loop overrides it.
          if (rightMargin == 0f && !marginRightAuto)
            rowFormat.HorizontalAlignment = RowAlignment.Right;
        }
        else if (name == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
        {
          if (value.ToLower() == BookmarkStart.b("䏃䐄䑅䒆䓇䔈䕉䖊䗋", 3))
            this.CurrentFormat().SetBold(true);
        }
        else
        {
          // Any other name, including per-side border properties, is handed to the BorderFormat
          // parser.
          borders.ParseBorder(name, value);
        }
      }
      index += 2;
    }
    // The check runs after all pairs so that declaration order does not matter. Auto on both sides
    // gives Center, auto on the left only gives Right, and auto on the right only changes nothing
    // here.
    if (marginLeftAuto)
      rowFormat.HorizontalAlignment = marginRightAuto ? RowAlignment.Center : RowAlignment.Right;
  }

  /// <summary>
  /// The walk starts at the table that contains startTable's cell, not at startTable itself, and
  /// climbs cell, row, table while IsInCell holds. For a percentage table inside an auto table
  /// inside a twip table, only the middle one becomes 100 percent.
  /// </summary>
  private void NormalizeTableWidth(Table startTable)
  {
    Table table = (Table) null;
    if (startTable != null && startTable.IsInCell)
      table = (startTable.Owner as TableCell).OwnerRow.OwnerTable;
    for (; table != null; table = table.IsInCell ? (table.Owner as TableCell).OwnerRow.OwnerTable : (Table) null)
    {
      ImageKind widthType = table.PreferredTableWidth.GetWidthType();
      // Widths of other types, such as twips or percentages, are left as they are, but the walk
      // continues upward.
      if (widthType == ImageKind.Auto || widthType == ImageKind.None)
      {
        table.PreferredTableWidth.SetWidthType(ImageKind.Percentage);
        table.PreferredTableWidth.SetValue(100f);
        table.TableFormat.IsAutoResized = false;
      }
    }
  }
}
