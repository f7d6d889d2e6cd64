/*
 * Writes pen styles and images into a PDF content stream through the ContentWriter held in ncr.
 * WritePenProperties emits, in order, the stroke paint, line width, cap, join, optional miter
 * limit and, for non-solid pens, a dash array. The array is taken from fixed unit patterns or the
 * pen's custom one and is scaled by the pen width. Each DrawImageObject overload brackets its
 * output between the context's aaga(ncr) and aafz(ncr) calls, sets a matrix that maps the unit
 * square onto the target rectangle, and paints the image in one of two ways. The bitmap and JPEG
 * helpers only wrap their input and forward to it.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.Actions;

#endregion

internal partial class PdfPathRenderer
{
    private readonly DocumentContext context;

    private readonly PdfActionFactory actionFactory;

    /// <summary>
    /// Unit dash patterns in multiples of the pen width, entries alternating dash and gap;
    /// GetDashPattern clones them before scaling, so they are never changed.
    /// </summary>
    private static readonly float[] SolidPattern;

    private static readonly float[] DashPattern;

    private static readonly float[] DotPattern;

    private static readonly float[] DashDotPattern;

    private static readonly float[] DashDotDotPattern;

    static PdfPathRenderer()
    {
        SolidPattern = new float[0];
        DashPattern = new float[] { 3f, 1f };
        DotPattern = new float[] { 1f, 1f };
        DashDotPattern = new float[] { 3f, 1f, 1f, 1f };
        DashDotDotPattern = new float[] { 3f, 1f, 1f, 1f, 1f, 1f };
    }

    private PdfPathRenderer()
    {
    }

    internal PdfPathRenderer(DocumentContext context, PdfActionFactory actionFactory, ContentWriter writer)
    {
        this.context = context;
        this.actionFactory = actionFactory;
        ncr = writer;
    }

    internal void WritePen(DestinationInfo pen)
    {
        WritePenProperties(pen, false);
    }

    internal void WritePenProperties(DestinationInfo pen, bool useColorObject)
    {
        // A non-zero wgb or a true useColorObject routes the paint through WriteNamedObject;
        // otherwise the paint from wgl() is written directly.
        if (pen.wgb != 0 || useColorObject)
        {
            WriteNamedObject(pen.wgm(), true);
        }
        else
        {
            context.anwv().aaga(pen.wgl(), true, ncr);
        }

        context.anwv().aaga(pen.wgf(), ncr);
        // The cap and join codes 0, 1 and 2 follow the PDF line cap and line join numbering.
        int lineCap = GetLineCapStyle(pen);
        context.anwv().aagb(lineCap, ncr);
        int lineJoin = GetLineJoinStyle(pen);
        context.anwv().aaga(lineJoin, ncr);

        // The miter limit from wgn() is written only for MiterClipped joins.
        if (pen.wgk() == LineJoin.MiterClipped)
        {
            context.anwv().aagc(pen.wgn(), ncr);
        }

        if (pen.wgp() == DashStyle.Solid)
        {
            return;
        }

        bool adjustForCaps;
        // With a non-zero line cap, dashes are always adjusted for caps. With cap 0, the dash cap
        // is written through the same call as the line cap, and the adjustment applies only when
        // that dash cap is round.
        if (lineCap != 0)
        {
            adjustForCaps = true;
        }
        else
        {
            int dashCap = GetDashCapStyle(pen);
            context.anwv().aagb(dashCap, ncr);
            adjustForCaps = dashCap != 0;
        }

        float[] pattern = GetDashPattern(pen, adjustForCaps);
        // The scaled array is written with the pen's wgh() value as its second argument.
        context.anwv().aaga(pattern, pen.wgh(), ncr);
    }

    internal void WriteNamedObject(AnnotationInfo item, bool isStroke)
    {
        // A PaintedElement is written straight from its xxa().ydk() value. A shading or pattern is
        // registered with actionFactory, and its nbb() name is written between strings chosen by
        // isStroke. Any other item writes nothing.
        PaintedElement element = (object)item as PaintedElement;
        if (element != null)
        {
            context.anwv().aaga(element.xxa().ydk(), isStroke, ncr);
            return;
        }

        ShadingObject shading = (object)item as ShadingObject;
        PatternObject pattern = (object)item as PatternObject;
        if (pattern == null && shading == null)
        {
            return;
        }

        ActionTarget target = actionFactory.nbx(item);
        context.anwv().aaga(PdfNamePair.GetEmptyPair(), isStroke, ncr);
        ncr.nbk(PdfNamedAction.b("誒랣뇜룞Ꚃꔈ잆뺌뢎蚐嚒ಔ㡖䩘ᩚ㙜猞煠㑢㩤祦♨絪ث༬཮ﹰّ頲퉴Ḷସ᩺ÆĈʎ̐Κο仲忴", 13), target.nbb(),
            isStroke ? PdfNamedAction.b("", 13) : PdfNamedAction.b("", 13));
    }

    internal void DrawBitmap(System.Drawing.Bitmap bitmap, System.Drawing.PointF location, System.Drawing.SizeF size)
    {
        DrawImageObject(new BitmapImageSource(bitmap), location, size);
    }

    internal void DrawJpegBytes(byte[] data, System.Drawing.PointF location, System.Drawing.SizeF size)
    {
        // The bytes are decoded only to learn the pixel size; the stream is disposed in finally
        // even if decoding throws. JpegImageSource keeps the original bytes.
        MemoryStream memoryStream = new MemoryStream(data);
        System.Drawing.Size imageSize;
        try
        {
            System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        finally
        {
            if (memoryStream != null)
                ((IDisposable) memoryStream).Dispose();
        }

        JpegImageSource source = new JpegImageSource(data, imageSize);
        // The context's compression is set to Jpeg before drawing.
        context.anwp().ajxd(PdfImageCompressionCore.Jpeg);
        DrawImageObject(source, location, size);
    }

    internal void DrawJpegBytes(byte[] data, System.Drawing.PointF location, System.Drawing.SizeF size, long imageKey)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        System.Drawing.Size imageSize;
        try
        {
            System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
            imageSize = image.Size;
        }
        finally
        {
            if (memoryStream != null)
                ((IDisposable) memoryStream).Dispose();
        }

        JpegImageSource source = new JpegImageSource(data, imageSize);
        context.anwp().ajxd(PdfImageCompressionCore.Jpeg);
        DrawImageObject(source, location, size, imageKey);
    }

    internal void DrawBitmap(System.Drawing.Bitmap bitmap, System.Drawing.PointF location, System.Drawing.SizeF size, long imageKey)
    {
        DrawImageObject(new BitmapImageSource(bitmap), location, size, imageKey);
    }

    internal void DrawImageObject(IImageSource image, System.Drawing.PointF location, System.Drawing.SizeF size)
    {
        context.anwv().aaga(ncr);
        // The matrix flips y and places the unit square. Example: location (10,20) and size
        // (100,50) give a=100, d=−50, e=10, f=70, so unit point (0,0) lands at (10,70) and (0,1)
        // at (10,20).
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(size.Width, 0.0f, 0.0f, -size.Height, location.X, location.Y + size.Height);
        context.anwv().aaga(matrix, ncr);

        // If either check holds, the image goes through actionFactory.nbw and the content writes
        // the returned helper's nbb(); otherwise PdfContentHelper writes the image straight into
        // ncr.
        if (!image.__nd4735e3a265e16eee03f5971() || image.__ne7f6c011776e8db7cd330b54() == PdfNamePair.GetFourthPair())
        {
            PdfContentHelper helper = actionFactory.nbw(image);
            ncr.nbk(PdfNamedAction.b("", 1), helper.nbb());
        }
        else
        {
            PdfContentHelper.__nb17ef6d19c7a5b1ee83b907c(ncr, image);
        }

        context.anwv().aafz(ncr);
    }

    internal void DrawImageObject(IImageSource image, System.Drawing.PointF location, System.Drawing.SizeF size, long imageKey)
    {
        context.anwv().aaga(ncr);
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(size.Width, 0.0f, 0.0f, -size.Height, location.X, location.Y + size.Height);
        context.anwv().aaga(matrix, ncr);

        if (!image.__nd4735e3a265e16eee03f5971() || image.__ne7f6c011776e8db7cd330b54() == PdfNamePair.GetFourthPair())
        {
            // Same as the overload without a key, except that imageKey is passed on to nbw.
            PdfContentHelper helper = actionFactory.nbw(image, imageKey);
            ncr.nbk(PdfNamedAction.b("", 1), helper.nbb());
        }
        else
        {
            PdfContentHelper.__nb17ef6d19c7a5b1ee83b907c(ncr, image);
        }

        context.anwv().aafz(ncr);
    }

    private static int GetLineCapStyle(DestinationInfo pen)
    {
        // The start cap wgi() takes precedence over the end cap wgj(): start Flat with end Round
        // gives 1. Only Square and Round map; every other cap gives 0.
        switch (pen.wgi())
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }

        switch (pen.wgj())
        {
            case LineCap.Square:
                return 2;
            case LineCap.Round:
                return 1;
        }

        return 0;
    }

    private static int GetLineJoinStyle(DestinationInfo pen)
    {
        switch (pen.wgk())
        {
            case LineJoin.Bevel:
                return 2;
            case LineJoin.Round:
                return 1;
            default:
                return 0;
        }
    }

    private static int GetDashCapStyle(DestinationInfo pen)
    {
        return pen.wgo() != DashCap.Round ? 0 : 1;
    }

    private static float[] GetDashPattern(DestinationInfo pen, bool adjustForCaps)
    {
        float[] pattern;
        switch (pen.wgp())
        {
            case DashStyle.Solid:
                pattern = SolidPattern;
                break;
            case DashStyle.Dash:
                pattern = DashPattern;
                break;
            case DashStyle.Dot:
                pattern = DotPattern;
                break;
            case DashStyle.DashDot:
                pattern = DashDotPattern;
                break;
            case DashStyle.DashDotDot:
                pattern = DashDotDotPattern;
                break;
            // Custom patterns come from the pen's wgq(); an unlisted style throws.
            case DashStyle.Custom:
                pattern = pen.wgq();
                break;
            default:
                throw new Exception(PdfNamedAction.b("", 11));
        }

        // Cloning keeps the shared statics and the pen's own array unscaled.
        pattern = pattern.Clone() as float[];
        ScaleDashPattern(pen, pattern, adjustForCaps);
        return pattern;
    }

    private static void ScaleDashPattern(DestinationInfo pen, float[] pattern, bool adjustForCaps)
    {
        // Widths below 1 are raised to 1, so thin pens keep unit-length patterns.
        float width = Math.Max(pen.wgf(), 1f);
        for (int index = 0; index < pattern.Length; index++)
        {
            // Entries where yle(index) is false are shortened by one unit when adjusting for caps,
            // and the others are lengthened by one. Example with width 2: an entry of 3 becomes
            // (3−1)×2 = 4 in the first branch and (3+1)×2 = 8 in the second; an entry of 1 in the
            // first branch becomes 0.
            if (!FileHelper.yle((long) index))
            {
                float dash = pattern[index];
                if (adjustForCaps)
                    dash--;
                pattern[index] = dash * width;
            }
            else
            {
                float gap = pattern[index];
                if (adjustForCaps)
                    gap++;
                pattern[index] = gap * width;
            }
        }
    }
}
