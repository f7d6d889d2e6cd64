// The PDF number (062 copy) under the accessor names its callers in the other renderings use;
// GetStatus/GetIndex of this copy return the integer and the float value, SetIndex sets the integer.
internal partial class PdfNumber
{
    internal int IntValue { get { return GetStatus(); } set { SetIndex(value); } }
    internal int GetIntValue() { return GetStatus(); }
    internal float FloatValue() { return GetIndex(); }
}
