/*
 * Turns drawing operations into content-stream tokens while tracking graphics state, and
 * separately pulls text strings out of metafile records. ContentStreamWriter keeps a
 * GraphicsState2 that mirrors what has been written. Most setters compare the new value with that
 * state and write an operator only when the value changes. SaveState and RestoreState push and pop
 * the state on a stack, in step with the tokens they emit. InitializeGraphicsState must run first,
 * because the caching setters, ConcatMatrix and the transform methods all dereference m_state.
 * MetafileTextReader is used through its static ReadTexts, which processes the metafile bytes and
 * gathers escape comments and ExtTextOut strings.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Writes operators through a ContentStreamWriter2 passed into each call, and keeps its own record
/// of the current state so that repeated settings are skipped.
/// </summary>
internal class ContentStreamWriter
{
    /// <summary>
    /// Supplies alpha-state objects through asiq().nvj in WriteColor and WriteColorWithAlpha.
    /// </summary>
    private PdfWriterContext m_context;
    /// <summary>
    /// Cache of the values last written. It stays null until InitializeGraphicsState runs.
    /// </summary>
    private GraphicsState2 m_state;
    /// <summary>
    /// Holds the states saved by SaveState. Calls must pair with RestoreState in nesting order.
    /// </summary>
    private Stack m_parentStates = new Stack();

    private ContentStreamWriter() { }

    internal ContentStreamWriter(PdfWriterContext context)
    {
        m_context = context;
    }

    /// <summary>
    /// Resets the cache, so every later setter writes its value the first time it is called.
    /// </summary>
    internal void InitializeGraphicsState()
    {
        m_state = new GraphicsState2();
    }

    /// <summary>
    /// Emits the save token, then pushes what acuz() returns, so that later setters change only the
    /// current level.
    /// </summary>
    internal void SaveState(ContentStreamWriter2 writer)
    {
        writer.WriteRaw(PdfNamedAction.b("", 5));
        m_parentStates.Push(m_state.acuz());
    }

    internal void RestoreState(ContentStreamWriter2 writer)
    {
        // Pop on an empty Stack throws InvalidOperationException, so each RestoreState needs an
        // earlier SaveState. The as-cast leaves m_state null if the entry is not a GraphicsState2.
        writer.WriteRaw(PdfNamedAction.b("", 7));
        m_state = m_parentStates.Pop() as GraphicsState2;
    }

    /// <summary>
    /// Writes the matrix operator, then multiplies the tracked matrix in Matrix.Multiply's default
    /// prepend order. TransformPoint and TransformRectangle then map through the combined
    /// transform.
    /// </summary>
    internal void ConcatMatrix(Matrix matrix, ContentStreamWriter2 writer)
    {
        writer.WriteMatrix(matrix, PdfNamedAction.b("", 2));
        m_state.acva().Multiply(matrix);
    }

    /// <summary>
    /// Each figure begins with its start point. Polyline points are then written one operator each,
    /// and Bezier segments are written as three-point groups. Items of any other type are skipped.
    /// </summary>
    internal void WriteElements(TextElement element, ContentStreamWriter2 writer)
    {
        foreach (FigurePath figure in element.ihq())
        {
            writer.WriteOperator2(PdfNamedAction.b("", 5), PdfNumberFormatter.actw(figure.StartPoint));
            foreach (IElement item in figure.ihq())
            {
                if (item is PathElement)
                {
                    ArrayList points = ((PathElement)item).acti();
                    for (int i = 0; i < points.Count; i++)
                    {
                        writer.WriteOperator2(PdfNamedAction.b("", 5), PdfNumberFormatter.actw((PointF)points[i]));
                    }
                }
                else if (item is BezierPath)
                {
                    BezierPoint[] segments = ((BezierPath)item).twn();
                    // One buffer is reused for every segment, since each WriteOperator2 call
                    // formats it before the next segment overwrites it.
                    PointF[] curve = new PointF[3];
                    for (int i = 0; i < segments.Length; i++)
                    {
                        BezierPoint segment = segments[i];
                        curve[0] = segment.akby();
                        curve[1] = segment.akbz();
                        curve[2] = segment.akca();
                        writer.WriteOperator2(PdfNamedAction.b("", 5), PdfNumberFormatter.actw(curve));
                    }
                }
                else if (item is NodeList)
                {
                    NodeList nodes = (NodeList)item;
                    PointF[] curve = new PointF[3];
                    foreach (BezierPoint node in nodes.Items)
                    {
                        curve[0] = node.akby();
                        curve[1] = node.akbz();
                        curve[2] = node.akca();
                        writer.WriteOperator2(PdfNamedAction.b("", 5), PdfNumberFormatter.actw(curve));
                    }
                }
            }
        }
        // The closing token is written only when at least one figure exists, so an empty element
        // produces no output.
        if (element.ihq().Count > 0)
        {
            writer.WriteRaw(PdfNamedAction.b("", 5));
        }
    }

    /// <summary>
    /// Compares by reference, so a different but equivalent color-space object is still written and
    /// cached.
    /// </summary>
    internal void WriteColorSpace(ColorModel3 colorSpace, bool stroking, ContentStreamWriter2 writer)
    {
        if (stroking)
        {
            if (object.ReferenceEquals(colorSpace, m_state.acvc()))
            {
                return;
            }
            m_state.acvb(colorSpace);
        }
        else
        {
            if (object.ReferenceEquals(colorSpace, m_state.acvd()))
            {
                return;
            }
            m_state.acvd(colorSpace);
        }
        writer.WriteOperator2(PdfNamedAction.b("", 13), colorSpace.aabq(), stroking ? PdfNamedAction.b("", 13) : PdfNamedAction.b("", 13));
    }

    internal void WriteColor(Color color, bool stroking, ContentStreamWriter2 writer)
    {
        if (stroking)
        {
            // Skips output only when both the cached space is the shared aabm() instance and the
            // ARGB values match. A change in alpha alone therefore also forces a rewrite.
            if (object.ReferenceEquals(m_state.acvc(), ColorModel3.aabm()) && color.ToArgb() == m_state.acve().ToArgb())
            {
                return;
            }
            m_state.acvb(ColorModel3.aabm());
            m_state.acvb(color);
        }
        else
        {
            if (object.ReferenceEquals(m_state.acvd(), ColorModel3.aabm()) && color.ToArgb() == m_state.acvf().ToArgb())
            {
                return;
            }
            m_state.acvd(ColorModel3.aabm());
            m_state.acvd(color);
        }
        // Scales the byte alpha to the 0–1 range; for example A=128 gives 128/255 ≈ 0.502, and
        // A=255 gives 1.
        float alpha = color.A / 255f;
        PatternColor alphaState = m_context.asiq().nvj(alpha, stroking);
        // The alpha state is written before the color operator, and WriteAlphaState skips it when
        // it equals the current one.
        WriteAlphaState(alphaState, writer);
        writer.WriteOperator2(PdfNamedAction.b("", 4), PdfNumberFormatter.actw(color), stroking ? PdfNamedAction.b("", 4) : PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Works like WriteColor, but also passes a second alpha and a flag to nvj so the alpha-state
    /// object depends on them as well.
    /// </summary>
    internal void WriteColorWithAlpha(Color color, bool stroking, ContentStreamWriter2 writer, float otherAlpha, bool flag)
    {
        if (stroking)
        {
            if (object.ReferenceEquals(m_state.acvc(), ColorModel3.aabm()) && color.ToArgb() == m_state.acve().ToArgb())
            {
                return;
            }
            m_state.acvb(ColorModel3.aabm());
            m_state.acvb(color);
        }
        else
        {
            if (object.ReferenceEquals(m_state.acvd(), ColorModel3.aabm()) && color.ToArgb() == m_state.acvf().ToArgb())
            {
                return;
            }
            m_state.acvd(ColorModel3.aabm());
            m_state.acvd(color);
        }
        float alpha = color.A / 255f;
        // otherAlpha arrives on the 0–255 scale; for example 51 becomes 51/255 = 0.2.
        otherAlpha /= 255f;
        PatternColor alphaState = m_context.asiq().nvj(alpha, stroking, otherAlpha, flag);
        WriteAlphaState(alphaState, writer);
        writer.WriteOperator2(PdfNamedAction.b("", 8), PdfNumberFormatter.actw(color), stroking ? PdfNamedAction.b("", 8) : PdfNamedAction.b("", 8));
    }

    internal void WriteLineWidth(float width, ContentStreamWriter2 writer)
    {
        // Uses exact float equality, so even a tiny difference writes a new operator.
        if (width == m_state.acvg())
        {
            return;
        }
        m_state.acvh(width);
        writer.WriteOperator2(PdfNamedAction.b("", 15), PdfNumberFormatter.actw(width));
    }

    internal void WriteResource(FontBase2 font, float size, ContentStreamWriter2 writer)
    {
        // Skips output only for the same font instance at exactly the same size. The operator
        // writes the font's nun() token followed by the size.
        if (object.ReferenceEquals(font, m_state.acvi()) && size == m_state.acvb())
        {
            return;
        }
        m_state.acvb(font);
        m_state.acvg(size);
        writer.WriteOperator2(PdfNamedAction.b("", 8), font.nun(), PdfNumberFormatter.actw(size));
    }

    internal void WriteRenderingIntent(int value, ContentStreamWriter2 writer)
    {
        if (value == m_state.acvj())
        {
            return;
        }
        m_state.acvg(value);
        writer.WriteOperator2(PdfNamedAction.b("", 12), value);
    }

    /// <summary>
    /// Neither this method nor WriteDashPattern checks or updates the cached state, so each call
    /// always writes its operator.
    /// </summary>
    internal void WriteFlatness(float flatness, ContentStreamWriter2 writer)
    {
        writer.WriteOperator2(PdfNamedAction.b("", 8), PdfNumberFormatter.actw(flatness));
    }

    internal void WriteCharacterSpacing(float spacing, ContentStreamWriter2 writer)
    {
        if (spacing == m_state.acvk())
        {
            return;
        }
        m_state.acvd(spacing);
        writer.WriteOperator2(PdfNamedAction.b("", 12), PdfNumberFormatter.actw(spacing));
    }

    internal void WriteLineJoin(int lineJoin, ContentStreamWriter2 writer)
    {
        if (lineJoin == m_state.acvl())
        {
            return;
        }
        m_state.acvb(lineJoin);
        writer.WriteOperator2(PdfNamedAction.b("", 3), lineJoin);
    }

    internal void WriteLineCap(int lineCap, ContentStreamWriter2 writer)
    {
        if (lineCap == m_state.acvh())
        {
            return;
        }
        m_state.acvd(lineCap);
        writer.WriteOperator2(PdfNamedAction.b("", 4), lineCap);
    }

    internal void WriteMiterLimit(float miterLimit, ContentStreamWriter2 writer)
    {
        if (miterLimit == m_state.acvm())
        {
            return;
        }
        m_state.acvb(miterLimit);
        writer.WriteOperator2(PdfNamedAction.b("", 9), PdfNumberFormatter.actw(miterLimit));
    }

    internal void WriteDashPattern(float[] pattern, float phase, ContentStreamWriter2 writer)
    {
        writer.WriteOperator2(PdfNamedAction.b("", 14), PdfNumberFormatter.actw(pattern), PdfNumberFormatter.actw(phase));
    }

    private void WriteAlphaState(PatternColor alphaState, ContentStreamWriter2 writer)
    {
        // Compares with the cached alpha state through the PatternColor's own comparison method
        // rather than by reference.
        if (alphaState.__n4523540f1504cd17100c4835(m_state.acvn()))
        {
            return;
        }
        m_state.acvb(alphaState);
        writer.WriteOperator2(PdfNamedAction.b("", 5), alphaState.nun());
    }

    /// <summary>
    /// Maps the top-left and bottom-right corners and rebuilds a rectangle from them with Min and
    /// Abs. For example, (0,0,10,5) under a scale of (1,-1) maps to points (0,0) and (10,-5),
    /// giving X=0, Y=-5, Width=10, Height=5.
    /// </summary>
    internal RectangleF TransformRectangle(RectangleF rect)
    {
        PointF[] points = new PointF[2];
        points[0] = new PointF(rect.Left, rect.Top);
        points[1] = new PointF(rect.Right, rect.Bottom);
        m_state.acva().TransformPoints(points);
        return new RectangleF
        {
            X = System.Math.Min(points[0].X, points[1].X),
            Y = System.Math.Min(points[0].Y, points[1].Y),
            Width = System.Math.Abs(points[0].X - points[1].X),
            Height = System.Math.Abs(points[0].Y - points[1].Y)
        };
    }

    internal PointF TransformPoint(PointF point)
    {
        PointF[] points = new PointF[1];
        points[0] = point;
        m_state.acva().TransformPoints(points);
        return points[0];
    }

    internal GraphicsState2 CurrentState
    {
        get { return m_state; }
    }
}

/// <summary>
/// Collects text from WMF records rather than drawing them.
/// </summary>
internal class MetafileTextReader : MetafileRecordReader
{
    /// <summary>
    /// The escape function value whose payload is kept as a comment string.
    /// </summary>
    private const int CommentEscape = 15;

    private StringCollection m_texts;

    /// <summary>
    /// Private, so instances are created only by the static ReadTexts, which wraps the bytes in a
    /// RenderContext3.
    /// </summary>
    private MetafileTextReader(byte[] data) : base(new RenderContext3(data))
    {
    }

    internal static StringCollection ReadTexts(byte[] data)
    {
        MetafileTextReader reader = new MetafileTextReader(data);
        return reader.ReadTexts();
    }

    private StringCollection ReadTexts()
    {
        // A new collection on each run means results never carry over between calls.
        m_texts = new StringCollection();
        ldr(default(SizeF), false);
        return m_texts;
    }

    /// <summary>
    /// Always returns true, and record types other than the two handled here add nothing.
    /// </summary>
    protected override bool ProcessRecord()
    {
        if (ldy().aias() == GdiWmfRecordType.WmfEscape)
        {
            int escapeFunction = ldv().ReadInt16();
            // The byte count tells how many payload bytes follow, and that many are read as the
            // comment.
            int byteCount = ldv().ReadUInt16();
            if (escapeFunction == CommentEscape)
            {
                // Encoding.ASCII replaces bytes above 127 with '?'.
                string comment = Encoding.ASCII.GetString(ldv().ReadBytes(byteCount));
                if (comment.Length > 0)
                {
                    // Drops the last character; for example, a payload of "Hello" plus one
                    // terminator byte (6 bytes) yields "Hello". The length check avoids
                    // Substring(0, -1) on an empty payload.
                    m_texts.Add(comment.Substring(0, comment.Length - 1));
                }
            }
        }
        else if (ldy().aias() == GdiWmfRecordType.WmfExtTextOut)
        {
            ldv().nxk();
            int length = ldv().ReadUInt16();
            int options = ldv().ReadInt16();
            // nxm is called only when options are nonzero, and it runs before the string bytes are
            // read.
            if (options != 0)
            {
                ldv().nxm();
            }
            // A zero length adds nothing, so empty ExtTextOut strings never appear in the result.
            if (length != 0)
            {
                m_texts.Add(Encoding.ASCII.GetString(ldv().ReadBytes(length)));
            }
        }
        return true;
    }
}
