/*
 * Writes a text box's position and appearance as attributes on the element being written.
 * SaveFormat builds one delimited style string from position, size, z-order, origin, alignment,
 * percent offsets, text anchor, rotation, wrap mode, relative size and extra style entries, and
 * writes it as a single attribute. It then writes the wrap polygon, adjustment values, fill, line
 * color, line width and two flags as separate attributes. The private helpers turn enum values
 * into text tokens and join number lists or point pairs into strings. Unless NoLine is set,
 * SaveFormat ends by passing the format to WriteTextBoxFormat, so that call follows every
 * attribute written here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter:IDisposable
    {
      /// <summary>
      /// The order of the Append calls fixes the order of the pieces in the style string, and most
      /// pieces are added only when their value differs from a default.
      /// </summary>
      private void SaveFormat(TextBoxFormat A_0)
      {
        // An empty string means the piece is left out, and the Length checks further down rely on
        // that.
        string horizontalOriginName = string.Empty;
        string horizontalAlignmentName = string.Empty;
        string verticalOriginName = string.Empty;
        string verticalAlignmentName = string.Empty;
        StringBuilder stringBuilder = new StringBuilder();
        // Column and Paragraph origins count as the default and are never named here; any other
        // origin is turned into a token through the name mapping methods.
        if (A_0.HorizontalOrigin != HorizontalOrigin.Column)
          horizontalOriginName = this.HorizontalOriginName(A_0.HorizontalOrigin);
        if (A_0.VerticalOrigin != VerticalOrigin.Paragraph)
          verticalOriginName = this.VerticalOriginName(A_0.VerticalOrigin);
        // Alignment names come straight from the enum member names through ToString, not from a
        // mapping method.
        if (A_0.HorizontalAlignment != ShapeHorizontalAlignment.None)
          horizontalAlignmentName = A_0.HorizontalAlignment.ToString();
        if (A_0.VerticalAlignment != ShapeVerticalAlignment.None)
          verticalAlignmentName = A_0.VerticalAlignment.ToString();
        // Stays empty unless the fill is a solid color or a gradient.
        Color color = Color.Empty;
        // This extra leading piece is written only for shapes that are not inline.
        if (A_0.TextWrappingStyle != TextWrappingStyle.Inline)
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        float horizontalPosition = A_0.HorizontalPosition;
        // float.ToString() uses the current culture, and the Replace that follows swaps one token
        // for another in the result; width and height below are formatted the same way.
        stringBuilder.Append(horizontalPosition.ToString().Replace(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2)));
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        float verticalPosition = A_0.VerticalPosition;
        stringBuilder.Append(verticalPosition.ToString().Replace(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2)));
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        StringBuilder stringBuilder2 = stringBuilder;
        float width = A_0.Width;
        string widthText = width.ToString().Replace(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2));
        stringBuilder2.Append(widthText);
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        StringBuilder stringBuilder3 = stringBuilder;
        float height = A_0.Height;
        string heightText = height.ToString().Replace(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2));
        stringBuilder3.Append(heightText);
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        // A nonzero OrderIndex takes priority, and IsBelowText is checked only when OrderIndex is
        // 0; if neither applies, no z-order piece is written.
        if (A_0.OrderIndex != 0L)
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2) + A_0.OrderIndex.ToString() + BookmarkStart.b("\uE82B", 2));
        else if (A_0.IsBelowText)
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        if (horizontalOriginName.Length != 0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(horizontalOriginName);
        }
        if (verticalOriginName.Length != 0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(verticalOriginName);
        }
        if (horizontalAlignmentName.Length != 0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(horizontalAlignmentName);
        }
        if (verticalAlignmentName.Length != 0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(verticalAlignmentName);
        }
        // Each percent offset is written only when the shape properties hold its key, multiplied
        // by 10 (for example 25 becomes 250), and appended with the current culture through
        // StringBuilder.Append(float).
        if (A_0.ParentTextBox.ShapePr.HasKey(1986))
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(A_0.LeftPercent * 10f);
        }
        if (A_0.ParentTextBox.ShapePr.HasKey(1987))
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(A_0.TopPercent * 10f);
        }
        // The text anchor goes through VerticalAlignmentName, not enum ToString as the shape
        // alignment above does.
        if (A_0.TextAnchor != ShapeVerticalAlignment.None)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(this.VerticalAlignmentName(A_0.TextAnchor));
        }
        // Rotation is the only number here formatted with the invariant culture, so 12.5 is always
        // written with a period whatever the current culture is.
        if (A_0.Rotation != 0f)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          StringBuilder stringBuilder1 = stringBuilder;
          float rotation = A_0.Rotation;
          CultureInfo invariantCulture = CultureInfo.InvariantCulture;
          string rotationText = rotation.ToString(invariantCulture);
          stringBuilder1.Append(rotationText);
        }
        // The wrap mode piece is always written, unlike the optional pieces around it.
        stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
        stringBuilder.Append(this.FormatWrapMode(A_0.TextBoxWrapMode));
        // Relative width is written only for a positive percent, scaled by 10 (50 becomes 500) and
        // followed by the lower-cased token for the reference it is measured against; relative
        // height below works the same way.
        if (A_0.WidthPercent > 0.0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append((A_0.WidthPercent * 10f).ToString().ToLower());
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(this.FormatHorizontalOrigin(A_0.RelationWidth).ToLower());
        }
        if (A_0.HeightPercent > 0.0)
        {
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append((A_0.HeightPercent * 10f).ToString().ToLower());
          stringBuilder.Append(BookmarkStart.b("\uE82B", 2));
          stringBuilder.Append(this.FormatVerticalOrigin(A_0.RelationHeight).ToLower());
        }
        // Extra style entries are appended unchanged and in collection order, each after a
        // separator.
        if (A_0.HasDocxProps)
        {
          foreach (string docxStyleProp in A_0.DocxStyleProps)
            stringBuilder.Append(BookmarkStart.b("\uE82B", 2) + docxStyleProp);
        }
        // The finished style string is written once, as one attribute, after every piece has been
        // appended.
        this.writer.aext(BookmarkStart.b("\uE82B", 2), stringBuilder.ToString());
        // The wrap polygon is written only when it is present and has at least one pair.
        if (A_0.WrapPolygon != null && A_0.WrapPolygon.Length > 0)
        {
          string vmlString1 = this.JoinPairs(A_0.WrapPolygon);
          this.writer.aext(BookmarkStart.b("\uE82B", 2), vmlString1);
        }
        if (A_0.Adjustment.Count > 0)
        {
          string vmlString1 = this.JoinNumbers(A_0.Adjustment);
          this.writer.aext(BookmarkStart.b("\uE82B", 2), vmlString1);
        }
        // One fill attribute is always written, and its value depends only on whether there is any
        // background.
        if (A_0.FillEfects.Type != BackgroundType.NoBackground)
          this.writer.aext(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2));
        else
          this.writer.aext(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2));
        // A gradient takes its first color and a solid fill takes FillColor; if the chosen color
        // is empty, no color attribute is written.
        if (A_0.FillEfects.Type == BackgroundType.Color || A_0.FillEfects.Type == BackgroundType.Gradient)
        {
          color = A_0.FillEfects.Type == BackgroundType.Gradient ? A_0.FillEfects.Gradient.Color1 : A_0.FillColor;
          if (!color.IsEmpty)
            this.writer.aext(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2) + this.ColorToHex(color));
        }
        // The line color is written as a prefix followed by the hex value from ColorToHex.
        if (A_0.LineColor != Color.Empty)
          this.writer.aext(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2) + this.ColorToHex(A_0.LineColor));
        // The line width uses the same current-culture format and Replace as the sizes, with a
        // suffix appended.
        if (A_0.LineWidth > 0.0)
          this.writer.aext(BookmarkStart.b("\uE82B", 2), A_0.LineWidth.ToString().Replace(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2)) + BookmarkStart.b("\uE82B", 2));
        // These namespaced attributes, whose prefixes come from namespaceMap, are written only
        // when the flag is false, so a true value leaves them out.
        if (!A_0.IsAllowInCell)
          this.writer.aexr(BookmarkStart.b("\uE82B", 2), this.namespaceMap[BookmarkStart.b("\uE82B", 2)], BookmarkStart.b("\uE82B", 2));
        if (!A_0.AllowOverlap)
          this.writer.aexr(BookmarkStart.b("\uE82B", 2), this.namespaceMap[BookmarkStart.b("\uE82B", 2)], BookmarkStart.b("\uE82B", 2));
        // With NoLine set, one more attribute is written and the method returns early, so
        // WriteTextBoxFormat is not called.
        if (A_0.NoLine)
        {
          this.writer.aext(BookmarkStart.b("\uE82B", 2), BookmarkStart.b("\uE82B", 2));
          return;
        }
        this.WriteTextBoxFormat(A_0);
      }

      /// <summary>
      /// Maps each horizontal origin to its own token, and any value not listed falls to the
      /// default token.
      /// </summary>
      private string HorizontalOriginAlias(HorizontalOrigin A_0)
      {
        switch (A_0)
        {
          case HorizontalOrigin.Page:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.Column:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.Character:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.LeftMarginArea:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.RightMarginArea:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.InnerMarginArea:
            return BookmarkStart.b("\uE878", 14);
          case HorizontalOrigin.OuterMarginArea:
            return BookmarkStart.b("\uE878", 14);
          default:
            return BookmarkStart.b("\uE878", 14);
        }
      }

      /// <summary>
      /// Gives SaveFormat the origin token for every origin other than Column, which SaveFormat
      /// leaves out before calling this.
      /// </summary>
      private string HorizontalOriginName(HorizontalOrigin A_0)
      {
        switch (A_0)
        {
          case HorizontalOrigin.Page:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.Column:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.Character:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.LeftMarginArea:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.RightMarginArea:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.InnerMarginArea:
            return BookmarkStart.b("\uE878", 19);
          case HorizontalOrigin.OuterMarginArea:
            return BookmarkStart.b("\uE878", 19);
          default:
            return BookmarkStart.b("\uE878", 19);
        }
      }

      /// <summary>
      /// Top and any value not listed share the default token.
      /// </summary>
      private string VerticalAlignmentName(ShapeVerticalAlignment A_0)
      {
        switch (A_0)
        {
          case ShapeVerticalAlignment.Center:
            return BookmarkStart.b("\uE883", 19);
          case ShapeVerticalAlignment.Bottom:
            return BookmarkStart.b("\uE883", 19);
          case ShapeVerticalAlignment.Top:
          default:
            return BookmarkStart.b("\uE883", 19);
        }
      }

      /// <summary>
      /// None and any value not listed share the default token.
      /// </summary>
      private string WrapStyleName(LineBreakClear A_0)
      {
        switch (A_0)
        {
          case LineBreakClear.Left:
            return BookmarkStart.b("\uE87F", 10);
          case LineBreakClear.Right:
            return BookmarkStart.b("\uE87F", 10);
          case LineBreakClear.All:
            return BookmarkStart.b("\uE87F", 10);
          case LineBreakClear.None:
          default:
            return BookmarkStart.b("\uE87F", 10);
        }
      }

      /// <summary>
      /// Puts a separator after each number except the last, so [1, 2, 3] becomes 1, separator, 2,
      /// separator, 3, and an empty list gives an empty string.
      /// </summary>
      private string JoinNumbers(System.Collections.Generic.List<int> A_0)
      {
        StringBuilder stringBuilder = new StringBuilder();
        int index = 0;
        for (int count = A_0.Count; index < count; ++index)
        {
          if (index + 1 != count)
            stringBuilder.Append(A_0[index] + BookmarkStart.b("\uE883", 6));
          else
            stringBuilder.Append(A_0[index]);
        }
        return stringBuilder.ToString();
      }

      /// <summary>
      /// Uses the same separator inside a pair and between pairs, so (a, b), (c, d) becomes a flat
      /// sequence a s b s c s d with nothing after the last value.
      /// </summary>
      private string JoinPairs(AttributePair[] A_0)
      {
        StringBuilder stringBuilder = new StringBuilder();
        int index = 0;
        for (int length = A_0.Length; index < length; ++index)
        {
          if (index + 1 != length)
            stringBuilder.Append(A_0[index].GetFirst() + BookmarkStart.b("\uE883", 11) + A_0[index].GetSecond() + BookmarkStart.b("\uE883", 11));
          else
            stringBuilder.Append(A_0[index].GetFirst() + BookmarkStart.b("\uE883", 11) + A_0[index].GetSecond());
        }
        return stringBuilder.ToString();
      }

      /// <summary>
      /// Only FlagValue.True picks the first token, and every other value picks the second.
      /// </summary>
      private string FlagName(FlagValue A_0)
      {
        return A_0 == FlagValue.True ? BookmarkStart.b("\uE88D", 15) : BookmarkStart.b("\uE88D", 15);
      }
    }
