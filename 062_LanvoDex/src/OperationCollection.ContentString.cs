// The content text of the parsed operations (015 OperatorCollection.ToContentString: each operation's operands and
// operator, as 024 ContentOperation.FormatContent writes them), read by 015 PdfPageLayer.WriteRecords.
using System.Text;

internal partial class OperationCollection
{
    internal string ToContentString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (ContentOperation operation in this)
        {
            builder.Append(operation.FormatContent());
        }
        return builder.ToString();
    }
}
