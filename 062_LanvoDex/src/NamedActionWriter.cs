/*
 * Writes markup for a page and its contents through a writer object, opening and closing nested
 * elements for the page, canvases, state from action chains, images, glyph runs and anchors.
 * BeginPage opens the page, as a whole document when standalone and otherwise as an element, and
 * then an inner element that carries a 4/3 scale matrix. EndPage closes both, so each BeginPage
 * needs a matching EndPage after all content calls. BeginCanvas/EndCanvas and BeginState/EndState
 * pair the same way. isEnabled, set by the caller, picks the path builder for every geometry
 * attribute, and isStandalone changes both the page framing and the format of resource references.
 */
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using System.IO;
using LanvoDex;

internal class NamedActionWriter
{
    private readonly XpsConverterBase converter;
    /// <summary>
    /// Receives all output. It is supplied by the caller and never created here.
    /// </summary>
    private readonly sprự writer;
    /// <summary>
    /// Fixed at construction. It decides between StartDocument and StartElement in BeginPage and
    /// between EndDocument and EndElement in EndPage, and it picks the format string in
    /// GetResourceReference.
    /// </summary>
    private readonly bool isStandalone;
    /// <summary>
    /// Read on each call, so changing it between calls switches builders: PathWriter when true,
    /// PathWriter2 when false.
    /// </summary>
    internal bool isEnabled;
    private const double MinimumPageSize = 48d;
    private int pageIndex;
    /// <summary>
    /// A single flag, so only the result of the latest BeginState is remembered when EndState runs.
    /// </summary>
    private bool stateActive;

    internal NamedActionWriter(XpsConverterBase converter, sprự writer, bool standalone)
    {
        this.converter = converter;
        this.writer = writer;
        this.isStandalone = standalone;
    }

