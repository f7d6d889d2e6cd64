// The flow-format attribute set's getter and setter under the names 062 HtmlWriter.2 (GetValue) and 024 ElementFilter (SetAttribute) call them, forwarded to its indexer and Add.
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class FormatAttributes
{
    internal object GetValue(FormatAttributeEnum key)
    {
        return this[key];
    }

    internal void SetAttribute(FormatAttributeEnum key, object value)
    {
        Add(key, value);
    }
}
