/*
 * Builds a PDF sampled function whose samples live in a stream. Each constructor first chains to
 * the private one, which supplies a new PdfStream to the base and seeds a dictionary entry with 0,
 * then validates the domain, range and samples. The byte and int constructors then store the
 * domain and range as arrays and write the size array, a bits-per-sample number and the sample
 * bytes into the stream.
 */
using System;
using LanvoDex.Functions;
using LanvoDex.Primitives;

internal class PdfSampledFunction : PdfFunction
{
    /// <summary>
    /// Byte samples are copied to the stream unchanged and tagged as 8 bits each.
    /// </summary>
    internal PdfSampledFunction(float[] dom, float[] ran, int[] Size, byte[] Samples)
        : this()
    {
        Check(dom, ran, Size, Samples);
        SetDomain(dom, ran);
        SetEncode(Size, Samples);
    }

    /// <summary>
    /// Int samples are expanded to four bytes each and tagged as 32 bits.
    /// </summary>
    internal PdfSampledFunction(float[] dom, float[] ran, int[] Size, int[] Samples)
        : this()
    {
        Check(dom, ran, Size, Samples);
        SetDomain(dom, ran);
        SetEncode(Size, Samples);
    }

    internal PdfSampledFunction(float[] dom, float[] ran, int[] Size, float[] Samples, int bitspersample)
        : this()
    {
        Check(dom, ran, Size, Samples);
    }

    private PdfSampledFunction() : base(new PdfStream())
    {
        Dictionary[new PdfName("ZErW2")] = new PdfNumber(0);
    }

    /// <summary>
    /// Throws on null or empty domain or range, on null samples, or when there are too few samples;
    /// it writes nothing, so failures leave domain, range and data untouched.
    /// </summary>
    private void Check(float[] dom, float[] ran, int[] Size, System.Array Samples)
    {
        if (dom == null)
            throw new ArgumentNullException("Size");
        if (ran == null)
            throw new ArgumentNullException("\x59\x740f\x38b9\xbbcf\x4482\x59c5\x42f7\xeed1\x334e\x122e\xdeef\x662d\x9acf\xe519\ueb72\xaf1b\xc31d\x2f5d\x186f\x2fb2\x6ea0\x2a0e");
        // m counts range values and n counts domain values.
        int m = ran.Length;
        int n = dom.Length;
        if (Samples == null)
            throw new ArgumentNullException("\x5d0b\xc51d\x9fdd\x8b3b\x2967\x8bd\xbe0b\xef70\x4746\xc2fb\x70cf\x1c21\xf253\x60be\x813d\x78a5\x5e2");
        int s = Samples.Length;
        if (n <= 0)
            throw new ArgumentException("    \xb21c\x5c11\x6ca3\x1bb5\xe406", "\x5d0b\xc51d\x9fdd\x8b3b\x2967\x8bd\xbe0b\xef70\x4746\xc2fb\x70cf\x1c21\xf253\x60be\x813d\x78a5\x5e2");
        if (m <= 0)
            throw new ArgumentException(" \xf8e0\x6202\xb91\xb10\x343\x595\x3089\x61f2\x2773", "ZErW2");
        // The division is integer before widening to double, so m=2, n=6 gives 3, while m=1, n=3
        // gives 0 and any sample count passes.
        double num = m * n / 4;
        if (s < num)
            throw new ArgumentException("\x436c\x9ee9\x3719\x2c2d\x4dab\x6ed7\x7266\xccca\x2f58\x6a87\x8cbf\x8aa1\x6faf\x3aed\xe7ae\x2b17\xc17 \xeb12\xdf7f", "\x5d0b\xc51d\x9fdd\x8b3b\x2967\x8bd\xbe0b\xef70\x4746\xc2fb\x70cf\x1c21\xf253\x60be\x813d\x78a5\x5e2");
    }

    private void SetDomain(float[] dom, float[] ran)
    {
        Domain = new PdfArray(dom);
        Range = new PdfArray(ran);
    }

    private void SetEncode(int[] Size, byte[] Samples)
    {
        // The cast expects Dictionary to be the stream object handed to the base.
        PdfStream streamDictionary = Dictionary as PdfStream;
        Dictionary[new PdfName("\xb7da\xe4f8\x129ei\xb507\x407d\x7c93\x3e2d6!4\xfe58\x65e9\x6d80\xdc35\xdd35*E8\x1e3d\x915a!CcUj")] = new PdfArray(Size);
        Dictionary[new PdfName("\xb7da\xe4f8\x129ei\xb507\x407d\x7c93\x3e2d6!4\xfe58\x65e9\x6d80\xdc35\xdd35*E8\x1e3d\x915a!CcUj")] = new PdfNumber(8);
        streamDictionary.SetData(Samples);
    }

    private void SetEncode(int[] Size, int[] Samples)
    {
        PdfStream streamDictionary = Dictionary as PdfStream;
        Dictionary[new PdfName("\x749\x331e\x764c\xf8df\x5797\xfa05@h\x4cd8\x5251\x77ad\xe54d\x52cc\xef29\x6d1b.\xa8731f`^-")] = new PdfArray(Size);
        Dictionary[new PdfName("\x749\x331e\x764c\xf8df\x5797\xfa05@h\x4cd8\x5251\x77ad\xe54d\x52cc\xef29\x6d1b.\xa8731f`^-")] = new PdfNumber(32);
        // Four bytes per int, so 3 samples fill 12 bytes at offsets 0, 4 and 8.
        byte[] data = new byte[Samples.Length * 4];
        int index = 0;
        foreach (int sample in Samples)
        {
            // BitConverter uses the machine's byte order, so the stream bytes follow the
            // platform's endianness.
            BitConverter.GetBytes(sample).CopyTo(data, index);
            index += 4;
        }
        streamDictionary.SetData(data);
    }
}
