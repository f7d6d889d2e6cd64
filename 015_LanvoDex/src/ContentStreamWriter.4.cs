/*
 * Writes drawing content into a content stream: WriteMatrixCommand opens a page with its size,
 * mode and a 4/3 scale matrix, and EndPage closes it. In between, shapes, images and text runs are
 * each written in their own scope. Two flags shape the output throughout. IsRotated picks
 * GraphicsPathWriter over PathContentWriter for every path. The constructor's standalone flag
 * picks the page opening and closing calls and the format of internal links. ApplyPattern stores
 * whether a pattern was started so that FinishPattern writes the closing part only in that case.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO;

internal class ContentStreamWriter
{
    private const double LengthLimit = 48.0;

    private readonly ResourceWriter resources;

    private readonly ContentStream2 content;

    /// <summary>
    /// Set once in the constructor; WriteMatrixCommand, EndPage and FormatHyperlink each branch on
    /// it.
    /// </summary>
    private readonly bool standalone;

    /// <summary>
    /// When true, paths are written with GraphicsPathWriter.RenderPath, which gets true for element
    /// and text clip paths and false for image rectangles; otherwise PathContentWriter.BuildPath is
    /// used.
    /// </summary>
    internal bool IsRotated;

    private int pageMode;

    /// <summary>
    /// The result of the last ApplyPattern call; FinishPattern reads it.
    /// </summary>
    private bool patternActive;

    internal ContentStreamWriter(ResourceWriter resources, ContentStream2 content, bool standalone)
    {
        this.resources = resources;
        this.content = content;
        this.standalone = standalone;
    }

    /// <summary>
    /// The ahkj/ahkh calls here are matched by EndPage: when not standalone, the two ahkj calls are
    /// paired with EndPage's two ahkk calls; when standalone, ahkh is paired with ahki. Width and
    /// height pass through ClampLength, so neither is written below 48.
    /// </summary>
    internal void WriteMatrixCommand(int mode, float width, float height)
    {
        pageMode = mode;
        if (!standalone)
        {
            content.ahkj(spr3914.mxd(6974));
        }
        else
        {
            content.ahkh(spr3914.mxd(7000));
            content.ahkq(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
            content.ahkq(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        content.ahkq(spr3914.mxd(6996), spr3914.mxd(7028));
        content.anrv(spr3914.mxd(6996), ClampLength(width));
        content.anrv(spr3914.mxd(6996), ClampLength(height));
        content.ahkq(spr3914.mxd(6996), string.Format(spr3914.mxd(7010), mode));
        // The option comment is written only for standalone output, and only when the option value
        // is non-empty.
        if (CommonHelpers.IsNotEmpty(resources.Options().aoiv()) && standalone)
        {
            content.ahkh().WriteComment(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), resources.Options().aoiv()));
        }
        content.ahkj(spr3914.mxd(6978));
        TransformMatrix matrix = new TransformMatrix();
        // Scales both axes by 1.3333334 (4/3) before anything else on the page is written.
        matrix.agyp(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
        content.anrv(spr3914.mxd(6996), matrix);
    }

    /// <summary>
    /// Formats the length with PointFormatter.adgi and then enforces a floor of 48. If adgi yields
    /// 30 the result is 48; if it yields 100 the result is 100.
    /// </summary>
    private static double ClampLength(float length)
    {
        double num = PointFormatter.adgi((double)length);
        if (num > 48.0)
        {
            return num;
        }
        return 48.0;
    }

    internal void EndPage()
    {
        content.ahkk();
        if (this.standalone)
        {
            content.ahki();
            return;
        }
        content.ahkk();
    }

    /// <summary>
    /// Opens a scope and writes the element's hyperlink, transform and clip path. No closing call
    /// is written here; CloseScope writes the ahkk.
    /// </summary>
    internal void WriteElement(DrawingElement element)
    {
        content.ahkj(spr3914.mxd(6950));
        if (element.Owner() != null)
        {
            WriteHyperlink(element.Owner());
            content.ahkq(spr3914.mxd(6996), FormatHyperlink(element.Owner()));
        }
        if (element.Source() != null)
        {
            // With a non-zero agyh component and a linear-gradient first child, a new matrix is
            // built and passed to element.Next. That matrix keeps every component except agyk,
            // which is shifted by the X of transform.agyp(agyh()).
            if (element.Source().agyh() != 0f)
            {
                ElementBase elementBase = element;
                if (elementBase.hve() > 0)
                {
                    GraphicsPath2 fillPath = elementBase[0] as GraphicsPath2;
                    if (fillPath != null && fillPath.hvp() is LinearGradientBrush2)
                    {
                        TransformMatrix transform = element.Source();
                        PointF offset = transform.agyp(transform.agyh());
                        element.Next(new TransformMatrix(transform.agyg(), transform.agyh(), transform.agyi(), transform.agyj(), transform.agyk() + offset.X, transform.agyl()));
                    }
                }
            }
            content.anrv(spr3914.mxd(6996), element.Source());
        }
        // When ClipHelper.anry returns false, the transform is already written but no clip path
        // follows.
        if (!ClipHelper.anry(element))
        {
            return;
        }
        if (element.__n4e07408562bedb8b60ce05c1() != null && element.__n4e07408562bedb8b60ce05c1().hvh().Count > 0)
        {
            ArrayList arrayList = element.__n4e07408562bedb8b60ce05c1().hvh();
            PathSegment3 firstSegment = (PathSegment3)arrayList[0];
            PointF pointF = firstSegment.StartPoint();
            // A first segment starting beyond 1e7 in either axis, for example at (2e7, 0), skips
            // the clip path entirely.
            if (Math.Abs(pointF.X) > 1E+07f)
            {
                return;
            }
            PointF pointF2 = firstSegment.StartPoint();
            if (Math.Abs(pointF2.Y) > 1E+07f)
            {
                return;
            }
        }
        if (IsRotated)
        {
            content.ahkq(spr3914.mxd(6996), new GraphicsPathWriter().RenderPath(element.__n4e07408562bedb8b60ce05c1(), true));
        }
        else
        {
            content.ahkq(spr3914.mxd(6996), new PathContentWriter().BuildPath(element.__n4e07408562bedb8b60ce05c1()));
        }
    }

    internal void CloseScope()
    {
        content.ahkk();
    }

    /// <summary>
    /// Stores whether PatternWriter started a pattern so FinishPattern can decide whether to close
    /// it.
    /// </summary>
    internal void ApplyPattern(GraphicsPath2 path)
    {
        patternActive = PatternWriter.alav(content, resources, path, IsRotated);
    }

    internal void FinishPattern()
    {
        if (patternActive)
        {
            PatternWriter.alav(content);
        }
    }

    /// <summary>
    /// Clips to the image's rectangle, built from adhm and adhp. If adhw is set, a masked copy is
    /// drawn first. The image is then drawn in an inner scope. The two closing ahkk calls end the
    /// inner scope and the one opened at the start.
    /// </summary>
    internal void WriteImageElement(ImageElement image)
    {
        content.ahkj(spr3914.mxd(6956));
        if (image.adhv() != null)
        {
            WriteHyperlink(image.adhv());
            content.ahkq(spr3914.mxd(6996), FormatHyperlink(image.adhv()));
        }
        GraphicsPath2 path = GraphicsPath2.hvq(new RectangleF(image.adhm(), image.adhp()));

        if (IsRotated)
        {
            content.ahkq(spr3914.mxd(6996), new GraphicsPathWriter().RenderPath(path, false));
        }
        else
        {
            content.ahkq(spr3914.mxd(6996), new PathContentWriter().BuildPath(path));
        }
        if (image.adhw() != null)
        {
            this.WriteMaskedImage(image);
        }
        content.ahkj(spr3914.mxd(7046));
        BrushWriter.WriteImage(content, resources, image.adhs(), image.adhu(), image.adhr(), WrapMode.Clamp, null);
        content.ahkk();
        content.ahkk();
    }

    internal void WriteTextElement(TextRun5 run)
    {
        // The run's text is taken through the stream and then encoded for the font family. The key
        // list is derived from the encoded text, so both depend on EncodeString.
        string text = content.ahkk(run.__ne5b861a6d8a966dfca7e7341());
        text = resources.EncodeString(run.hwm().Family(), text);
        string text2 = resources.FormatKeyList(run.hwm().Family(), text);
        // If encoding leaves no text, nothing is written for the run, not even the opening call.
        if (!CommonHelpers.IsNotEmpty(text))
        {
            return;
        }
        if (text.StartsWith(spr3914.mxd(6980)))
        {
            text = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 5), text);
        }
        content.ahkj(spr3914.mxd(6996));
        content.anrv(spr3914.mxd(6996), run.hwn().X);
        content.anrv(spr3914.mxd(6996), run.hwn().Y);
        content.ahkq(spr3914.mxd(6996), text);
        if (run.hxa() != null)
        {
            PercentStyleFormatter value2 = new PercentStyleFormatter(run.hxa());
            content.ahkq(spr3914.mxd(6996), value2.FormatPercentSummary(run.hwm().Size()));
        }
        if (run.hxb() != "")
        {
            content.ahkq(spr3914.mxd(6996), run.hxb());
        }
        if (CommonHelpers.IsNotEmpty(text2))
        {
            content.ahkq(spr3914.mxd(6996), text2);
        }
        // Colour falls back in order: hwo if its xza is false, then hwp, then ColorValue.xtq.
        ColorValue color;
        if (!run.hwo().xza())
        {
            color = run.hwo();
        }
        else if (!run.hwp().xza())
        {
            color = run.hwp();
        }
        else
        {
            color = ColorValue.xtq;
        }
        content.anrv(LanvoDex.Actions.PdfNamedAction.b("", 5), color);
        content.anrv(LanvoDex.Actions.PdfNamedAction.b("", 5), run.hwm().Size());
        string fontKey = resources.GetKey(run.hwm().Family());
        content.ahkq(LanvoDex.Actions.PdfNamedAction.b("", 5), fontKey);
        string decoration = GetFontDecoration(run.hwm());
        if (CommonHelpers.IsNotEmpty(decoration))
        {
            content.ahkq(LanvoDex.Actions.PdfNamedAction.b("", 5), decoration);
        }
        if (run.Source() != null)
        {
            content.anrv(spr3914.mxd(6996), run.Source());
        }
        if (run.__n4e07408562bedb8b60ce05c1() != null)
        {
            if (IsRotated)
            {
                GraphicsPathWriter value = new GraphicsPathWriter();
                content.ahkq(spr3914.mxd(6996), value.RenderPath(run.__n4e07408562bedb8b60ce05c1(), true));
            }
            else
            {
                PathContentWriter pathWriter = new PathContentWriter();
                content.ahkq(spr3914.mxd(6996), pathWriter.BuildPath(run.__n4e07408562bedb8b60ce05c1()));
            }
        }
        if (run.hww() != null)
        {
            this.WriteHyperlink(run.hww());
            content.ahkq(spr3914.mxd(6996), FormatHyperlink(run.hww()));
        }
        // Closes the scope opened by the ahkj call before the coordinates.
        content.ahkk();
    }

    /// <summary>
    /// Writes a standalone text item with X and Y formatted by NumberFormatter.anxh into one value,
    /// always with ColorValue.xyu, in a single opened and closed scope.
    /// </summary>
    internal void WriteTextAt(string text, PointF location)
    {
        string formatString = spr3914.mxd(7122);
        content.ahkj(spr3914.mxd(6996));
        content.ahkq(spr3914.mxd(7048), text);
        string value = string.Format(formatString, NumberFormatter.anxh(location.X), NumberFormatter.anxh(location.Y));
        content.ahkq(spr3914.mxd(7074), value);
        content.anrv(spr3914.mxd(7068), ColorValue.xyu);
        content.ahkk();
    }

    /// <summary>
    /// Strikeout and underline together give a combined value. A font with neither gives "", which
    /// WriteTextElement skips through IsNotEmpty.
    /// </summary>
    private static string GetFontDecoration(FontMetrics2 font)
    {
        if (font.IsStrikeout() && font.IsUnderlined())
        {
            return spr3914.mxd(7114);
        }
        if (font.IsStrikeout())
        {
            return spr3914.mxd(7108);
        }
        if (font.IsUnderlined())
        {
            return spr3914.mxd(7118);
        }
        return "";
    }

    /// <summary>
    /// External links are returned as their destination unchanged. Internal destinations go through
    /// resources.MakeUniqueName and are placed into a format string chosen by standalone.
    /// </summary>
    private string FormatHyperlink(PsHyperlink link)
    {
        if (!link.IsInternal())
        {
            return link.Destination();
        }
        string formatString;
        if (standalone)
        {
            formatString = spr3914.mxd(7270);
        }
        else
        {
            formatString = spr3914.mxd(7274);
        }
        return string.Format(formatString, resources.MakeUniqueName(link.Destination()));
    }

    /// <summary>
    /// Decodes the image bytes and applies a colour-key mask from adhw. The result is re-encoded as
    /// PNG in memory and written with the same adhu/adhr arguments as the unmasked image. The
    /// wrapper and stream are disposed before the closing ahkk.
    /// </summary>
    private void WriteMaskedImage(ImageElement image)
    {
        content.ahkj(spr3914.mxd(6986));
        using (ImageWrapper wrapper = new ImageWrapper(image.adhs()))
        {
            wrapper.ApplyColorKeyMask(image.adhw());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                wrapper.Save(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
                BrushWriter.WriteImage(content, resources, memoryStream.ToArray(), image.adhu(), image.adhr(), WrapMode.Clamp, null);
            }
        }
        content.ahkk();
    }

    private void WriteHyperlink(PsHyperlink link)
    {
    }
}
