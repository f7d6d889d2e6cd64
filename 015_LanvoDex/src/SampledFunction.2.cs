/*
 * Builds a sampled PDF function whose stream content holds the sample table. Each constructor
 * first runs the private one, which creates the stream and sets one numeric entry to 0, and then
 * validates its arguments. The byte and int versions go on to store domain and range as arrays.
 * They then write a size array, a sample width number (8 or 32) and the sample bytes.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Functions;

internal class SampledFunction : PdfFunction
{
	internal SampledFunction(float[] domain, float[] range, int[] size, byte[] samples)
		: this()
	{
		Validate(domain, range, size, samples);
		SetDomainAndRange(domain, range);
		SetSamples(size, samples);
	}

	internal SampledFunction(float[] domain, float[] range, int[] size, int[] samples)
		: this()
	{
		Validate(domain, range, size, samples);
		SetDomainAndRange(domain, range);
		SetSamples(size, samples);
	}

	internal SampledFunction(float[] domain, float[] range, int[] size, float[] samples, int bitsPerSample)
		: this()
	{
		Validate(domain, range, size, samples);
	}

	private SampledFunction()
		: base(new PdfStreamContent())
	{
		Dictionary.SetProperty(PdfNamedAction.b("\u3c34", 13), new PdfNumber(0));
	}

	private void Validate(float[] domain, float[] range, int[] size, Array samples)
	{
		if (domain == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c35", 2));
		}
		if (range == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c35", 2));
		}
		if (samples == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u3c35", 2));
		}
		int rangeLength = range.Length;
		int domainLength = domain.Length;
		int sampleCount = samples.Length;
		if (domainLength <= 0)
		{
			throw new ArgumentException(PdfNamedAction.b("\u3c35", 2), PdfNamedAction.b("\u3c35", 2));
		}
		if (rangeLength <= 0)
		{
			throw new ArgumentException(PdfNamedAction.b("\u3c35", 2), PdfNamedAction.b("\u3c35", 2));
		}
		// The product is divided in integer arithmetic before it becomes a double: range 6 and
		// domain 3 give 18 / 4 = 4, so four samples pass.
		double required = rangeLength * domainLength / 4;
		if (sampleCount < required)
		{
			throw new ArgumentException(PdfNamedAction.b("\u3c35", 2), PdfNamedAction.b("\u3c35", 2));
		}
	}

	private void SetDomainAndRange(float[] domain, float[] range)
	{
		Domain = new PdfArray(domain);
		Range = new PdfArray(range);
	}

	private void SetSamples(int[] size, byte[] samples)
	{
		PdfStreamContent stream = Dictionary as PdfStreamContent;
		Dictionary.SetProperty(PdfNamedAction.b("\u3c34", 12), new PdfArray(size));
		// The byte version records 8, and the stream takes the samples unchanged.
		Dictionary.SetProperty(PdfNamedAction.b("\u3c34", 12), new PdfNumber(8));
		stream.AppendBytes(samples);
	}

	private void SetSamples(int[] size, int[] samples)
	{
		PdfStreamContent stream = Dictionary as PdfStreamContent;
		Dictionary.SetProperty(PdfNamedAction.b("\u3c34", 18), new PdfArray(size));
		Dictionary.SetProperty(PdfNamedAction.b("\u3c34", 18), new PdfNumber(32));
		// Each int takes four bytes in the machine's byte order from BitConverter, so 3 samples
		// fill 12 bytes at offsets 0, 4 and 8.
		byte[] array = new byte[samples.Length * 4];
		int offset = 0;
		foreach (int sample in samples)
		{
			BitConverter.GetBytes(sample).CopyTo(array, offset);
			offset += 4;
		}
		stream.AppendBytes(array);
	}
}