    internal void BeginPage(int pageNumber, float width, float height)
    {
        this.pageIndex = pageNumber;
        if (isStandalone)
        {
            writer.StartDocument(PdfNamedAction.DecryptString("Ώ", 15));
        }
        else
        {
            writer.StartElement(PdfNamedAction.DecryptString("ᜏ", 15));
        }
        // Standalone pages get two extra attributes right after the document starts; embedded
        // pages skip them.
        if (isStandalone)
        {
            writer.WriteAttribute(PdfNamedAction.DecryptString("Ύ", 15), PdfNamedAction.DecryptString("\x0601\x0619\x0604", 15));
            writer.WriteAttribute(PdfNamedAction.DecryptString("፬", 15), PdfNamedAction.DecryptString("", 15));
        }
        writer.WriteAttribute(PdfNamedAction.DecryptString("\u037a", 15), PdfNamedAction.DecryptString("", 15));
        // Width and height pass through ToPageSize, so neither can fall below 48.
        writer.ᜀ(PdfNamedAction.DecryptString("\u037f", 15), ToPageSize(width));
        writer.ᜀ(PdfNamedAction.DecryptString("ΐ", 15), ToPageSize(height));
        writer.WriteAttribute(PdfNamedAction.DecryptString("\u0381", 15), string.Format(PdfNamedAction.DecryptString("\u0382", 15), pageNumber));
        // The comment is written only when the converter's resource text is non-empty and the page
        // is standalone.
        if (sprᾘ.IsNotNullOrEmpty(converter.get_Resources().ᜀ()) && isStandalone)
        {
            writer.Writer().WriteComment(string.Format(PdfNamedAction.DecryptString("\u0388", 15), converter.get_Resources().ᜀ()));
        }
        writer.StartElement(PdfNamedAction.DecryptString("᜖", 15));
        TransformMatrix matrix = new TransformMatrix();
        // Prepending a 4/3 scale to an identity matrix scales both axes, so a content coordinate
        // of 72 becomes 96.
        matrix.ᜁ(1.3333334f, 1.3333334f, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        writer.ᜀ(PdfNamedAction.DecryptString("Α", 15), matrix);
    }

    /// <summary>
    /// Formats the value through FormatDouble and then clamps it to at least 48. For example, 30
    /// gives 48 and 100 gives 100. A NaN result also gives 48, because !(NaN &gt; 48) is true.
    /// </summary>
    private static double ToPageSize(float value)
    {
        double num = PdfValueFormatter.FormatDouble(value);
        if (!(num > 48d))
        {
            return 48d;
        }
        return num;
    }

    /// <summary>
    /// Mirrors BeginPage in reverse: first the inner scaled element closes, then the document
    /// (standalone) or the outer page element.
    /// </summary>
    internal void EndPage()
    {
        writer.EndElement();
        if (isStandalone)
        {
            writer.EndDocument();
            return;
        }
        writer.EndElement();
    }

    internal void BeginCanvas(DocumentNode node)
    {
        writer.StartElement(PdfNamedAction.DecryptString("ΒΨ", 0));
        if (node.GetSettings() != null)
        {
            this.PrepareResource(node.GetSettings());
            writer.WriteAttribute(PdfNamedAction.DecryptString("Ε", 0), GetResourceReference(node.GetSettings()));
        }
        if (TransformMatrix.ᜀ(node.GetParent(), (TransformMatrix)null))
        {
            // When lvq() of the transform is nonzero and the first child is a path styled with a
            // GradientBrush, the matrix is rebuilt. Its fifth constructor component is raised by
            // the X of the point from ᜁ(lvq()), and the rest are kept. SetParent stores the result
            // on the node, so the change outlasts this call.
            if (node.GetParent().lvq() != 0f)
            {
                ContentGroup group = node;
                if (group != null && group.GetCount() > 0)
                {
                    sprḖ firstPath = group.ᜀ(0) as sprḖ;
                    if (firstPath != null && firstPath.Style() is GradientBrush)
                    {
                        TransformMatrix matrix = node.GetParent();
                        PointF offset = matrix.ᜁ(matrix.lvq());
                        node.SetParent(new TransformMatrix(matrix.ᜐ(), matrix.lvq(), matrix.lvr(), matrix.ᜌ(), matrix.ᜊ() + offset.X, matrix.ᜍ()));
                    }
                }
            }
            writer.ᜀ(PdfNamedAction.DecryptString("Δ", 0), node.GetParent());
        }
        // Returning here leaves the canvas element open, so EndCanvas must still be called.
        if (!sprḤ.HasContent(node))
        {
            return;
        }
        // If the first figure's start point lies beyond 1e7 on either axis, the path attribute is
        // omitted. The element stays open for EndCanvas.
        if (node.GetHandle() != null && node.GetHandle().ᜊ().Count > 0)
        {
            ArrayList list = node.GetHandle().ᜊ();
            PathFigure2 figure = (PathFigure2)list[0];
            if (System.Math.Abs(figure.get_StartPoint().X) > 1E+07)
            {
                return;
            }
            if (System.Math.Abs(figure.get_StartPoint().Y) > 1E+07)
            {
                return;
            }
        }
        if (isEnabled)
        {
            PathWriter pathWriter = new PathWriter();
            writer.WriteAttribute(PdfNamedAction.DecryptString("Ζ", 0), pathWriter.BuildPath(node.GetHandle(), true));
        }
        else
        {
            PathWriter2 pathWriter2 = new PathWriter2();
            writer.WriteAttribute(PdfNamedAction.DecryptString("Ζ", 0), pathWriter2.BuildPath(node.GetHandle()));
        }
    }

    internal void EndCanvas()
    {
        writer.EndElement();
    }

    /// <summary>
    /// The result of WriteActionChain is kept so that EndState finishes the stream only when one
    /// was started.
    /// </summary>
    internal void BeginState(sprḖ path)
    {
        stateActive = PdfStateWriter.WriteActionChain(writer, converter, path, isEnabled);
    }

    internal void EndState()
    {
        if (stateActive)
        {
            PdfStateWriter.FinishStream(writer);
        }
    }

    /// <summary>
    /// Opens the element, adds an optional resource reference and an outline built from Location
    /// and Size. It then writes the filtered copy if Tag is set, followed by a nested element for
    /// the raw Data, and closes both elements.
    /// </summary>
    internal void WriteImage(ImageElement image)
    {
        writer.StartElement(PdfNamedAction.DecryptString("ᜆ", 10));
        if (image.Context() != null)
        {
            PrepareResource(image.Context());
            writer.WriteAttribute(PdfNamedAction.DecryptString("Ι", 10), GetResourceReference(image.Context()));
        }
        sprḖ outline = sprḖ.FromRectangleSegment(new System.Drawing.RectangleF(image.Location(), image.Size()));
        if (isEnabled)
        {
            PathWriter pathWriter = new PathWriter();
            // Unlike the canvas and glyph paths, the outline is passed false here.
            writer.WriteAttribute(PdfNamedAction.DecryptString("ᜊ", 10), pathWriter.BuildPath(outline, false));
        }
        else
        {
            PathWriter2 pathWriter2 = new PathWriter2();
            writer.WriteAttribute(PdfNamedAction.DecryptString("ᜊ", 10), pathWriter2.BuildPath(outline));
        }
        if (image.Tag() != null)
        {
            // The filtered image data is written before the nested element that holds the
            // unfiltered Data.
            this.WriteImageData(image);
        }
        writer.StartElement(PdfNamedAction.DecryptString("ᜌ", 10));
        sprᯱ.ᜀ(writer, converter, image.Data(), image.Parent(), image.Bounds(), WrapMode.Clamp, null);
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// The text is escaped, then encoded for the font program, and the index string is derived from
    /// the encoded text. If the encoded text is null or empty, the method returns before opening
    /// any element, so nothing is written.
    /// </summary>
    internal void WriteGlyphs(TextElement2 text)
    {
        string unicode = writer.EscapeText(text.__ndaa8f60f065c43639695d66b());
        unicode = converter.EncodeText(text.ᜑ().FontProgram(), unicode);
        string indices = converter.FormatText(text.ᜑ().FontProgram(), unicode);
        if (!sprᾘ.IsNotNullOrEmpty(unicode))
        {
            return;
        }
        if (unicode.StartsWith(PdfNamedAction.DecryptString("", 17)))
        {
            unicode = PdfNamedAction.DecryptString("", 17) + unicode;
        }
        writer.StartElement(PdfNamedAction.DecryptString("ᜎ", 17));
        writer.ᜀ(PdfNamedAction.DecryptString("", 17), text.ᜀ().X);
        writer.ᜀ(PdfNamedAction.DecryptString("", 17), text.ᜀ().Y);
        writer.WriteAttribute(PdfNamedAction.DecryptString("ᜌ", 17), unicode);
        if (text.ᜈ() != null)
        {
            // Written only when ᜈ() is non-null; the report is built with the font size.
            sprᴜ indexBuilder = new sprᴜ(text.ᜈ());
            writer.WriteAttribute(PdfNamedAction.DecryptString("\u177c", 17), indexBuilder.BuildReport(text.ᜑ().Size()));
        }
        if (text.ᜇ() != "")
        {
            writer.WriteAttribute(PdfNamedAction.DecryptString("ᜈ", 17), text.ᜇ());
        }
        if (sprᾘ.IsNotNullOrEmpty(indices))
        {
            writer.WriteAttribute(PdfNamedAction.DecryptString("", 17), indices);
        }
        // Color priority: dgf() if non-empty, else ᜍ() if non-empty. If both are empty,
        // PredefinedColor008 is used.
        ArgbColor fill;
        if (!text.dgf().IsEmpty())
        {
            fill = text.dgf();
        }
        else if (text.ᜍ().IsEmpty())
        {
            fill = ArgbColor.PredefinedColor008;
        }
        else
        {
            fill = text.ᜍ();
        }
        writer.ᜀ(PdfNamedAction.DecryptString("", 17), fill);
        writer.ᜀ(PdfNamedAction.DecryptString("ᜑ", 17), text.ᜑ().Size());
        // The font is referenced by the part name the converter gives for its font program.
        string value2 = converter.GetPartName(text.ᜑ().FontProgram());
        writer.WriteAttribute(PdfNamedAction.DecryptString("ᜒ", 17), value2);
        string value3 = GetStyleSimulations(text.ᜑ());
        if (sprᾘ.IsNotNullOrEmpty(value3))
        {
            writer.WriteAttribute(PdfNamedAction.DecryptString("ᜓ", 17), value3);
        }
        if (TransformMatrix.ᜀ(text.ᜃ(), (TransformMatrix)null))
        {
            writer.ᜀ(PdfNamedAction.DecryptString("ᜏ", 17), text.ᜃ());
        }
        if (text.ᜐ() != null)
        {
            if (isEnabled)
            {
                PathWriter pathWriter = new PathWriter();
                writer.WriteAttribute(PdfNamedAction.DecryptString("ᜈ", 17), pathWriter.BuildPath(text.ᜐ(), true));
            }
            else
            {
                PathWriter2 pathWriter2 = new PathWriter2();
                writer.WriteAttribute(PdfNamedAction.DecryptString("ᜈ", 17), pathWriter2.BuildPath(text.ᜐ()));
            }
        }
        if (text.ᜆ() != null)
        {
            this.PrepareResource(text.ᜆ());
            writer.WriteAttribute(PdfNamedAction.DecryptString("ᜈ", 17), GetResourceReference(text.ᜆ()));
        }
        writer.EndElement();
    }

    /// <summary>
    /// X and Y are formatted with round-trip invariant formatting into one attribute, and the color
    /// is always PredefinedColor142.
    /// </summary>
    internal void WriteAnchor(string name, System.Drawing.PointF location)
    {
        writer.StartElement(PdfNamedAction.DecryptString("ᜍ", 15));
        writer.WriteAttribute(PdfNamedAction.DecryptString("ᜎ", 15), name);
        string text = string.Format(PdfNamedAction.DecryptString("ᜏ", 15), InvariantConvert.FormatFloatWithRoundTrip(location.X), InvariantConvert.FormatFloatWithRoundTrip(location.Y));
        writer.WriteAttribute(PdfNamedAction.DecryptString("Κ", 15), text);
        writer.ᜀ(PdfNamedAction.DecryptString("ᜑ", 15), ArgbColor.PredefinedColor142);
        writer.EndElement();
    }

    /// <summary>
    /// Four cases: bold and italic, bold only and italic only each return their own string. Neither
    /// returns an empty string, which the caller then skips.
    /// </summary>
    private static string GetStyleSimulations(ScaledFont font)
    {
        if (font.SyntheticBold())
        {
            if (font.SyntheticItalic())
            {
                return PdfNamedAction.DecryptString("᜔ᜎ", 15);
            }
            return PdfNamedAction.DecryptString("᜕ᜉ", 15);
        }
        if (font.SyntheticItalic())
        {
            return PdfNamedAction.DecryptString("᜔ᜍ", 15);
        }
        return "";
    }

    /// <summary>
    /// When resource.ᜀ() is false, ᜂ() is returned unchanged. Otherwise ᜂ() passes through
    /// GenerateUniqueName and into a format that depends on isStandalone.
    /// </summary>
    private string GetResourceReference(spr᩸ resource)
    {
        if (!resource.ᜀ())
        {
            return resource.ᜂ();
        }
        string format = isStandalone
            ? PdfNamedAction.DecryptString("᜗", 13)
            : PdfNamedAction.DecryptString("᜕", 13);
        return string.Format(format, converter.GenerateUniqueName(resource.ᜂ()));
    }

    /// <summary>
    /// Loads Data into a bitmap, applies the Tag filter, saves it as PNG into memory and passes
    /// those bytes on. Both using blocks dispose their objects even if a step throws.
    /// </summary>
    private void WriteImageData(ImageElement image)
    {
        writer.StartElement(PdfNamedAction.DecryptString("᜘", 0));
        using (sprḿ bitmap = new sprḿ(image.Data()))
        {
            bitmap.ApplyColorFilter(image.Tag());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.SaveToStream(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
                sprᯱ.ᜀ(writer, converter, memoryStream.ToArray(), image.Parent(), image.Bounds(), WrapMode.Clamp, null);
            }
        }
        writer.EndElement();
    }

    private void PrepareResource(spr᩸ resource)
    {
    }
}
