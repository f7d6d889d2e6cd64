// The /FunctionType entry of the function dictionary under the name the function writers and brushes use
// (015 StitchingFunction: FunctionType = new PdfNumber(3); PdfRadialGradientBrush.Clone: Function.FunctionType).
namespace LanvoDex.Functions
{
    public abstract partial class PdfFunction
    {
        internal PdfNumber FunctionType
        {
            get { return Dictionary.GetItem("FunctionType") as PdfNumber; }
            set { Dictionary.SetItem("FunctionType", value); }
        }
    }
}
