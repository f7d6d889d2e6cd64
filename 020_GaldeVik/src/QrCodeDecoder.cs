/*
 * Adds run-length checks and bar-tracing steps to Quadrangle, and supplies a list type for
 * Quadrangle objects. Both checks pass only on a CodeTable with more than 24 entries, and each
 * Disable method replaces the adc, ade, adf and adg fields with BarTracer results, alternating
 * direction -1 and 1.
 */
using System.Collections.Generic;

internal partial class Quadrangle
{
    private bool ValidateTransition(CodeTable tc)
    {
        if (tc.Count > 24)
        {
            float f121 = CodeTableStatistics.Measure(tc, 0);
            return f121 > 0f;
        }
        return false;
    }

    private bool ValidateFalse(CodeTable tc)
    {
        if (tc.Count > 24)
        {
            // Reads the entry nine from the end and measures from eighteen from the end; with
            // SampleSize 4 the fallback passes when that entry exceeds 24.
            int i121 = tc[tc.Count - 9];
            int i161 = CodeTableStatistics.Measure(tc, tc.Count - 18, (float)SampleSize());
            if (i161 > 0)
                return true;
            return i121 > SampleSize() * 6;
        }
        return false;
    }

    public void DisableLeft(Sampler s)
    {
        adc = BarTracer.OutsideBarsHorizontal(adc, -1, s, this.TraceMode());
        ade = BarTracer.OutsideBarsHorizontal(ade, 1, s, this.TraceMode());
        adf = BarTracer.OutsideBarsHorizontal(adf, -1, s, this.TraceMode());
        adg = BarTracer.OutsideBarsHorizontal(adg, 1, s, this.TraceMode());
    }

    public void DisableBottom(Sampler s)
    {
        adc = BarTracer.OutsideBarsVertical(adc, -1, s, this.TraceMode());
        ade = BarTracer.OutsideBarsVertical(ade, 1, s, this.TraceMode());
        adf = BarTracer.OutsideBarsVertical(adf, -1, s, this.TraceMode());
        adg = BarTracer.OutsideBarsVertical(adg, 1, s, this.TraceMode());
    }

    /// <summary>
    /// Runs the same horizontal tracing as DisableLeft.
    /// </summary>
    public void DisableRight(Sampler s)
    {
        adc = BarTracer.OutsideBarsHorizontal(adc, -1, s, this.TraceMode());
        ade = BarTracer.OutsideBarsHorizontal(ade, 1, s, this.TraceMode());
        adf = BarTracer.OutsideBarsHorizontal(adf, -1, s, this.TraceMode());
        adg = BarTracer.OutsideBarsHorizontal(adg, 1, s, this.TraceMode());
    }
}

internal class QuadCornersCollection : System.Collections.Generic.List<Quadrangle>
{
    internal QuadCornersCollection() { }
    internal QuadCornersCollection(int capacity) : base(capacity) { }
    internal Quadrangle[] ToCornerArray()
    {
        return base.ToArray();
    }

    /// <summary>
    /// Hides the List indexer; forwarding keeps it reading and writing the same items as the base
    /// list.
    /// </summary>
    internal new Quadrangle this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = value;
        }
    }
}
