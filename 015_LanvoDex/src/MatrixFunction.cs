/*
 * Holds the six numbers of a CSS matrix function, a through f, set once in the constructor and
 * read back through one accessor each.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class MatrixFunction : CssFunctionBase
{
    private float a;

    private float b;

    private float c;

    private float d;

    private float e;

    private float f;

    public MatrixFunction(float a, float b, float c, float d, float e, float f)
        : base(FunctionType.MATRIX)
    {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
    }

    [SpecialName]
    public float MatrixF()
    {
        return f;
    }

    [SpecialName]
    public float MatrixE()
    {
        return e;
    }

    [SpecialName]
    public float MatrixD()
    {
        return d;
    }

    [SpecialName]
    public float MatrixC()
    {
        return c;
    }

    [SpecialName]
    public float MatrixB()
    {
        return b;
    }

    [SpecialName]
    public float MatrixA()
    {
        return a;
    }

    public override string ToString()
    {
        int num = 14;
        // Formats with CssLength.Culture rather than the thread's current culture, passing the six
        // values in a to f order as format arguments 0 to 5.
        return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", num), MatrixA(), MatrixB(), MatrixC(), MatrixD(), MatrixE(), MatrixF());
    }
}
