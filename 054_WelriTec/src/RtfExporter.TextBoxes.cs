/*
 * Serializes a text box into the exporter's page buffer as a shape. WriteTextBox builds the
 * opening markup in a local BufferedTextWriter from the box's character format, position,
 * anchoring origins, wrapping, z-order, alignment, border and fill. It flushes that opening, lets
 * WriteBodyItems emit the box contents, then appends a closing token and a newline. WriteLine,
 * GetLineStyleValue and WriteBackground each return a fragment for the border or the fill, which
 * WriteTextBox splices into the opening in that order. The picture-fill path builds a DocPicture
 * against the exporter's shared document field.
 */
using System;
using System.Linq;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Writes textbox to the page buffer.
    /// </summary>
    /// <param name="textBox">Textbox to write.</param>
    private void WriteTextBox(TextBox textBox)
    {
      // The opening markup is collected here and handed to the page buffer only once it is
      // complete, so the box's shape properties stay together ahead of its body content.
      BufferedTextWriter writer = new BufferedTextWriter();

      writer.Append(BookmarkStart.b("", 5));
      writer.Append(CharacterFormatToRtf(textBox.CharacterFormat));
      writer.Append(BookmarkStart.b("", 5) + controlPrefix + BookmarkStart.b("", 5));
      writer.Append(BookmarkStart.b("", 5) + controlPrefix + BookmarkStart.b("", 5) + controlPrefix + BookmarkStart.b("", 5));
      // Width and height are cast to int before being scaled by 20, so fractional parts are
      // dropped first: a width of 72.6 becomes 72 and is written as 1440.
      writer.Append(WritePosition(textBox.Format.HorizontalPosition, textBox.Format.VerticalPosition, (int)textBox.Format.Width * 20, (int)textBox.Format.Height * 20));

      if (textBox.Format.IsHeaderTextBox)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else
        writer.Append(controlPrefix + BookmarkStart.b("", 5));

      // Only Page, Margin and Column produce a token; any other horizontal origin leaves this
      // property out entirely.
      if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Page)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Margin)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else if (textBox.Format.HorizontalOrigin == HorizontalOrigin.Column)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));

      // Only Page, Margin and Paragraph produce a token; any other vertical origin writes nothing
      // for this property.
      if (textBox.Format.VerticalOrigin == VerticalOrigin.Page)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else if (textBox.Format.VerticalOrigin == VerticalOrigin.Margin)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else if (textBox.Format.VerticalOrigin == VerticalOrigin.Paragraph)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));

      // Wrapping style and wrapping type go to FormatWrapping together, and its result is appended
      // as one fragment.
      writer.Append(FormatWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType));

      // IsBelowText drives two outputs: a control token here and a wrapped property further down,
      // so changing how below-text placement is expressed means updating both places.
      if (textBox.Format.IsBelowText)
        writer.Append(controlPrefix + BookmarkStart.b("", 5));
      else
        writer.Append(controlPrefix + BookmarkStart.b("", 5));

      writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));

      // The no-line property is emitted only when NoLine is set, and the border fragment below is
      // still appended either way.
      if (textBox.Format.NoLine)
        writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));

      if (textBox.Format.IsBelowText)
        writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
      else
        writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));

      // Alignment values outside the five listed cases add nothing, so the shape then carries no
      // alignment property.
      switch (textBox.Format.HorizontalAlignment)
      {
        case ShapeHorizontalAlignment.Left:
          writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
          break;
        case ShapeHorizontalAlignment.Center:
          writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
          break;
        case ShapeHorizontalAlignment.Right:
          writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
          break;
        case ShapeHorizontalAlignment.Inside:
          writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
          break;
        case ShapeHorizontalAlignment.Outside:
          writer.Append(WrapElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5)));
          break;
      }

      // Border color, dashing and width come first, then the compound line style, then the fill,
      // always appended in this fixed order.
      writer.Append(WriteLine(textBox.Format.LineColor, textBox.Format.LineDashing, textBox.Format.LineWidth));
      writer.Append(GetLineStyleValue(textBox.Format.LineStyle));
      writer.Append(WriteBackground(textBox.Format.FillEfects));

      writer.Append(BookmarkStart.b("", 5) + controlPrefix + BookmarkStart.b("", 5));

      // The opening must be flushed before WriteBodyItems runs so that the text box's contents
      // follow its shape properties rather than preceding them.
      GetPageBuffer().Append(writer);

      WriteBodyItems(textBox.Body.Items);

      // A fresh writer is used for the closing so the opening fragments already flushed are not
      // appended a second time.
      writer = new BufferedTextWriter();
      writer.Append(BookmarkStart.b("", 5));
      writer.Append(Environment.NewLine);
      GetPageBuffer().Append(writer);
    }


    /// <summary>
    /// Writes line style.
    /// </summary>
    /// <param name="lineStyle">Line style.</param>
    /// <returns>Formatted line style.</returns>
    private string GetLineStyleValue(TextBoxLineStyle lineStyle)
    {
      // Single, and any value not listed, falls to the default fragment, so every line style
      // yields exactly one property.
      switch (lineStyle)
      {
        case TextBoxLineStyle.Double:
          return WrapElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        case TextBoxLineStyle.ThickThin:
          return WrapElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        case TextBoxLineStyle.ThinThick:
          return WrapElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        case TextBoxLineStyle.Triple:
          return WrapElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        default:
          return WrapElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
      }
    }

    /// <summary>
    /// Writes line.
    /// </summary>
    /// <param name="color">Line color.</param>
    /// <param name="dashing">Line dashing.</param>
    /// <param name="width">Line width.</param>
    /// <returns>Formatted line.</returns>
    private BufferedTextWriter WriteLine(Color color, LineDashing dashing, float width)
    {
      BufferedTextWriter writer = new BufferedTextWriter();

      // An empty color and Black are both omitted. The comparison is by Name, so only a color
      // whose name is Black is skipped; a color built from ARGB components has a hex name and is
      // still written.
      if (!color.IsEmpty && color.Name != Color.Black.Name)
        writer.Append(WrapElement(BookmarkStart.b("", 2), ColorToString(color)));

      // Dashing values not matched by a case add no dashing property.
      switch (dashing)
      {
        case LineDashing.Solid:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.Dash:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.Dot:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.DashDot:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.DashDotDot:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.DotGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.DashGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.LongDashGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.DashDotGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.LongDashDotGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
        case LineDashing.LongDashDotDotGEL:
          writer.Append(WrapElement(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
          break;
      }

      // Width is multiplied by 12700, the number of EMUs in a point, so a width of 1.5 is written
      // as 19050 and 0.75 as 9525.
      float lineWidth = width * 12700f;
      writer.Append(WrapElement(BookmarkStart.b("", 2), lineWidth.ToString()));

      return writer;
    }

    /// <summary>
    /// Writes background.
    /// </summary>
    /// <param name="background">Background.</param>
    /// <returns>Formatted background.</returns>
    private BufferedTextWriter WriteBackground(Background background)
    {
      BufferedTextWriter writer = new BufferedTextWriter();

      // Each fill type writes its own properties; every type except the default case then
      // continues to the shared opacity property at the end.
      switch (background.Type)
      {
        case BackgroundType.Gradient:
          // Horizontal writes one property before ConvertShadingVariant, while Vertical and the
          // two diagonals write two; FromCorner and FromCenter encode the variant inline instead
          // of calling ConvertShadingVariant.
          switch (background.Gradient.ShadingStyle)
          {
            case GradientShadingStyle.Horizontal:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(ConvertShadingVariant(background.Gradient.ShadingVariant));
              break;
            case GradientShadingStyle.Vertical:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(ConvertShadingVariant(background.Gradient.ShadingVariant));
              break;
            case GradientShadingStyle.DiagonalUp:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(ConvertShadingVariant(background.Gradient.ShadingVariant));
              break;
            case GradientShadingStyle.DiagonalDown:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(ConvertShadingVariant(background.Gradient.ShadingVariant));
              break;
            case GradientShadingStyle.FromCorner:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              // Only ShadingDown, ShadingMiddle and ShadingOut add variant properties here; any
              // other variant leaves just the two properties written above.
              switch (background.Gradient.ShadingVariant)
              {
                case GradientShadingVariant.ShadingDown:
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  break;
                case GradientShadingVariant.ShadingMiddle:
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  break;
                case GradientShadingVariant.ShadingOut:
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
                  break;
              }
              break;
            case GradientShadingStyle.FromCenter:
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              // ShadingUp adds one extra property before the four that every FromCenter gradient
              // writes.
              if (background.Gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
                writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
              break;
          }

          // Both gradient colors are written after the style properties whichever style matched,
          // including a style that no case handled.
          writer.Append(WrapElement(BookmarkStart.b("", 8), ColorToString(background.Gradient.Color1)));
          writer.Append(WrapElement(BookmarkStart.b("", 8), ColorToString(background.Gradient.Color2)));
          break;
        case BackgroundType.Picture:
        case BackgroundType.Texture:
          // Picture and Texture share one path and differ only in the first property written.
          if (background.Type == BackgroundType.Picture)
            writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));
          else
            writer.Append(WrapElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8)));

          // Without a picture only the type property is written; with one, the image is loaded
          // into a new DocPicture bound to the exporter's document so that BuildPicture can render
          // it.
          if (background.Picture != null)
          {
            DocPicture picture = new DocPicture(document);
            picture.LoadImage(background.Picture);
            writer.Append(WriteElement(BookmarkStart.b("", 8), BuildPicture(picture)));
          }
          break;
        case BackgroundType.Color:
          // An empty or White fill color writes nothing, but opacity is still appended after the
          // switch.
          if (background.Color.IsEmpty || background.Color.Name == Color.White.Name)
            writer.Append(string.Empty);
          else
            writer.Append(WrapElement(BookmarkStart.b("", 8), ColorToString(background.Color)));
          break;
        // Unhandled fill types return right away with an empty fragment, so no opacity is written
        // for them.
        default:
          writer.Append(string.Empty);
          return writer;
      }

      // Opacity is scaled by 65536 into 16.16 fixed point, so 0.5 becomes 32768 and 1.0 becomes
      // 65536.
      float opacity = background.Opacity * 65536f;
      writer.Append(WrapElement(BookmarkStart.b("", 8), opacity.ToString()));

      return writer;
    }
}
