/*
 * Abstract base for pattern resources that are written with a pattern matrix. The constructor
 * builds the shared state and painter from the same loader and keeps a copy of a base matrix taken
 * from mzx. Subclasses supply Transform and build on WriteContent and WriteTransform. Create picks
 * the subclass from the brush type.
 */
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal abstract partial class PatternResource : spr566 
{
    protected spr3934 state;
    protected spr660 painter;
    private Matrix baseMatrix;

    internal PatternResource(ActionOwner loader):
        base(loader, false)
    {
        state = new spr3934(loader);
        painter = new spr660(mzx, state, this);
        // Cloned so this pattern keeps its own matrix, apart from the object it was read from.
        baseMatrix = mzx.anwu().aafe().aafw().Clone();
    }

    internal override void WriteContent(ActionWriter writer)
    {
        int key = 13;
        writer.aaet(PdfNamedAction.b("dkEjKCN+Q_sxiGdCM<H?RB_", key), PdfNamedAction.b("bQ<4ZFh:aV:H4*B5;", key));
        writer.aaes(PdfNamedAction.b("H?X=", key), this.abkp());
    }

    protected void WriteTransform(ActionWriter writer)
    {
        Matrix matrix;
        if (this.Transform != null)
        {
            matrix = Transform.Clone();
            // Append means Transform is applied first and baseMatrix after it.
            matrix.Multiply(baseMatrix, MatrixOrder.Append);
        }
        else
        {
            // With no Transform this is a uniform scale with no offset: if ahqr(1.0) returned 0.5,
            // the elements would be 0.5, 0, 0, 0.5, 0, 0.
            float ss = (float)spr2630.ahqr(1.0);
            matrix = new Matrix(ss, 0f, 0f, ss, 0f, 0f);
        }
        // The six matrix elements are written as one value.
        writer.aaet(PdfNamedAction.b("", 14), (object)spr4685.aaes(matrix.Elements));
    }

    internal static PatternResource Create(IRenderAttribute brush, ActionOwner loader)
    {
        if (brush is spr3164)
        {
            return new TiledPattern(loader, (spr3164)brush);
        }
        else if (brush is spr1492)
        {
            spr1492 hatchBrush = (spr1492)brush;
            return new TiledPattern(loader, hatchBrush);
        }
        else
        {
            // Any other brush type yields null, so callers must check the result.
            return null;
        }
    }

    internal override PdfResourceType ResourceType
    {
        get
        {
            return PdfResourceType.Pattern;
        }
    }
}
