// Written from its caller (PDFFunction.Create, /FunctionType 4) and the library's own calculator (015 StringTable): the Type 4 (PostScript calculator) function of the PDF Reference (3.9.4).
using System.Collections.Generic;
using System.Text;

namespace LanvoDex.General.Render.Function
{
    // The stream holds a { ... } program of calculator operators. The inputs are pushed (the first deepest),
    // the program runs on that stack, and the values left on it are the outputs (the first deepest).
    internal class PostScriptFunctionType4 : PDFFunction
    {
        private string program;

        internal PostScriptFunctionType4()
            : base(4)
        {
        }

        internal override void Parse(IEnabledState obj)
        {
            PdfStream stream = Resolve(obj) as PdfStream;
            if (stream == null)
            {
                throw new System.Exception("Function, Type 4 is not a stream");
            }
            stream.Decompress();
            program = Encoding.ASCII.GetString(stream.Buffer.ToArray());
        }

        protected internal override float[] DoFunction(float[] inputs, int inputOffset, float[] outputs, int outputOffset)
        {
            Stack<object> stack = new Stack<object>();
            for (int i = inputOffset; i < inputs.Length; i++)
            {
                stack.Push((double)inputs[i]);
            }
            object[] values = StringTable.ParseInto(program, stack);
            int count = NumOutputs > 0 ? System.Math.Min(NumOutputs, values.Length) : values.Length;
            if (outputs.Length < count + outputOffset)
            {
                outputs = new float[count + outputOffset];
            }
            int first = values.Length - count;
            for (int i = 0; i < count; i++)
            {
                outputs[outputOffset + i] = (float)System.Convert.ToDouble(values[first + i]);
            }
            return outputs;
        }
    }
}
