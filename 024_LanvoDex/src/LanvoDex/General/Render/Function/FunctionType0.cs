using System;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.Function
{
    /// <summary>
    /// Implements a sampled function of type 0.
    /// </summary>
    public class FunctionType0 : PDFFunction
    {

        protected internal const int LINEAR_INTERPOLATION = 1;

        protected internal const int CUBIC_INTERPOLATION = 3;

        /// <summary>
        /// Holds the size values.
        /// </summary>
        private int[] size;

        private int bitsPerSample;

        private int order = LINEAR_INTERPOLATION;

        /// <summary>
        /// Holds the encode values.
        /// </summary>
        private float[] encode;

        /// <summary>
        /// Holds the decode values.
        /// </summary>
        private float[] decode;

        /// <summary>
        /// Holds the samples.
        /// </summary>
        private double[] samples;

        /// <summary>
        /// Constructor
        /// </summary>
        protected internal FunctionType0()
            : base(0)
        {
        }

        /**
         * Parses the entries and the sample stream of this function.
         * @param obj The object holding this function
         */
        internal override void Parse(IStatusHolder obj)
        {

            IStatusHolder size = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 16));
            if (size != null)
            {
                PdfArray sizeArray = size is PdfReference ? (size as PdfReference).ResolvedObject as PdfArray : size as PdfArray;
                int[] values = new int[sizeArray.Count];
                for (int i = 0; i < sizeArray.Count; i++)
                {
                    values[i] = (sizeArray[i] as NumericPrimitive).IntValue;
                }
                this.Size = values;
            }
            else
            {
                throw new Exception("Size required for type 0 function.");
            }
            IStatusHolder bitsPerSample = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 16));
            if (bitsPerSample != null)
            {
                BitsPerSample = (bitsPerSample as NumericPrimitive).IntValue;
            }
            else
            {
                throw new Exception("BitsPerSample required for type 0 functions");
            }

            //Optional
            IStatusHolder order = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 16));
            if (order != null)
            {
                Order = (order as NumericPrimitive).IntValue;
            }

            //Optional
            IStatusHolder encode = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 16));
            if (encode != null)
            {
                PdfArray encodeArray = encode is PdfReference ? (encode as PdfReference).ResolvedObject as PdfArray : encode as PdfArray;
                float[] values = new float[encodeArray.Count];
                for (int i = 0; i < encodeArray.Count; i++)
                {
                    values[i] = (encodeArray[i] as NumericPrimitive).Priority;
                }
                Encode = values;
            }

            //Optional
            IStatusHolder decode = PdfResolver.GetValue(obj, PdfNamedAction.DecodeString(",<.?-", 16));
            if (decode != null)
            {
                PdfArray decodeArray = decode is PdfReference ? (decode as PdfReference).ResolvedObject as PdfArray : decode as PdfArray;
                float[] values = new float[decodeArray.Count];
                for (int i = 0; i < decodeArray.Count; i++)
                {
                    values[i] = (decodeArray[i] as NumericPrimitive).Priority;
                }
                this.Decode = values;
            }

            if (!(obj is PdfReference))
            {
                return;
            }
            ContentStream stream = (obj as PdfReference).ResolvedObject as ContentStream;
            if (stream != null)
            {
                stream.ResolveReferences();
                Samples = ReadSamples(this.size, NumOutputs, this.bitsPerSample, stream.DataStream.ToArray());
            }
        }

        /**
         * Calculates and returns the outputs to the given inputs.
         * @param inputs List of input values of the function
         * @return List of output values of the function
         */
        protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
        {

            //n-linear interpolation
            int m = 1 << NumInputs; //2^m
            float[] e = new float[m];
            int[] f = new int[m];
            for (int i = 0; i < m; i++)
            {
                e[i] = 1;
            }

            int stride = NumOutputs;
            int bit = 1;
            for (int j = 0; j < NumInputs; j++)
            {
                float x = inputs[inputOffset + j];
                float xd = GetDomain(2 * j);
                float yd = GetDomain(2 * j + 1);
                //Restricting inputs to the defined domain (if a an input
                // is not within the defined domain, the nearest value is chosen).
                float x2 = Math.Min(Math.Max(x, xd), yd);
                float xo = Interpolate(x2, xd, yd, GetEncode(2 * j), GetEncode(2 * j + 1));
                int n = GetSize(j);
                xo = Math.Min(Math.Max(xo, 0), n - 1);
                int xi0 = xo < n - 1 ? (int)Math.Floor(xo) : (int)(xo - 1);
                float p0 = xi0 + 1 - xo;
                float r = xo - xi0;
                int ind0 = xi0 * stride;
                int ind1 = ind0 + stride;
                for (int k = 0; k < m; k++)
                {
                    if ((k & bit) == 0)
                    {
                        e[k] *= p0;
                        f[k] += ind0;
                    }
                    else
                    {
                        e[k] *= r;
                        f[k] += ind1;
                    }
                }
                stride *= n;
                bit <<= 1;
            }
            for (int j = 0; j < NumOutputs; j++)
            {
                float x = 0;
                for (int k = 0; k < m; k++)
                {
                    int index = f[k] + j;
                    if (index < 0 || index > Samples.Length - 1)
                    {
                        continue;
                    }
                    x += (float)Samples[index] * e[k];
                }
                x = Interpolate(x, 0, 1, GetDecode(2 * j), GetDecode(2 * j + 1));
                outputs[outputOffset + j] = Math.Min(Math.Max(x, GetRange(2 * j)), GetRange(2 * j + 1));
            }
            return outputs;
        }

        /**
         * Returns the Size value for the specific dimension.
         * @param dimension index of the dimension 
         * @return Size value for that dimension
         */
        protected internal int GetSize(int dimension)
        {
            return size[dimension];
        }
        protected internal int[] Size
        {
            set
            {
                size = value;
            }
        }

        protected internal int BitsPerSample
        {
            get
            {
                return bitsPerSample;
            }
            set
            {
                bitsPerSample = value;
            }
        }

        protected internal int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        /**
        * Returns the specified Encode value for the given index.
        * @param i index of the encode array which shhould be returned
        * @return specified Encode value
        */
        protected internal float GetEncode(int i)
        {
            if (encode != null)
            {
                return encode[i];
            }
            else if (i % 2 == 0)
            {
                return 0;
            }
            else
            {
                return GetSize(i / 2) - 1;
            }
        }
        protected internal float[] Encode
        {
            set
            {
                encode = value;
            }
        }

        /**
         * Returns the specified Decode value for the given index.
         * @param i index of the decode array which shhould be returned
         * @return specified Decode value
         */
        protected internal float GetDecode(int i)
        {
            if (decode != null)
            {
                return decode[i];
            }
            else
            {
                return GetRange(i);
            }
        }
        protected internal float[] Decode
        {
            set
            {
                decode = value;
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
        /// Reads a sampled stream encoding starting with the highest order sample
        /// in the order given by the domain of the pdf function
        /// </summary>
        /// <param name="sizes"></param>
        /// <param name="numOutputs"></param>
        /// <param name="bitsPerSample"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private double[] ReadSamples(int[] sizes, int numOutputs, int bitsPerSample, byte[] data) 
        {
            long available = bitsPerSample > 0 ? (long)data.Length * 8 / bitsPerSample : 0;
            long count = numOutputs;
            if (count < 0 || count > available)
            {
                throw new Exception("Sample data too short for type 0 function.");
            }
            for (int b = 0; b < sizes.Length; b++)
            {
                if (sizes[b] < 0 || (sizes[b] != 0 && count > available / sizes[b]))
                {
                    throw new Exception("Sample data too short for type 0 function.");
                }
                count *= sizes[b];
            }
            int i = (int)count;
            double[] result = new double[i];
            int bits = 0;
            int _byte = 0;
            double scale = 1d / (Math.Pow(2, bitsPerSample) - 1); //2^BitsPerSample - 1
            int ptr = 0;
            int index = 0;
            while (index < i)
            {
                #region Bits

                while (bits < bitsPerSample)
                {
                    _byte <<= 8;
                    _byte |= data[ptr++];
                    bits += 8;
                }


                bits -= bitsPerSample;
                result[index] = ((_byte >> bits) * scale);
                _byte &= (1 << bits) - 1;

                #endregion
                index++;
            }


            return result;
        }

        /**
         * Interpolation between two values.
         * @param x 
         * @param xmin
         * @param xmax
         * @param ymin 
         * @param ymax 
         * @return Interpolated Value
         */
        public static float Interpolate(float x, float xmin, float xmax, float ymin, float ymax)
        {
            if (xmin == xmax)
            {
                return ymin;
            }
            else
            {
                return ymin + (x - xmin) * (ymax - ymin) / (xmax - xmin);
            }
        }


    }
}
