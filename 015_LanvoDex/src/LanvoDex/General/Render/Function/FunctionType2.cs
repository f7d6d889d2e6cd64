/*
 * Evaluates an exponential interpolation function: Parse reads the required N exponent and the
 * optional C0 and C1 arrays, and DoFunction computes C0 + x^N * (C1 - C0) for each output from the
 * first input. Without C0 and C1 the function yields a single output running from 0 to 1.
 */
using System;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
namespace LanvoDex.General.Render.Function
{
	public class FunctionType2 : PDFFunction
	{
		private float[] c0;
		private float[] c1;
		private float exponent;
		public FunctionType2()
			: base(2)
		{
			// Defaults give one output going from 0 at input 0 to 1 at input 1.
			this.c0 = new float[1];
			this.c1 = new float[]{1};
		}
		/// <param name="obj">The dictionary for the function.</param>
		/// <exception cref="T:System.Exception">The N entry is missing.</exception>
		internal override void Parse(IEnabledState obj)
		{
			IEnabledState exponentEntry = MatrixHelper.GetEntry(obj, "N");
			if (exponentEntry != null)
			{
				// N is required; Parse throws before reading C0 or C1 when it is missing.
				Exponent = ((PdfNumber)exponentEntry).FloatValue();
			}
			else
			{
				throw new Exception("N" + " entry missing in FunctionType2 dictionary");
			}
			IEnabledState c0Entry = MatrixHelper.GetEntry(obj, "C0");
			if (c0Entry != null)
			{
				// An indirect reference is resolved to the array before its numbers are read.
				PdfArray2 c0Array = c0Entry is IndirectObjectEntry
					? (c0Entry as IndirectObjectEntry).GetOrCreateObject() as PdfArray2
					: c0Entry as PdfArray2;
				float[] array = new float[c0Array.ItemCount()];
				for (int i = 0; i < c0Array.ItemCount(); i++)
				{
					array[i] = ((PdfNumber)c0Array.GetItem(i)).FloatValue();
				}
				C0Values = array;
			}
			IEnabledState c1Entry = MatrixHelper.GetEntry(obj, "C1");
			if (c1Entry != null)
			{
				PdfArray2 c1Array = c1Entry is IndirectObjectEntry
					? (c1Entry as IndirectObjectEntry).GetOrCreateObject() as PdfArray2
					: c1Entry as PdfArray2;
				float[] array2 = new float[c1Array.ItemCount()];
				for (int j = 0; j < c1Array.ItemCount(); j++)
				{
					array2[j] = ((PdfNumber)c1Array.GetItem(j)).FloatValue();
				}
				C1Values = array2;
			}
		}
		/// <summary>
		/// The output count is the length of C0; for N 2, input 0.5, C0 [0] and C1 [1] the output
		/// is 0.25. An empty outputs array is replaced by a new one sized for the offset plus the
		/// outputs, and the input is not clipped to the domain here.
		/// </summary>
		protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
		{
			float num = inputs[inputOffset];
			if (outputs.Length == 0)
			{
				outputs = new float[c0.Length + outputOffset];
			}
			for (int i = 0; i < c0.Length; i++)
			{
				outputs[i + outputOffset] = GetC0(i) + (float)(Math.Pow((double)num, (double)Exponent) * (double)(GetC1(i) - GetC0(i)));
			}
			return outputs;
		}
		public float Exponent
		{
			get
			{
				return this.exponent;
			}
			set
			{
				this.exponent = value;
			}
		}
		public float GetC0(int index)
		{
			return this.c0[index];
		}
		protected internal float[] C0Values
		{
			set
			{
				this.c0 = value;
			}
		}
		public float GetC1(int index)
		{
			return this.c1[index];
		}
		protected internal float[] C1Values
		{
			set
			{
				this.c1 = value;
			}
		}
	}
}
