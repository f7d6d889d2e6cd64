/*
 * Writes page content into a ContentStream3: a section header with a size and scale, then drawn
 * elements, embedded images, text annotations and named destinations, each as a block of stream
 * calls built from keyed strings. Callers must keep the call order. WriteGraphicsState must come
 * before the content and EndSection after it. Each WriteElement must be followed by EndGroup, and
 * ApplyFill by FlushPending. The isPattern flag set at construction changes which opening and
 * closing calls a section uses and how a bounds name is formatted, while IsDetailed picks
 * ActionSerializer over NameBuilder for every path or rectangle written.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;

internal class PageContentWriter
{
    /// <summary>
    /// Lower limit for the section's width and height after MathUtil.agkw.
    /// </summary>
    private const double MinimumSize = 48d;
    private readonly DocumentContext context;
    private readonly ContentStream3 stream;
    private readonly bool isPattern;
    /// <summary>
    /// When true, paths and rectangles are written through ActionSerializer.liy; otherwise through
    /// NameBuilder.amqg.
    /// </summary>
    internal bool IsDetailed;
    private int index;
    /// <summary>
    /// Set by ApplyFill and read by FlushPending, so FinishWriting runs only if WriteAction
    /// reported that it wrote something.
    /// </summary>
    private bool stateWritten;
    internal PageContentWriter(DocumentContext context, ContentStream3 stream, bool isPattern)
    {
        this.context = context;
        this.stream = stream;
        this.isPattern = isPattern;
    }
    internal void WriteGraphicsState(int index, float width, float height)
    {
        int key = 16;
        this.index = index;
        // A pattern opens with alaq and a page with alas. EndSection undoes this with alar or
        // alat, so both methods must test isPattern the same way.
        if (isPattern)
        {
            stream.alaq(PdfNamedAction.b("", key));
        }
        else
        {
            stream.alas(PdfNamedAction.b("", key));
        }
        if (isPattern)
        {
            // Only pattern sections get these two extra entries before the shared ones.
            stream.alaz(PdfNamedAction.b("\u0999\u09a6\u099b\u09b6\u09c3\u099d\u09ab\u099e\u09ae\u099c\u09a8\u099f\u09b6\u09a2\u099c\u09ad\u09be\u09b7", key), PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5", key));
            stream.alaz(PdfNamedAction.b("\u099f\u09a6\u099d\u098f\u099f", key), PdfNamedAction.b("\u099f\u099a\u099f\u098c\u099c\u099a\u099a", key));
        }
        stream.alaz(PdfNamedAction.b("\u09a7\u099d\u09b1\u099f\u09aa\u09b1\u0985\u0988", key), PdfNamedAction.b("\u0985\u099f\u09ac\u099b\u09c4\u099b", key));
        // Width and height go through ClampMinimum, so a section is never written smaller than 48
        // on either axis.
        stream.asgh(PdfNamedAction.b("\u0987\u0998\u09a1\u09a9\u09b1\u0987", key), ClampMinimum(width));
        stream.asgh(PdfNamedAction.b("\u0987\u0998\u09a1\u09a9\u09b1\u0987", key), ClampMinimum(height));
        // The section index is formatted into this value, so each index gives its own entry.
        stream.alaz(PdfNamedAction.b("\u0999\u09a6\u099b\u09b6\u09c3\u099d\u09ab\u099e\u09ae\u099c\u09a8\u099f\u09b6\u09a2\u09aa\u09a5\u09a2\u09a8\u09ad\u09b1\u0986\u099b\u09ae", key), string.Format(PdfNamedAction.b("\u09b7\u09b3\u09aa\u09b7\u099c\u09b6\u09b0\u09be\u0988\u09b6\u09b3\u09c5\u09b7", key), index));
        // The comment is written only for patterns, and only when StreamUtil.aawx accepts the
        // value from context.xyy().asys().
        if (StreamUtil.aawx(context.xyy().asys()) && isPattern)
        {
            stream.alap().WriteComment(string.Format(PdfNamedAction.b("", key), context.xyy().asys()));
        }
        // This second alas leaves one more call open, which EndSection's first alat takes care of.
        stream.alas(PdfNamedAction.b("", key));
        TransformMatrix matrix = new TransformMatrix();
        // Both axes get the same factor, 1.3333334 (about 4/3), through a fresh TransformMatrix.
        matrix.akox(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
        stream.asgh(PdfNamedAction.b("", key), matrix);
    }
    /// <summary>
    /// Calculates max(value, 48).
    /// </summary>
    private static double ClampMinimum(float value)
    {
        // The limit applies to the value returned by MathUtil.agkw, not to the raw float. If agkw
        // gives 30, the result is 48; if it gives 100, the result is 100.
        double a = MathUtil.agkw((double)value);
        if (a > MinimumSize)
        {
            return a;
        }

        return MinimumSize;
    }
    internal void EndSection()
    {
        // This alat matches the second alas in WriteGraphicsState. The call after it matches the
        // first, pattern-specific opening.
        stream.alat();
        if (isPattern)
        {
            stream.alar();
        }
        else
        {
            stream.alat();
        }
    }
    internal void WriteElement(GraphicItemNode node)
    {
        int key = 13;
        // This call is not matched here: the caller must call EndGroup afterwards, even when the
        // method returns early.
        stream.alas(PdfNamedAction.b("\u09a7\u099d\u09b1\u099fAe", key));
        if (node.Bounds() != null)
        {
            // The bounds entry is written before the transform and the path, so the path is still
            // written after it if the later checks pass.
            PrepareBounds(node.Bounds());
            stream.alaz(PdfNamedAction.b("\u0994\u0998\u099b\u09a7\u09ad\u09b6\u0985\u09a1\u09af\u0983\u0985\u099b", key), ResolveName(node.Bounds()));
        }
        if (TransformMatrix.akov(node.Transform(), null))
        {
            // The matrix is rebuilt only when akop() is nonzero and the first child is an
            // ActionSource whose ihr() is a DestinationAction.
            if (node.Transform().akop() != 0f && node != null)
            {
                GraphicItem item = node;
                if (item != null && item.ihg() > 0 && item.ihf(0) is ActionSource)
                {
                    ActionSource source = item.ihf(0) as ActionSource;
                    if (source.ihr() is DestinationAction)
                    {
                        TransformMatrix matrix = node.Transform();
                        PointF a = matrix.akox(matrix.akop());
                        // The new matrix keeps every component except the fifth. That one is moved
                        // by the X of the point that akox returns for akop(). The node keeps this
                        // matrix, so the call changes it for later callers too.
                        node.ahyq(new TransformMatrix(matrix.akoo(), matrix.akop(), matrix.akoq(), matrix.akor(), matrix.akos() + a.X, matrix.akot()));
                    }
                }
            }
            stream.asgh(PdfNamedAction.b("\u0985\u09a1\u099d\u0994\u0999\u099a", key), node.Transform());
        }
        // If ShapeCheck rejects the node, the transform is still written but the path is left out.
        if (!ShapeCheck.asgk((DrawElement)node))
        {
            return;
        }
        if (node.__n4e07408562bedb8b60ce05c1() != null && node.__n4e07408562bedb8b60ce05c1().ihj().Count > 0)
        {
            ArrayList items = node.__n4e07408562bedb8b60ce05c1().ihj();
            PathBuilder pathBuilder = (PathBuilder)items[0];
            PointF start = pathBuilder.ntm();
            // A path whose first start point has X or Y beyond ±1E+07 is skipped. For example, a
            // start at (2E+07, 0) returns here and no path entry is written.
            if (System.Math.Abs(start.X) > 1E+07f)
            {
                return;
            }
            PointF start2 = pathBuilder.ntm();
            if (System.Math.Abs(start2.Y) > 1E+07f)
            {
                return;
            }
        }
        if (IsDetailed)
        {
            // In detailed mode the path is serialized with liy(…, true). Otherwise it is written
            // under the same key that the bounds entry uses.
            stream.alaz(PdfNamedAction.b("\u0998\u09a7\u09ad\u09cc\u0987\u0999\u099d\u099d\u09ad\u0985", key), new ActionSerializer().liy(node.__n4e07408562bedb8b60ce05c1(), true));
            return;
        }
        stream.alaz(PdfNamedAction.b("\u0994\u0998\u099b\u09a7\u09ad\u09b6\u0985\u09a1\u09af\u0983\u0985\u099b", key), new NameBuilder().amqg(node.__n4e07408562bedb8b60ce05c1()));
    }
    internal void EndGroup()
    {
        stream.alat();
    }
    internal void ApplyFill(ActionSource source)
    {
        // The result of WriteAction is kept so that FlushPending only finishes writing that
        // actually began.
        stateWritten = ActionWriter.WriteAction(stream, context, source, IsDetailed);
    }
    internal void FlushPending()
    {
        if (stateWritten)
        {
            ActionWriter.FinishWriting(stream);
        }
    }
    internal void WriteDrawing(EmbeddedImage drawing)
    {
        int key = 12;
        // Two alas calls are opened in this method and closed by the two alat calls at its end.
        // WriteBitmap's own pair sits between them.
        stream.alas(PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5\u0993\u098f\u09ad\u09ab", key));
        ActionSource spr = null;
        if (drawing.agml() != null)
        {
            PrepareBounds(drawing.agml());
            stream.alaz(PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5\u0993\u098f\u09ad\u09ab", key), ResolveName(drawing.agml()));
        }
        // The rectangle is built from agmb() and agmf(). Both writing modes serialize it with
        // liy(…, false) or amqg.
        spr = ActionSource.ihs(new RectangleF(drawing.agmb(), drawing.agmf()));
        if (IsDetailed)
        {
            stream.alaz(PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5\u0993\u098f\u09ad\u09ab", key), new ActionSerializer().liy(spr, false));
        }
        else
        {
            stream.alaz(PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5\u0993\u098f\u09ad\u09ab", key), new NameBuilder().amqg(spr));
        }
        // The bitmap block is written only when agmm() is set. The image data from agmi() below is
        // written either way.
        if (drawing.agmm() != null)
        {
            WriteBitmap(drawing);
        }
        stream.alas(PdfNamedAction.b("\u0985\u09a6\u09ba\u0982\u0067\u0067\u09a7", key));
        // The image bytes from agmi() go to ActionHelper.aedn with WrapMode.Clamp.
        ActionHelper.aedn(stream, context, drawing.agmi(), drawing.agmk(), drawing.agmh(), WrapMode.Clamp, null);
        stream.alat();
        stream.alat();
    }
    internal void WriteAnnotation(AnnotationItem annotation)
    {
        int key = 3;
        string text = stream.alba(annotation.__n6affdae3b3c1aa6aa7689e9b());
        // text2 is derived from the text after context.xyz has run, not from the raw value
        // returned by alba.
        text = context.xyz(annotation.iiq().yht(), text);
        string text2 = context.__n6b86b273ff34fce19d6b804e(annotation.iiq().yht(), text);
        // If aawx rejects the resolved text, the method returns before any stream call, so the
        // annotation leaves nothing behind.
        if (!StreamUtil.aawx(text))
        {
            return;
        }
        if (text.StartsWith(PdfNamedAction.b("", key)))
        {
            text = string.Concat(PdfNamedAction.b("", key), text);
        }
        stream.alas(PdfNamedAction.b("", key));
        stream.asgh(PdfNamedAction.b("\u0999\u09a6\u09a0\u09b1\u0999\u099a\u09a3\u099f\u09ad\u09b6\u0999", key), annotation.iir().X);
        stream.asgh(PdfNamedAction.b("", key), annotation.iir().Y);
        stream.alaz(PdfNamedAction.b("\u09a5\u09a2\u09a8\u099b`Ldf", key), text, false);
        if (annotation.ijf() != null)
        {
            LinkEncoder linkEncoder = new LinkEncoder(annotation.ijf());
            stream.alaz(PdfNamedAction.b("", key), linkEncoder.nsd(annotation.iiq().yib(), annotation.__n6affdae3b3c1aa6aa7689e9b()));
        }
        if (annotation.ijh() != "")
        {
            stream.alaz(PdfNamedAction.b("", key), annotation.ijh());
        }
        if (StreamUtil.aawx(text2))
        {
            stream.alaz(PdfNamedAction.b("", key), text2);
        }
        ArgbColor color;
        // The color comes from iis() unless iis() passes aaov(). It then falls back to iit(), or
        // to ArgbColor.aajl if iit() passes aaov() as well.
        if (!annotation.iis().aaov())
        {
            color = annotation.iis();
        }
        else if (annotation.iit().aaov())
        {
            color = ArgbColor.aajl;
        }
        else
        {
            color = annotation.iit();
        }
        stream.asgh(PdfNamedAction.b("\u0994\u0998\u099b\u09a7\u09ad\u09b6\u0985\u09a1\u099e\u09aa\u099e\u09ad\u099d\u09b1\u0994", key), color);
        stream.asgh(PdfNamedAction.b("", key), annotation.iiq().yib());
        string fontName = context.xyz(annotation.iiq().yht());
        stream.alaz(PdfNamedAction.b("", key), fontName, false);
        // The style string is written only when aawx accepts it. When the font has neither yhz()
        // nor yhy(), GetStyleName returns "".
        string styleName = GetStyleName(annotation.iiq());
        if (StreamUtil.aawx(styleName))
        {
            stream.alaz(PdfNamedAction.b("", key), styleName, false);
        }
        if (TransformMatrix.akov(annotation.__nd4735e3a265e16eee03f5971(), null))
        {
            stream.asgh(PdfNamedAction.b("", key), annotation.__nd4735e3a265e16eee03f5971());
        }
        if (annotation.__n4e07408562bedb8b60ce05c1() != null)
        {
            // The path is written the same way as in WriteElement, but with the extra false
            // argument to alaz.
            if (IsDetailed)
            {
                stream.alaz(PdfNamedAction.b("", key), new ActionSerializer().liy(annotation.__n4e07408562bedb8b60ce05c1(), true), false);
            }
            else
            {
                stream.alaz(PdfNamedAction.b("", key), new NameBuilder().amqg(annotation.__n4e07408562bedb8b60ce05c1()), false);
            }
        }
        if (annotation.ija() != null)
        {
            PrepareBounds(annotation.ija());
            stream.alaz(PdfNamedAction.b("\u0999\u0993\u0994\u0985\u0990\u0993", key), ResolveName(annotation.ija()), false);
        }
        stream.alat();
    }
    /// <summary>
    /// Writes a named destination at a specified location.
    /// </summary>
    /// <param name="name">Destination name.</param>
    /// <param name="location">Shift vector.</param>
    internal void WriteDestination(string name, PointF location)
    {
        int key = 14;
        stream.alas(PdfNamedAction.b("ciak\u0998\u09a7\u09ad\u09cc\u0987\u0999\u09a6\u099b", key));
        stream.alaz(PdfNamedAction.b(" ciak\u0998\u09a7\u09ad\u09cc\u09ad\u09be\u09b7", key), name);
        // Both coordinates are formatted with NumberFormatter.asna and combined into one string
        // value.
        string value = string.Format(PdfNamedAction.b("_eajnTRWOOAu4670", key), NumberFormatter.asna(location.X), NumberFormatter.asna(location.Y));
        stream.alaz(PdfNamedAction.b("\u0987\u0998\u09a1\u099d\u09a7\u099d\u09b1\u0983\u0987\u098chll", key), value);
        stream.asgh(PdfNamedAction.b("\u0997\u099f\u09a1\u099f\u09b6\u098a\u09b5\u0999\u099a\u09a3\u09a7\u09ad\u09a0", key), ArgbColor.aaop);
        stream.alat();
    }
    private static string GetStyleName(CachedFont font)
    {
        int key = 11;
        // Both flags are tested first, because the single-flag branches below would otherwise
        // catch the combined case.
        if (font.yhz() && font.yhy())
        {
            return PdfNamedAction.b("\u0987\u0998\u09a1\u09a9\u09b1\u0987", key);
        }
        if (font.yhz())
        {
            return PdfNamedAction.b("\u0997\u099f\u09aa\u09aa\u099c\u09ad\u09b6", key);
        }
        if (font.yhy())
        {
            return PdfNamedAction.b("\u0999\u09a6\u099b\u09a1\u09af\u0983", key);
        }
        return "";
    }
    private string ResolveName(ItemBounds bounds)
    {
        int key = 18;
        // When the bounds flag is set, the name comes from a context lookup of vuu(), in a format
        // chosen by isPattern. Otherwise vuu() is returned as it is.
        if (bounds.__n454f63ac30c8322997ef025e())
        {
            if (!isPattern)
            {
                return string.Format(PdfNamedAction.b("_ii Do Q _WTW", key), context.__n6b86b273ff34fce19d6b804e(bounds.vuu()));
            }
            return string.Format(PdfNamedAction.b("\u099a\u099b\u09a0\u099a\u09a8\u099f\u09ad\u09b6\u099az eh:WT", key), context.__n6b86b273ff34fce19d6b804e(bounds.vuu()));
        }
        return bounds.vuu();
    }
    private void WriteBitmap(EmbeddedImage drawing)
    {
        int key = 13;
        stream.alas(PdfNamedAction.b("\u0997\u09a1\u09a7\u0997\u099f\u09bc\u09ad", key));
        // The canvas is built from agmi() and draws agmm(). The using blocks dispose the canvas
        // and the memory stream only after aedn has taken the bytes.
        using (BitmapCanvas bitmapCanvas = new BitmapCanvas(drawing.agmi()))
        {
            bitmapCanvas.akmz(drawing.agmm());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The canvas is encoded as PNG into memory. ToArray then copies the finished bytes
                // for aedn.
                bitmapCanvas.akmz(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
                ActionHelper.aedn(stream, context, memoryStream.ToArray(), drawing.agmk(), drawing.agmh(), WrapMode.Clamp, null);
            }
        }
        stream.alat();
    }
    private void PrepareBounds(ItemBounds bounds)
    {
    }
}
