/*
 * Evaluates a sampled function. Parse reads Size, BitsPerSample and the optional Order, Encode and
 * Decode entries from a dictionary, then unpacks the stream's bit-packed samples into doubles
 * scaled to [0, 1]. DoFunction clips each input to its domain and maps it through Encode onto
 * sample-grid coordinates. It then blends the neighbouring grid samples by multilinear
 * interpolation and maps the blended value through Decode before clipping to Range. Encode and
 * Decode fall back to defaults when absent, but Samples and Size are only set by Parse, so Parse
 * must run before DoFunction.
 */
namespace LanvoDex.General.Render.Function
{
	using System;
	
	public class FunctionType0 : PDFFunction
	{
		protected internal const int LINEAR_INTERPOLATION = 1;
		protected internal const int CUBIC_INTERPOLATION = 3;
		/// <summary>
		/// Number of grid points per input dimension; the first dimension varies fastest in the
		/// sample array.
		/// </summary>
		private int[] size;
		private int bitsPerSample;
		private int order;
		private float[] encode;
		private float[] decode;
		/// <summary>
		/// Unpacked samples, each scaled to [0, 1], laid out with NumOutputs consecutive values per
		/// grid point.
		/// </summary>
		private double[] samples;
		
		/// <summary>
		/// Computes the sample count as the product of all sizes times numOutputs, rejecting
		/// negative sizes, counts above int.MaxValue and data holding fewer bits than needed. It
		/// then reads samples most significant bit first: for bits 4 and a byte 0xA3, the first
		/// sample is 10/15 and the second 3/15.
		/// </summary>
		private double[] samples2double(int[] sizes, int numOutputs, int bits, byte[] data)
		{
			long count = 1;
			int i = 0;
			int num2 = sizes.Length;
			while (i < num2)
			{
				if (sizes[i] < 0)
				{
					throw new Exception("Invalid " + "Size" + " entry in Function, Type 0");
				}
				count *= sizes[i];
				if (count > int.MaxValue)
				{
					throw new Exception("Invalid " + "Size" + " entry in Function, Type 0");
				}
				i++;
			}
			count *= numOutputs;
			if (count < 0 || count > int.MaxValue)
			{
				throw new Exception("Invalid sample count in Function, Type 0");
			}
			if (bits > 0 && count * bits > data.Length * 8L)
			{
				throw new Exception("Sample data too short in Function, Type 0");
			}
			int num = (int)count;
			double[] array = new double[num];
			int bitsAvailable = 0;
			int buffer = 0;
			// Divides by the largest raw value so samples land in [0, 1]; with 8 bits a raw 255
			// gives 1.0.
			double scale = 1.0 / (Math.Pow(2.0, bits) - 1.0);
			int j = 0;
			int index = 0;
			while (index < num)
			{
				// Tops up the buffer a byte at a time; bits left over from earlier bytes stay at
				// the low end and are read first.
				while (bitsAvailable < bits)
				{
					buffer <<= 8;
					buffer |= data[j++];
					bitsAvailable += 8;
				}
				bitsAvailable -= bits;
				array[index] = (buffer >> bitsAvailable) * scale;
				// Clears the bits just consumed so only unread bits remain for the next sample.
				buffer &= (1 << bitsAvailable) - 1;
				index++;
			}
			return array;
		}
		
		/// <summary>
		/// Each of the 2^NumInputs corners of the enclosing grid cell gets a weight and a sample
		/// offset; bit i of a corner index picks the low or high neighbour along dimension i.
		/// </summary>
		protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
		{
			int corners = 1 << NumInputs;
			float[] weights = new float[corners];
			int[] offsets = new int[corners];
			for (int k = 0; k < corners; k++)
			{
				weights[k] = 1f;
			}
			// Stride starts at NumOutputs and is multiplied by each dimension's size in turn,
			// matching the sample layout.
			int stride = NumOutputs;
			int bit = 1;
			for (int i = 0; i < NumInputs; i++)
			{
				float domainMin = GetDomain(2 * i);
				float domainMax = GetDomain(2 * i + 1);
				float clipped = Math.Min(Math.Max(inputs[inputOffset + i], domainMin), domainMax);
				float position = Interpolate(clipped, domainMin, domainMax, GetEncode(2 * i), GetEncode(2 * i + 1));
				int dimensionSize = GetSize(i);
				// Clamped to the grid so the computed offsets stay inside Samples.
				position = Math.Min(Math.Max(position, 0f), (dimensionSize - 1));
				// At the last grid point the lower index steps back one so a high neighbour still
				// exists: with size 4 and position 3, lower is 2, the low weight 0 and the high
				// weight 1. With position 2.3, lower is 2 and the weights are 0.7 and 0.3.
				int lower = position < dimensionSize - 1
					? (int)Math.Floor((double)position)
					: (int)(position - 1f);
				float lowWeight = lower + 1 - position;
				float highWeight = position - lower;
				int lowOffset = lower * stride;
				int highOffset = lowOffset + stride;
				for (int k = 0; k < corners; k++)
				{
					if ((k & bit) == 0)
					{
						weights[k] *= lowWeight;
						offsets[k] += lowOffset;
					}
					else
					{
						weights[k] *= highWeight;
						offsets[k] += highOffset;
					}
				}
				stride *= dimensionSize;
				bit <<= 1;
			}
			
			// Sums the weighted corner samples for each output, then maps the [0, 1] result
			// through Decode and clips it to Range.
			for (int n = 0; n < NumOutputs; ++n)
			{
				float value = 0f;
				int x = 0;
				while (x < corners)
				{
					value += (float)Samples[offsets[x] + n] * weights[x];
					x++;
				}
				value = Interpolate(value, 0f, 1f, GetDecode(2 * n), GetDecode(2 * n + 1));
				outputs[outputOffset + n] = Math.Min(Math.Max(value, GetRange(2 * n)), GetRange(2 * n + 1));
			}
			return outputs;
		}
		
