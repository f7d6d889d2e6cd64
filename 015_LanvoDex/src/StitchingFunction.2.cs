/*
 * Builds a PDF type 3 function. Each setter stores its value in a field and also writes it into
 * the function's dictionary, so both stay matched only if changes go through the setters. The
 * constructor starts with domain 0 to 1, three 0 to 1 range pairs, no bounds, encode 0 to 1 and no
 * functions.
 */
using System.Collections.Generic;
using LanvoDex.Functions;

internal class StitchingFunction : PdfFunction
{
    private float[] encode;

    private float[] bounds;

    private bun functions;

    public float[] Encode()
    {
        return encode;
    }

    public void SetEncode(float[] A_0)
    {
        encode = A_0;
        Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 4), new bun(A_0));
    }

    public float[] Bounds()
    {
        return bounds;
    }

    public void SetBounds(float[] A_0)
    {
        bounds = A_0;
        Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 8), new bun(bounds));
    }

    public bun Functions()
    {
        return functions;
    }

    public void SetFunctions(bun A_0)
    {
        functions = A_0;
        Dictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 1), A_0);
    }

    internal StitchingFunction()
        : base(new sprᡭ())
    {
        Domain = new bun(new float[2] { 0f, 1f });
        base.Range = new bun(new float[6] { 0f, 1f, 0f, 1f, 0f, 1f });
        SetBounds(new float[0]);
        SetEncode(new float[2] { 0f, 1f });
        SetFunctions(new bun());
        base.FunctionType = new sprỘ(3);
    }
}
