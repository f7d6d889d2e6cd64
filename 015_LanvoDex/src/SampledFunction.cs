/*
 * Builds a sampled PDF function whose body is a stream. The private constructor creates that
 * stream and sets one numeric entry to 0. Each other constructor first validates its arguments.
 * The byte and int versions then store the domain and range arrays and write the sample table,
 * along with the size array and a bits-per-sample value of 8 or 32.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Functions;

internal class SampledFunction : PdfFunction
{
    internal SampledFunction(float[] domain, float[] range, int[] size, byte[] samples)
        : this()
    {
        CheckArguments(domain, range, size, samples);
        SetDomainAndRange(domain, range);
        SetSamples(size, samples);
    }
    internal SampledFunction(float[] domain, float[] range, int[] size, int[] samples)
        : this()
    {
        CheckArguments(domain, range, size, samples);
        SetDomainAndRange(domain, range);
        SetSamples(size, samples);
    }
    internal SampledFunction(float[] domain, float[] range, int[] size, float[] samples, int bitsPerSample)
        : this()
    {
        CheckArguments(domain, range, size, samples);
    }
    private SampledFunction()
        : base(new PdfStream())
    {
        int keyIndex = 12;
        Dictionary.PutEntry(PdfNamedAction.b("", keyIndex), new PdfNumber(0));
    }
    /// <summary>
    /// Samples are taken as Array so that byte, int and float tables share one check; the count is
    /// of elements, not bytes.
    /// </summary>
    private void CheckArguments(float[] domain, float[] range, int[] size, Array samples)
    {
        int keyIndex = 4;
        // The null checks come before any Length is read, so a null argument raises
        // ArgumentNullException rather than NullReferenceException.
        if (domain == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
        }
        if (range == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
        }
        if (samples == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
        }
        int rangeLength = range.Length;
        int domainLength = domain.Length;
        int sampleCount = samples.Length;
        if (domainLength <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
        }
        if (rangeLength <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
        }
        // The division is done in integers before conversion to double, so it truncates: range 2
        // with domain 2 gives 4 / 4 = 1, but range 3 with domain 1 gives 3 / 4 = 0, which lets
        // even an empty samples array pass.
        double requiredCount = rangeLength * domainLength / 4;
        if (sampleCount < requiredCount)
        {
            throw new ArgumentException(PdfNamedAction.b("", keyIndex), PdfNamedAction.b("", keyIndex));
        }
    }
    private void SetDomainAndRange(float[] domain, float[] range)
    {
        Domain = new PdfArray2(domain);
        Range = new PdfArray2(range);
    }
    private void SetSamples(int[] size, byte[] samples)
    {
        int keyIndex = 14;
        PdfStream stream = (Dictionary as PdfStream);
        Dictionary.PutEntry(PdfNamedAction.b("", keyIndex), new PdfArray2(size));
        Dictionary.PutEntry(PdfNamedAction.b("", keyIndex), new PdfNumber(8));
        // Bytes are written as given, one per sample, matching the value 8 stored above.
        stream.WriteBytes(samples);
    }
    private void SetSamples(int[] size, int[] samples)
    {
        int keyIndex = 15;
        PdfStream stream = (Dictionary as PdfStream);
        Dictionary.PutEntry(PdfNamedAction.b("", keyIndex), new PdfArray2(size));
        Dictionary.PutEntry(PdfNamedAction.b("", keyIndex), new PdfNumber(32));
        // Each int takes four bytes; for example, 3 samples give a 12-byte buffer filled at
        // offsets 0, 4 and 8.
        byte[] data = new byte[samples.Length * 4];
        int offset = 0;
        for (int i = 0; i < samples.Length; i++)
        {
            int sample = samples[i];
            // BitConverter uses the machine's byte order, so on little-endian systems the lowest
            // byte of each sample comes first.
            BitConverter.GetBytes(sample).CopyTo(data, offset);
            offset += 4;
        }
        stream.WriteBytes(data);
    }
}
