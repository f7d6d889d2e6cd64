using System;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.Function
{
    /**
	 * Implements a function of type 2 (exponential interpolation)
	 */
    public class FunctionType2 : PDFFunction
    {

        /// <summary>
        /// Holds the exponent N.
        /// </summary>
        private float exponent;

        public float Exponent
        {
            get
            {
                return exponent;
            }
            set
            {
                exponent = value;
            }
        }

        /// <summary>
        /// Holds the values describing the C0 vector.
        /// </summary>
        private float[] c0 = new float[1];
        public float GetC0(int index)
        {
            return c0[index];
        }

        protected internal float[] C0
        {
           set
            {
                c0 = value;
            }
        }

        /// <summary>
        /// Holds the values describing the C1 vector.
        /// </summary>
        private float[] c1 = new float[] { 1.0f };
        public float GetC1(int index)
        {
            return c1[index];
        }
        protected internal float[] C1
        {
            set
            {
                c1 = value;
            }
        }

        /// <summary>
        /// Constructor constructs an instance of the type 2 fucntion.
        /// </summary>
        public FunctionType2()
            : base(2)
        {
        }


        internal override void Parse(IStatusHolder obj)
        {

            IStatusHolder n = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 18));
            if (n != null)
            {
                Exponent = (n as NumericPrimitive).Priority;
            }
            else
            {
                throw new Exception("N property required but missing in type 2 fucntion!");
            }
            IStatusHolder c0 = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 18));
            if (c0 != null)
            {
                PdfArray array = c0 is PdfReference ? (c0 as PdfReference).ResolvedObject as PdfArray : c0 as PdfArray;
                float[] values = new float[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    values[i] = (array[i] as NumericPrimitive).Priority;
                }
                C0 = values;
            }
            IStatusHolder c1 = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 18));
            if (c1 != null)
            {
                PdfArray array = c1 is PdfReference ? (c1 as PdfReference).ResolvedObject as PdfArray : c1 as PdfArray;
                float[] values = new float[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    values[i] = (array[i] as NumericPrimitive).Priority;
                }
                C1 = values;
            }
        }

        /**
         * Method calculates and returns the outputs for the given inputs.
         * @param inputs List of input values
         * @return List of output values
         */
        protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
        {

            //PDF 32000-1:2008 8.9.8.1
            //For each j from 0 to (n - 1): f0(x) = C0j + xN × (C1j - C0j)

            //fj(x) = C0j + x^N × (C1j - C0j)

            float x = inputs[inputOffset];

            if (outputs.Length == 0)
            {
                outputs = new float[this.c0.Length + outputOffset];
            }
            for (int j = 0; j < this.c0.Length; j++)
            {
                outputs[j + outputOffset] = GetC0(j) + (float)(Math.Pow(x, Exponent) * (GetC1(j) - GetC0(j)));
            }

            return outputs;
        }

    }
}
