/*
 * Serializes brushes into a content stream as nested elements, choosing a writer by runtime type
 * and BrushType. Solid and gradient brushes are written inline as color or stop elements. Hatch
 * and texture brushes are first turned into image bytes and sent through WriteImage, which
 * registers them with the ResourceWriter and refers to the resource by name. Path gradients are
 * converted to another brush and dispatched again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;

/// <summary>
/// Writes brushes to a content stream.
/// </summary>
internal class BrushWriter
{
    private BrushWriter()
    {
    }

    #region Instance methods


    /// <summary>
    /// GradientBrush2 is checked before the switch, so such brushes take the two-stop gradient path
    /// whatever their BrushType says.
    /// </summary>
    internal static void WriteBrush(ContentStream2 canvas, ResourceWriter writer, Brush2 brush)
    {
        if (brush is GradientBrush2)
        {
            WriteBrush(canvas, (GradientBrush2)brush);
            return;
        }

        switch (brush.BrushType)
        {
            case PsBrushType.Solid : WriteBrush(canvas, (ColorBrush)brush);
                break;
            case PsBrushType.Hatch : WriteBrush(canvas, writer, (HatchBrush2)brush);
                break;
            case PsBrushType.Texture : WriteBrush(canvas, writer, (TextureBrush2)brush);
                break;
            case PsBrushType.LinearGradient : WriteBrush(canvas, (LinearGradientBrush2)brush);
                break;
            // Path gradients require a RadialGradientFill; it is converted with
            // BrushFactory.ToBrush and the result goes back through this dispatch.
            case PsBrushType.PathGradient:
                WriteBrush(canvas, writer, BrushFactory.ToBrush((RadialGradientFill)brush));
                break;
            // Any other BrushType value throws NotSupportedException before anything is written to
            // the canvas.
            default:
                throw new NotSupportedException();
        }
    }

    internal static void WriteImage(ContentStream2 canvas, ResourceWriter writer, byte[] image, CropMargins margins, RectangleF rectangle, WrapMode mode, TransformMatrix transform)
    {
        // The resource supplies both the name referenced in the element and, through Owner, the
        // image size used below.
        var resource = writer.GetResource(image, margins);

        canvas.WriteStartElement(PdfNamedAction.b("", 2));
        canvas.WriteAttributeString(PdfNamedAction.b("", 2), resource.Name);

        var imageInfo = resource.Owner;
        var imageRectangle = new RectangleF(0, 0,
            (float)PointFormatter.Convert(imageInfo.WidthInches), (float)PointFormatter.Convert(imageInfo.HeightInches));
        canvas.WriteAttribute(PdfNamedAction.b("", 2), imageRectangle);

        // Non-zero margins enlarge the target rectangle before the fallback sizes are applied.
        if (!CropMargins.IsNullOrZero(margins))
        {
            rectangle = margins.ExpandRectangle(rectangle);
        }

        // A non-positive width or height falls back to the image's size in inches; the hatch path
        // passes RectangleF.Empty, so a 0x0 rectangle at the origin becomes WidthInches by
        // HeightInches.
        var renderRectangle = new RectangleF(rectangle.X, rectangle.Y,
            rectangle.Width > 0f ? rectangle.Width : (float)imageInfo.WidthInches,
            rectangle.Height > 0f ? rectangle.Height : (float)imageInfo.HeightInches);

        canvas.WriteAttribute(PdfNamedAction.b("", 2), renderRectangle);
        canvas.WriteAttributeString(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
        canvas.WriteAttributeString(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));

        // The transform is written only when one is given; the hatch path passes null and omits
        // it.
        if (TransformMatrix.NotEqual(transform, null))
        {
            canvas.WriteAttribute(PdfNamedAction.b("", 2), transform);
        }

        canvas.WriteAttributeString(PdfNamedAction.b("", 2), PointFormatter.Convert(mode));
        canvas.WriteEndElement();
    }

    private static void WriteBrush(ContentStream2 canvas, LinearGradientBrush2 brush)
    {
        canvas.WriteStartElement(PdfNamedAction.b("", 19));
        canvas.WriteAttributeString(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));

        var startPoint = brush.StartPoint;
        var endPoint = brush.EndPoint;

        // Explicit points are used only when both are non-empty; otherwise the gradient runs along
        // the top edge of the bounds, so bounds (10, 20, 100, 50) give (10, 20) to (110, 20).
        if (!startPoint.IsEmpty && !endPoint.IsEmpty)
        {
            canvas.WriteAttribute(PdfNamedAction.b("", 19), startPoint.X, startPoint.Y);
            canvas.WriteAttribute(PdfNamedAction.b("", 19), endPoint.X, endPoint.Y);
        }
        else
        {
            var bounds = brush.Rectangle;
            canvas.WriteAttribute(PdfNamedAction.b("", 19), bounds.X, bounds.Y);
            canvas.WriteAttribute(PdfNamedAction.b("", 19), bounds.Right, bounds.Top);
        }

        canvas.WriteAttributeString(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));

        if (TransformMatrix.NotEqual(brush.Transform, null))
        {
            canvas.WriteAttribute(PdfNamedAction.b("", 19), brush.Transform);
        }

        canvas.WriteStartElement(PdfNamedAction.b("", 19));

        // Explicit stops take precedence; an empty but non-null list writes no stops, and only a
        // null list falls back to StartColor at 0 and EndColor at 1.
        if (brush.GradientStops != null)
        {
            foreach (var stop in brush.GradientStops)
            {
                WriteGradientStop(canvas, stop.Color, stop.Position);
            }
        }
        else
        {
            WriteGradientStop(canvas, brush.StartColor, 0f);
            WriteGradientStop(canvas, brush.EndColor, 1f);
        }

        canvas.WriteEndElement();
        canvas.WriteEndElement();
    }

    private static void WriteBrush(ContentStream2 canvas, GradientBrush2 brush)
    {
        canvas.WriteStartElement(PdfNamedAction.b("", 7));
        canvas.WriteAttributeString(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        canvas.WriteAttribute(PdfNamedAction.b("", 7), brush.StartPoint.X, brush.StartPoint.Y);
        canvas.WriteAttribute(PdfNamedAction.b("", 7), brush.EndPoint.X, brush.EndPoint.Y);
        canvas.WriteAttributeString(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));

        canvas.WriteStartElement(PdfNamedAction.b("", 7));
        // Always exactly two stops, at offsets 0 and 1, with colors converted by
        // ColorValue.FromColor.
        WriteGradientStop(canvas, ColorValue.FromColor(brush.StartColor), 0f);
        WriteGradientStop(canvas, ColorValue.FromColor(brush.EndColor), 1f);
        canvas.WriteEndElement();
        canvas.WriteEndElement();
    }

    private static void WriteGradientStop(ContentStream2 canvas, ColorValue color, float offset)
    {
        canvas.WriteStartElement(PdfNamedAction.b("", 6));
        canvas.WriteAttribute(PdfNamedAction.b("", 6), color);
        canvas.WriteAttribute(PdfNamedAction.b("", 6), offset);
        canvas.WriteEndElement();
    }

    private static void WriteBrush(ContentStream2 canvas, ColorBrush brush)
    {
        canvas.WriteStartElement(PdfNamedAction.b("", 4));
        canvas.WriteAttribute(PdfNamedAction.b("", 4), brush.Color);
        canvas.WriteEndElement();
    }

    private static void WriteBrush(ContentStream2 canvas, ResourceWriter writer, HatchBrush2 brush)
    {
        // Hatch output is a tiled image at its natural size with no margins or transform.
        var image = ImageBytes2.Render(brush);
        WriteImage(canvas, writer, image, null, RectangleF.Empty, WrapMode.Tile, null);
    }

    private static void WriteBrush(ContentStream2 canvas, ResourceWriter writer, TextureBrush2 brush)
    {
        // The wrapper is disposed once the image is written; the encoded bytes are loaded back so
        // their Width and Height set the render rectangle at the origin.
        using (var wrapper = new ImageWrapper(brush))
        {
            var image = writer.Warnings.Encode(wrapper);
            var imageInfo = ImageLoader.Load(image);
            var renderRectangle = new RectangleF(0, 0, (float)imageInfo.Width, (float)imageInfo.Height);

            WriteImage(canvas, writer, image, null, renderRectangle, brush.WrapMode, brush.Transform.Copy());
        }
    }
    #endregion
}
