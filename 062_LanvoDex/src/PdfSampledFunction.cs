/*
 * Builds a sampled function whose dictionary is a new content stream. The byte and int
 * constructors check the arrays and store domain and range as PDF arrays. They then store the
 * sizes and write the samples into the stream as raw bytes. The int path first packs each int into
 * four bytes.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Functions;
using LanvoDex.IO;

internal class PdfSampledFunction : PdfFunction {
    internal PdfSampledFunction(float[] domain, float[] range, int[] sizes, byte[] samples) : this() {
        CheckParameters(domain, range, sizes, samples);
        SetDomainAndRange(domain, range);
        SetSamples(sizes, samples);
    }
    internal PdfSampledFunction(float[] domain, float[] range, int[] sizes, int[] samples)
        : this() {
        CheckParameters(domain, range, sizes, samples);
        SetDomainAndRange(domain, range);
        SetSamples(sizes, samples);
    }
    internal PdfSampledFunction(float[] domain, float[] range, int[] sizes, float[] samples, int bitsPerSample)
        : this() {
        CheckParameters(domain, range, sizes, samples);
    }
    /// <summary>
    /// Every constructor chains here, so the dictionary is always a content stream, which the
    /// SetSamples methods rely on when they cast it. One entry is set to the number 0.
    /// </summary>
    private PdfSampledFunction() : base(new ContentStream()) {
        Dictionary.SetItem(PdfNamedAction.DecryptString("¥", 11), new PdfNumber(0));
    }
    /// <summary>
    /// Taking System.Array lets one check serve byte, int and float samples. Nulls are tested in
    /// the order domain, range, samples, and all of them before any length.
    /// </summary>
    private void CheckParameters(float[] domain, float[] range, int[] sizes, System.Array samples) {
        if (domain != null) {
            if (range != null) {
                if (samples != null) {
                    int num = range.Length;
                    int num2 = domain.Length;
                    int num3 = samples.Length;
                    // An empty range or an empty domain throws ArgumentException.
                    if (num <= 0) {
                        throw new ArgumentException(PdfNamedAction.DecryptString("", 19), PdfNamedAction.DecryptString("", 19));
                    }
                    if (num2 <= 0) {
                        throw new ArgumentException(PdfNamedAction.DecryptString("", 19), PdfNamedAction.DecryptString("", 19));
                    }
                    // The product is divided as integers before it becomes a double. For example,
                    // range 6 and domain 2 give 12 / 4 = 3, so two samples throw and three pass.
                    double num4 = num * num2 / 4;
                    if (!(num3 < num4)) {
                        return;
                    }
                    throw new ArgumentException(PdfNamedAction.DecryptString("", 19), PdfNamedAction.DecryptString("", 19));
                }
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
            }
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
    }
    private void SetDomainAndRange(float[] domain, float[] range) {
        Domain = new PdfArray(domain);
        Range = new PdfArray(range);
    }
    private void SetSamples(int[] sizes, byte[] samples) {
        ContentStream pdfStreamDict = Dictionary as ContentStream;
		Dictionary.SetItem(PdfNamedAction.DecryptString("ƅ", 12), new PdfArray(sizes));
        // The 8 matches the one byte per sample written below, as 32 matches the four bytes per
        // int in the other overload.
        Dictionary.SetItem(PdfNamedAction.DecryptString("ƅ", 12), new PdfNumber(8));
        pdfStreamDict.WriteBytes(samples);
    }
    private void SetSamples(int[] sizes, int[] samples)
    {
        ContentStream pdfStreamDict = Dictionary as ContentStream;
		Dictionary.SetItem(PdfNamedAction.DecryptString("ƅ", 12), new PdfArray(sizes));
        Dictionary.SetItem(PdfNamedAction.DecryptString("ƅ", 12), new PdfNumber(32));
        // Each int takes four bytes from BitConverter in the machine's byte order. For three ints
        // the array is 12 bytes and the write offset steps 0, 4, 8.
        byte[] array = new byte[samples.Length * 4];
        int num = 0;
		int[] array_ = samples;
        for (int i = 0; i < array_.Length; i++)
        {
		    int item = array_[i];
            byte[] value = BitConverter.GetBytes(item);
            value.CopyTo(array, num);
            num += 4;
        }
        pdfStreamDict.WriteBytes(array);
        array = null;
    }
}
