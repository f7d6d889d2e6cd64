/*
 * Abstract base for pattern resources. Create chooses a ConcretePattern for texture or hatch
 * brushes. The constructor sets up a drawing state and painter and keeps a copy of a starting
 * matrix. Subclasses supply the pattern type and matrix that WriteContent and WriteMatrix emit.
 */
using System.Linq;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

abstract class PatternResource : StreamObjectWriter
{
    protected DrawingState context;
    protected PatternPainter painter;
    Matrix _initialMatrix;

    protected abstract int GetPatternType();
    protected abstract Matrix GetPatternMatrix();
    /// <summary>
    /// Constructor
    /// </summary>
    internal PatternResource(DocumentContext2 docContainer)
        : base(docContainer, false)
    {
        context = new DrawingState(docContainer);
        painter = new PatternPainter(jcb, context, this);
        // Cloned so that later changes to the source matrix leave this stored starting matrix
        // unchanged.
        _initialMatrix = jcb.ᜅ().ᜀ().ᜇ().Clone();
    }

    internal override void WriteContent(PdfWriter2 writer)
    {
        writer.ᜁ(WordStr.ᜀ(7), WordStr.ᜀ(7));
        writer.ᜀ(WordStr.ᜀ(7), this.GetPatternType());
    }

    internal static PatternResource Create(BrushBase brush,
        DocumentContext2 docContainer)
    {
        TextureBrush2 texturePattern = brush as TextureBrush2;
        if (texturePattern != null)
            return new ConcretePattern(docContainer, texturePattern);
        HatchBrush2 hatchPattern = brush as HatchBrush2;
        if (hatchPattern != null)
            return new ConcretePattern(docContainer, hatchPattern);
        // Any other brush type yields null, so callers must check the result.
        return null;
    }

    protected void WriteMatrix(PdfWriter2 writer)
    {
        Matrix matrix;
        if (GetPatternMatrix() != null)
        {
            matrix = GetPatternMatrix().Clone();
            // Append applies the subclass matrix first and then the starting matrix, and cloning
            // leaves the object returned by GetPatternMatrix unmodified.
            matrix.Multiply(_initialMatrix, MatrixOrder.Append);
        }
        else
        {
            float zoomRate = (float)UnitConverter.stb(1d);
            matrix = new Matrix(zoomRate, 0, 0, zoomRate, 0, 0);
        }
        // Elements holds the six affine values in the order m11, m12, m21, m22, dx, dy.
        writer.ᜁ(StrCloudClear.ᜀ(28), (object)PdfContentWriter.FormatFloats(matrix.Elements));
    }

    internal override PdfResourceType GetResourceType()
    {
        return PdfResourceType.Pattern;
    }
}
