/*
 * Wraps an spr5377 writer in a fluent builder. Each Append-style method writes through writer.anqr
 * or anqs and returns the builder so calls can be chained. Complete writes a closing piece and
 * hands back the writer rather than the builder, so it has to come last in a chain. The fixed text
 * pieces come from PdfNamedAction.b applied to a Geometry.b lookup, and each method passes its own
 * local key number.
 */
using LanvoDex.Actions;

internal class ContentBuilder
{
    private spr5377 writer;

    public ContentBuilder(spr5377 writer)
    {
        this.writer = writer;
    }

    public ContentBuilder Append(string text)
    {
        writer.anqr(text);
        return this;
    }

    public ContentBuilder AppendFormat(string format, params object[] args)
    {
        writer.anqs(format, args);
        return this;
    }

    public ContentBuilder AppendLine()
    {
        int num = 13;
        writer.anqs(true);
        Append(PdfNamedAction.b(Geometry.b(42779), num));
        return this;
    }

    public spr5377 Complete()
    {
        // The closing piece is written before the wrapped writer is returned.
        int num = 19;
        Append(PdfNamedAction.b(Geometry.b(42773), num));
        return writer;
    }

    /// <summary>
    /// The color goes through writer.anqs and sits between two fixed pieces. AppendLine(color) has
    /// the same shape with different pieces.
    /// </summary>
    public ContentBuilder Append(ArgbColor color)
    {
        int num = 15;
        writer.anqr(PdfNamedAction.b(Geometry.b(42769), num)).anqs(color).anqr(PdfNamedAction.b(Geometry.b(42785), num));
        return this;
    }

    public ContentBuilder AppendLine(ArgbColor color)
    {
        int num = 5;
        writer.anqr(PdfNamedAction.b(Geometry.b(42781), num)).anqs(color).anqr(PdfNamedAction.b(Geometry.b(42795), num));
        return this;
    }

    public ContentBuilder AppendLine(string text)
    {
        int num = 19;
        writer.anqr(PdfNamedAction.b(Geometry.b(42787), num)).anqr(PdfNamedAction.b(Geometry.b(42793), num)).anqr(PdfNamedAction.b(Geometry.b(42789), num));
        return this;
    }

    public ContentBuilder Append(float value)
    {
        int num = 16;
        writer.anqr(PdfNamedAction.b(Geometry.b(42801), num)).anqs(value).anqr(PdfNamedAction.b(Geometry.b(42817), num));
        return this;
    }

    /// <summary>
    /// AppendBracketed, Append2 and AppendTagged share one shape: a fixed opening piece, then the
    /// text unchanged, then a fixed closing piece.
    /// </summary>
    public ContentBuilder AppendBracketed(string text)
    {
        int num = 12;
        writer.anqr(PdfNamedAction.b(Geometry.b(42813), num)).anqr(text).anqr(PdfNamedAction.b(Geometry.b(42823), num));
        return this;
    }

    public ContentBuilder Append2(string text)
    {
        int num = 6;
        writer.anqr(PdfNamedAction.b(Geometry.b(42819), num)).anqr(text).anqr(PdfNamedAction.b(Geometry.b(42809), num));
        return this;
    }

    public ContentBuilder AppendTagged(string text)
    {
        int num = 3;
        writer.anqr(PdfNamedAction.b(Geometry.b(42815), num)).anqr(text).anqr(PdfNamedAction.b(Geometry.b(42831), num));
        return this;
    }
}
