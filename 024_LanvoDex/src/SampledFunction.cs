/*
 * Builds a stream-backed sampled PDF function. The private constructor creates the stream and sets
 * one numeric entry to 0. Each public constructor first validates domain, range and samples. The
 * byte and integer forms then store domain and range as arrays and append the samples together
 * with their sizes array and a width number: 8 for bytes and 32 for integers.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Functions;
using System;
internal class SampledFunction : PdfFunction
{
    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, byte[] A_3)
        : this()
    {
        ValidateArguments(A_0, A_1, A_2, (Array)A_3);
        SetDomainAndRange(A_0, A_1);
        SetSamples(A_2, A_3);
    }

    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, int[] A_3)
        : this()
    {
        ValidateArguments(A_0, A_1, A_2, (Array)A_3);
        SetDomainAndRange(A_0, A_1);
        SetSamples(A_2, A_3);
    }

    internal SampledFunction(float[] A_0, float[] A_1, int[] A_2, float[] A_3, int A_4)
        : this()
    {
        ValidateArguments(A_0, A_1, A_2, (Array)A_3);
        _ = base.Dictionary;
    }

    private SampledFunction()
        : base(new PdfStream())
    {
        int charKey = 17;
        base.Dictionary.SetValue(PdfNamedAction.b("", charKey), (PdfObject)new PdfNumber(0));
    }

    private void ValidateArguments(float[] A_0, float[] A_1, int[] A_2, Array A_3)
    {
        int charKey = 19;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        if (A_3 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", charKey));
        }
        int rangeLength = A_1.Length;
        int domainLength = A_0.Length;
        int sampleCount = A_3.Length;
        if (domainLength <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", charKey), PdfNamedAction.b("", charKey));
        }
        if (rangeLength <= 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", charKey), PdfNamedAction.b("", charKey));
        }
        // The integer division happens before the comparison. A domain of 2 and a range of 6
        // require at least 3 samples, while a domain of 1 and a range of 2 give 0, so any sample
        // count passes.
        double minimumCount = rangeLength * domainLength / 4;
        if (sampleCount < minimumCount)
        {
            throw new ArgumentException(PdfNamedAction.b("", charKey), PdfNamedAction.b("", charKey));
        }
    }

    private void SetDomainAndRange(float[] A_0, float[] A_1)
    {
        // Domain and range are wrapped in PdfArray objects for the function dictionary.
        base.Domain = new PdfArray(A_0);
        base.Range = new PdfArray(A_1);
    }

    private void SetSamples(int[] A_0, byte[] A_1)
    {
        PdfStream stream;
        int charKey = 2;
        stream = base.Dictionary as PdfStream;
        base.Dictionary.SetValue(PdfNamedAction.b("", charKey), (PdfObject)new PdfArray(A_0));
        base.Dictionary.SetValue(PdfNamedAction.b("", charKey), (PdfObject)new PdfNumber(8));
        // Byte samples are appended unchanged, one byte per value.
        stream.AppendBytes(A_1);
    }

    private void SetSamples(int[] A_0, int[] A_1)
    {
        int charKey = 3;
        PdfStream stream = base.Dictionary as PdfStream;
        base.Dictionary.SetValue(PdfNamedAction.b("", charKey), (PdfObject)new PdfArray(A_0));
        base.Dictionary.SetValue(PdfNamedAction.b("", charKey), (PdfObject)new PdfNumber(32));
        // Each integer takes four bytes in the machine's byte order, as BitConverter produces
        // them. Value i lands at offset 4 * i, so 3 values fill 12 bytes.
        byte[] array = new byte[A_1.Length * 4];
        int offset = 0;
        foreach (int value in A_1)
        {
            BitConverter.GetBytes(value).CopyTo((Array)array, offset);
            offset += 4;
        }
        stream.AppendBytes(array);
    }
}