		protected internal FunctionType0() : base(0)
		{
			order = 1;
		}
		
		/// <summary>
		/// Size and BitsPerSample are required and throw when missing; Order, Encode and Decode are
		/// optional.
		/// </summary>
		internal override void Parse(IEnabledState obj)
		{
			// Parse Size
			IEnabledState c = MatrixHelper.GetEntry(obj, "Size");
			
			if (c != null)
			{
				// The entry may be an indirect reference, which is resolved to the array before
				// reading.
				PdfArray2 sizeArray = c is IndirectObjectEntry
					? (c as IndirectObjectEntry).GetOrCreateObject() as PdfArray2
					: c as PdfArray2;
				int getCount = sizeArray.ItemCount();
				int[] array = new int[getCount];
				int i = 0;
				while (i < getCount)
				{
					array[i] = ((PdfNumber)sizeArray.GetItem(i)).IntValue;
					i++;
				}
				Size = array;
				
				c = MatrixHelper.GetEntry(obj, "BitsPerSample");
				if (c != null)
				{
					BitsPerSample = ((PdfNumber)c).IntValue;
					c = MatrixHelper.GetEntry(obj, "Order");
					if (c != null)
					{
						Order = ((PdfNumber)c).IntValue;
					}
					
					c = MatrixHelper.GetEntry(obj, "Encode");
					if (c != null)
					{
						PdfArray2 encodeArray = c is IndirectObjectEntry
							? (c as IndirectObjectEntry).GetOrCreateObject() as PdfArray2
							: c as PdfArray2;
						float[] encodeValues = new float[encodeArray.ItemCount()];
						for (int j = 0; j < encodeArray.ItemCount(); j++)
						{
							encodeValues[j] = ((PdfNumber)encodeArray.GetItem(j)).FloatValue();
						}
						Encode = encodeValues;
					}
					
					c = MatrixHelper.GetEntry(obj, "Decode");
					if (c != null)
					{
						PdfArray2 decodeArray = c is IndirectObjectEntry
							? (c as IndirectObjectEntry).GetOrCreateObject() as PdfArray2
							: c as PdfArray2;
						float[] decodeValues = new float[decodeArray.ItemCount()];
						for (int j = 0; j < decodeArray.ItemCount(); j++)
						{
							decodeValues[j] = ((PdfNumber)decodeArray.GetItem(j)).FloatValue();
						}
						Decode = decodeValues;
					}
					// Samples are read only when the dictionary is an indirect entry resolving to
					// a stream; otherwise Samples is left unset. The sample count uses NumOutputs
					// from the base class.
					if (obj is IndirectObjectEntry)
					{
						PdfStream stream = (obj as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
						if (stream != null)
						{
							stream.WriteReferencedObjects();
							Samples = samples2double(size, NumOutputs, bitsPerSample, stream.Buffer.ToArray());
						}
					}
				}
				else
				{
					throw new Exception("BitsPerSample" + " entry missing in Function, Type 0");
				}
			}
			else
			{
				throw new Exception("Size" + " entry missing in Function, Type 0");
			}
		}
		
		protected internal int GetSize(int dimension)
		{
			return this.size[dimension];
		}
		
		/// <summary>
		/// Sets the size.
		/// </summary>
		protected internal int[] Size
		{
			set
			{
				this.size = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the bits per sample.
		/// </summary>
		protected internal int BitsPerSample
		{
			get
			{
				return this.bitsPerSample;
			}
			set
			{
				this.bitsPerSample = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the order.
		/// </summary>
		protected internal int Order
		{
			get
			{
				return this.order;
			}
			set
			{
				this.order = value;
			}
		}
		
		/// <param name="i">the index.</param>
		protected internal float GetEncode(int i)
		{
			// Without an Encode array, dimension i maps onto 0 to Size[i] - 1, so even indices
			// give 0 and odd ones the last grid index.
			if (this.encode != null)
			{
				return this.encode[i];
			}
			if (i % 2 != 0)
			{
				return GetSize(i / 2) - 1;
			}
			return 0f;
		}
		
		/// <summary>
		/// Sets the encode parameter array.
		/// </summary>
		protected internal float[] Encode
		{
			set
			{
				this.encode = value;
			}
		}
		
		/// <summary>
		/// Without a Decode array, falls back to the Range entry with the same index.
		/// </summary>
		protected internal float GetDecode(int i)
		{
			if (this.decode != null)
			{
				return this.decode[i];
			}
			return GetRange(i);
		}
		
		/// <summary>
		/// Sets the decode parameter array.
		/// </summary>
		protected internal float[] Decode
		{
			set
			{
				this.decode = value;
			}
		}
		
		protected internal double[] Samples
		{
			get
			{
				return samples;
			}
			set
			{
				samples = value;
			}
		}
		
		/// <summary>
		/// Maps a value from the input interval onto the output interval.
		/// </summary>
		/// <param name="x">the value.</param>
		/// <param name="xmin">the minimum input value.</param>
		/// <param name="xmax">the maximum input value.</param>
		/// <param name="ymin">the minimum output value.</param>
		/// <param name="ymax">the maximum output value.</param>
		public static float Interpolate(float x, float xmin, float xmax, float ymin, float ymax)
		{
			// Degenerate intervals return ymin instead of dividing by zero; otherwise x = 5 in [0,
			// 10] mapped onto [0, 1] gives 0.5.
			if (xmin == xmax)
			{
				return ymin;
			}
			if (ymin == ymax)
			{
				return ymin;
			}
			
			return ymin + (x - xmin) * (ymax - ymin) / (xmax - xmin);
		}
	}
}
