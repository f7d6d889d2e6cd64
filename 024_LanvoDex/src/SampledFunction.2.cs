/*
 * Builds a PDF sampled function backed by a new PdfStream, which the private constructor creates
 * and gives one dictionary entry set to 0. The byte and int constructors validate their arrays in
 * CheckParameters, store Domain and Range as PdfArrays, then write the sizes array, a bits value
 * and the sample bytes into the stream. The order matters because CheckParameters throws before
 * Domain, Range or samples are stored.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Functions;

internal class SampledFunction : PdfFunction
{
    internal SampledFunction(float[] domain, float[] range, int[] sizes, byte[] samples) : this()
    {
        CheckParameters(domain, range, sizes, samples);
        SetDomainAndRange(domain, range);
        SetSizeAndValues(sizes, samples);
    }

    internal SampledFunction(float[] domain, float[] range, int[] sizes, int[] samples) : this()
    {
        CheckParameters(domain, range, sizes, samples);
        SetDomainAndRange(domain, range);
        SetSizeAndValues(sizes, samples);
    }

    internal SampledFunction(float[] domain, float[] range, int[] sizes, float[] samples, int bitsPerSample) : this()
    {
        CheckParameters(domain, range, sizes, samples);
    }

    private SampledFunction() : base(new PdfStream())
    {
        Dictionary.SetValue(PdfNamedAction.b("", 8), new PdfNumber(0));
    }

    private void CheckParameters(float[] domain, float[] range, int[] sizes, Array samples)
    {
        if (domain == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        if (range == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        if (samples == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        int rangeLength = range.Length;
        int domainLength = domain.Length;
        int sampleCount = samples.Length;

        if (domainLength <= 0)
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));

        if (rangeLength <= 0)
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));

        // The product is divided as integers before it becomes a double, so range 6 and domain 2
        // need at least 3 samples, while range 2 and domain 1 give 0 and accept any length.
        double minimumCount = rangeLength * domainLength / 4;

        if (sampleCount < minimumCount)
            throw new ArgumentException(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
    }

    private void SetDomainAndRange(float[] domain, float[] range)
    {
        Domain = new PdfArray(domain);
        Range = new PdfArray(range);
    }

    private void SetSizeAndValues(int[] sizes, byte[] samples)
    {
        PdfStream stream = Dictionary as PdfStream;
        Dictionary.SetValue(PdfNamedAction.b("", 15), new PdfArray(sizes));
        // Byte samples are tagged with 8 and appended unchanged.
        Dictionary.SetValue(PdfNamedAction.b("", 15), new PdfNumber(8));
        stream.AppendBytes(samples);
    }

    private void SetSizeAndValues(int[] sizes, int[] samples)
    {
        PdfStream stream = Dictionary as PdfStream;
        Dictionary.SetValue(PdfNamedAction.b("", 1), new PdfArray(sizes));
        Dictionary.SetValue(PdfNamedAction.b("", 1), new PdfNumber(32));

        // Each int becomes 4 bytes in the machine's byte order from BitConverter, so [1, 2] makes
        // 8 bytes with 2 starting at offset 4; the value 32 written above matches this width.
        byte[] data = new byte[samples.Length * 4];
        int offset = 0;
        foreach (int value in samples)
        {
            BitConverter.GetBytes(value).CopyTo(data, offset);
            offset += 4;
        }

        stream.AppendBytes(data);
    }
}
