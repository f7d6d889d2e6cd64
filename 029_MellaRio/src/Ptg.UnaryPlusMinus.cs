/*
 * An operator node that joins the text of its two children. Compute reduces each child and returns
 * the first error it meets, checking left before right. It gives a value error when a reduced
 * child has no string value, and otherwise concatenates the two texts.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringOperandToken : OperatorNode
{
    public override byte Priority
    {
        get { return 8; }
    }

    public override void AppendSymbol(StringBuilder builder, ParseContext context)
    {
        int iParamNameId = 12;
        builder.Append(RecordTableEnumerator.GetString("", iParamNameId));
    }

    public override int Precedence
    {
        get { return 5; }
    }

    protected override Expression Compute(ParseContext context)
    {
        string left = null;
        Expression node = this.LeftChild();
        if (node != null)
        {
            node = node.Reduce(context);
            if (node != null)
            {
                if (node.Kind == SlotKind.Error)
                {
                    return node;
                }
                // A null lookup means the operand cannot be read as text, so the whole join fails
                // with a value error.
                StringValue value = node.Lookup(context);
                if (value == null)
                {
                    return ErrorPtg.ValueError;
                }
                left = value.Text();
            }
        }

        string right = null;
        node = this.RightChild();
        if (node != null)
        {
            node = node.Reduce(context);
            if (node != null)
            {
                if (node.Kind == SlotKind.Error)
                {
                    return node;
                }
                StringValue value = node.Lookup(context);
                if (value == null)
                {
                    return ErrorPtg.ValueError;
                }
                right = value.Text();
            }
        }

        // Missing or null-reducing children count as absent, not as empty text. Both absent gives
        // StringValue.empty, and one absent gives the other side alone. Left "ab" with right "cd"
        // gives "abcd".
        if (left == null)
        {
            if (right == null)
            {
                return StringValue.empty;
            }
            return new StringValue(right);
        }
        if (right == null)
        {
            return new StringValue(left);
        }
        return new StringValue(string.Concat(left, right));
    }

    public StringOperandToken()
    {
    }
}
