using LanvoDex.Functions;

/// <summary>
/// The exponential interpolation function (FunctionType 2, ISO 32000-1 7.10.3) the gradient colour blend
/// writes between two colours (015 PdfColorBlend.CreateInterpolationFunction: new (true), C0, C1; the 024
/// copy the same). Held by no folder; written from its callers, beside SampledFunction (type 0) and
/// StitchingFunction (type 3). With init it is the linear one over [0 1]: /Domain [0 1], /N 1.
/// </summary>
internal class PdfExponentialInterpolationFunction : PdfFunction
{
    private float[] c0;
    private float[] c1;

    internal PdfExponentialInterpolationFunction(bool init)
        : base(new PdfDictionary())
    {
        FunctionType = new PdfNumber(2);
        if (init)
        {
            Domain = new PdfArray(new float[] { 0f, 1f });
            Dictionary.SetItem("N", new PdfNumber(1));
        }
    }

    /// <summary>The output at 0 (/C0).</summary>
    internal float[] C0
    {
        get { return c0; }
        set
        {
            c0 = value;
            Dictionary.SetItem("C0", new PdfArray(value));
        }
    }

    /// <summary>The output at 1 (/C1).</summary>
    internal float[] C1
    {
        get { return c1; }
        set
        {
            c1 = value;
            Dictionary.SetItem("C1", new PdfArray(value));
        }
    }
}
