/*
 * Builds a sampled function over a content stream: each constructor chains to the private
 * constructor, which creates the stream and sets a numeric property to 0, then validates the
 * inputs. The byte and int overloads also store the domain and range arrays, a size array, a
 * sample bit width and the sample data in the stream.
 */
using System;
using LanvoDex.Actions;

namespace LanvoDex.Functions
{
	internal class SampledFunctionBuilder : PdfFunction
	{
		internal SampledFunctionBuilder(float[] domain, float[] range, int[] size, byte[] samples)
			: this()
		{
			InitSampledFunction(domain, range, size, samples);
			InitRangeDomain(domain, range);
			InitSizeSamples(size, samples);
		}

		internal SampledFunctionBuilder(float[] domain, float[] range, int[] size, int[] samples)
			: this()
		{
			InitSampledFunction(domain, range, size, samples);
			InitRangeDomain(domain, range);
			InitSizeSamples(size, samples);
		}

		internal SampledFunctionBuilder(float[] domain, float[] range, int[] size, float[] samples, int bps)
			: this()
		{
			InitSampledFunction(domain, range, size, samples);
		}

		private SampledFunctionBuilder()
			: base(new ContentStream())
		{
			Dictionary.SetProperty(PdfNamedAction.b("", 17), new NumericPrimitive(0));
		}

		private void InitSampledFunction(float[] domain, float[] range, int[] size, Array samples)
		{
			if (domain == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 19));
			}
			if (range == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 19));
			}
			if (samples == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 19));
			}
			// Counts are read once, and samples.Length works for any array type passed in.
			int num = range.Length;
			int num2 = domain.Length;
			int num3 = samples.Length;
			// An empty domain or an empty range (the else branch) throws.
			if (num2 <= 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
			}
			if (num > 0)
			{
				// Integer division happens before widening, e.g. range 6 and domain 2 give 12/4 =
				// 3, so at least 3 samples are required.
				double num4 = num * num2 / 4;
				if (num3 < num4)
				{
					throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
				}
			}
			else
			{
				throw new ArgumentException(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
			}
		}

		private void InitRangeDomain(float[] domain, float[] range)
		{
			Domain = new PdfArray(domain);
			Range = new PdfArray(range);
		}

		private void InitSizeSamples(int[] size, byte[] samples)
		{
			// The cast relies on the private constructor having given the base a ContentStream.
			ContentStream contentStream = Dictionary as ContentStream;
			Dictionary.SetProperty(PdfNamedAction.b("", 19), new PdfArray(size));
			// 8 matches one byte per sample.
			Dictionary.SetProperty(PdfNamedAction.b("", 19), new NumericPrimitive(8));
			contentStream.WriteBytes(samples);
		}

		private void InitSizeSamples(int[] size, int[] samples)
		{
			ContentStream contentStream = Dictionary as ContentStream;
			Dictionary.SetProperty(PdfNamedAction.b("", 0), new PdfArray(size));
			// 32 matches the four bytes each int becomes below.
			Dictionary.SetProperty(PdfNamedAction.b("", 0), new NumericPrimitive(32));
			byte[] array = new byte[samples.Length * 4];
			int num = 0;
			int[] array2 = samples;
			foreach (int value in array2)
			{
				// BitConverter uses the machine's byte order; num advances by 4 so each value
				// fills its own slot.
				BitConverter.GetBytes(value).CopyTo(array, num);
				num += 4;
			}
			contentStream.WriteBytes(array);
		}
	}
}
