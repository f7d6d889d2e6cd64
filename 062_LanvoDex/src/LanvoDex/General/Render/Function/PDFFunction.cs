using System;

namespace LanvoDex.General.Render.Function
{
    // Base of the PDF function evaluators (FunctionType0 sampled, FunctionType2 exponential): held by no folder,
    // written from its callers. Subclasses parse their own entries (Parse) and evaluate one input set (DoFunction);
    // the base holds /Domain and /Range (PDF 32000-1, 7.10.1) and builds the evaluator of a function object
    // (colour space tint transforms, shading functions, image /Separation and /DeviceN).
    public abstract class PDFFunction
    {
        private int functionType;
        private float[] domain;
        private float[] range;

        protected PDFFunction(int functionType)
        {
            this.functionType = functionType;
        }

        public int FunctionType
        {
            get { return functionType; }
        }

        // The /Domain array (2 x NumInputs values).
        public float[] Domain
        {
            get { return domain; }
        }

        public int NumInputs
        {
            get { return domain == null ? 0 : domain.Length / 2; }
        }

        public int NumOutputs
        {
            get { return range == null ? 0 : range.Length / 2; }
        }

        protected internal float GetDomain(int i)
        {
            return domain[i];
        }

        protected internal float GetRange(int i)
        {
            if (range == null)
            {
                return (i % 2 == 0) ? float.MinValue : float.MaxValue;
            }
            return range[i];
        }

        internal abstract void Parse(IEnabledState obj);

        protected internal abstract float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset);

        // Evaluates the function: inputs clipped to /Domain, outputs to /Range.
        public float[] Calculate(float[] inputs)
        {
            float[] clipped = new float[inputs.Length];
            for (int i = 0; i < inputs.Length; i++)
            {
                clipped[i] = (domain != null && 2 * i + 1 < domain.Length)
                    ? Math.Min(Math.Max(inputs[i], domain[2 * i]), domain[2 * i + 1])
                    : inputs[i];
            }
            float[] outputs = DoFunction(clipped, 0, new float[NumOutputs], 0);
            if (range != null)
            {
                for (int i = 0; i < outputs.Length && 2 * i + 1 < range.Length; i++)
                {
                    outputs[i] = Math.Min(Math.Max(outputs[i], range[2 * i]), range[2 * i + 1]);
                }
            }
            return outputs;
        }

        // The evaluator of a function dictionary or stream (or a reference to one) by its /FunctionType;
        // null for a type this build has no evaluator for (4, PostScript calculator: the built calculator, 015 StringTable,
        // keys its operator table by hidden strings, so it cannot be built).
        internal static PDFFunction Create(PdfObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            PdfNumber type = Resolve(MatrixHelper.GetEntry(obj, "FunctionType")) as PdfNumber;
            if (type == null)
            {
                return null;
            }
            PDFFunction function;
            switch (type.IntValue)
            {
                case 0:
                    function = new FunctionType0();
                    break;
                case 2:
                    function = new FunctionType2();
                    break;
                case 3:
                    function = new StitchingFunctionType3();
                    break;
                default:
                    return null;
            }
            function.domain = ReadNumbers(MatrixHelper.GetEntry(obj, "Domain"));
            function.range = ReadNumbers(MatrixHelper.GetEntry(obj, "Range"));
            function.Parse(obj);
            return function;
        }

        // The callers' other name of Create (062 ColorPatternBinding, 024 ShadingRenderer).
        internal static PDFFunction CreateFunction(PdfObject obj)
        {
            return Create(obj);
        }

        internal static PdfObject Resolve(PdfObject obj)
        {
            IndirectObjectEntry reference = obj as IndirectObjectEntry;
            return reference != null ? reference.GetOrCreateObject() : obj;
        }

        internal static float[] ReadNumbers(PdfObject obj)
        {
            PdfArray2 array = Resolve(obj) as PdfArray2;
            if (array == null)
            {
                return null;
            }
            float[] values = new float[array.ItemCount()];
            for (int i = 0; i < values.Length; i++)
            {
                PdfNumber number = Resolve(array.GetItem(i)) as PdfNumber;
                values[i] = number == null ? 0f : number.FloatValue();
            }
            return values;
        }
    }

    // Type 3 (stitching) function (PDF 32000-1, 7.10.4): /Functions k one-input functions over the /Domain split at
    // /Bounds, each subdomain mapped by /Encode. The library's own gradient brushes write it (PdfColorBlend ->
    // StitchingFunction), so pages drawn with them need it to render.
    internal class StitchingFunctionType3 : PDFFunction
    {
        private PDFFunction[] functions;
        private float[] bounds;
        private float[] encode;

        internal StitchingFunctionType3()
            : base(3)
        {
        }

        internal override void Parse(IEnabledState obj)
        {
            PdfArray2 list = Resolve(MatrixHelper.GetEntry(obj, "Functions")) as PdfArray2;
            if (list == null)
            {
                throw new Exception("Functions entry missing in Function, Type 3");
            }
            functions = new PDFFunction[list.ItemCount()];
            for (int i = 0; i < functions.Length; i++)
            {
                functions[i] = Create(list.GetItem(i));
            }
            bounds = ReadNumbers(MatrixHelper.GetEntry(obj, "Bounds")) ?? new float[0];
            encode = ReadNumbers(MatrixHelper.GetEntry(obj, "Encode"));
        }

        protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
        {
            float x = inputs[inputOffset];
            int k = 0;
            while (k < bounds.Length && x >= bounds[k])
            {
                k++;
            }
            float low = k == 0 ? GetDomain(0) : bounds[k - 1];
            float high = k == bounds.Length ? GetDomain(1) : bounds[k];
            float e0 = encode != null ? encode[2 * k] : 0f;
            float e1 = encode != null ? encode[2 * k + 1] : 1f;
            float t = FunctionType0.Interpolate(x, low, high, e0, e1);
            float[] result = functions[k] == null ? new float[0] : functions[k].Calculate(new float[] { t });
            if (outputs.Length < result.Length + outputOffset)
            {
                outputs = new float[result.Length + outputOffset];
            }
            Array.Copy(result, 0, outputs, outputOffset, result.Length);
            return outputs;
        }
    }
}
