/*
 * Implements a binary formula node that joins the text of its left and right operands. Compute
 * evaluates each child against the cell and may return early in two cases: when a result has
 * DataType 0, or when a value yields no text. Otherwise it builds a TextCriteria from whichever
 * sides produced text.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class ConcatOperatorToken : Node
{
    public override byte TokenCode()
    {
        return (byte)8;
    }

    public override void AppendOperator(StringBuilder builder, FormulaEvaluationCell cell)
    {
        builder.Append(RecordTableEnumerator.b("", 18));
    }

    public override int Precedence()
    {
        return 5;
    }

    protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
    {
        // leftText stays null when there is no left child or when that child evaluates to null.
        // This counts as an absent side, not as an error.
        string leftText = null;
        IRangeFormatter operand = this.LeftChild();
        if (operand != null)
        {
            operand = operand.__n4e07408562bedb8b60ce05c1(cell);
            if (operand != null)
            {
                // A result with DataType 0 is returned as it stands. The left side is checked
                // first, so a left result of this kind is returned without evaluating the right
                // child.
                if (operand.DataType() == 0)
                    return operand;
                TextCriteria leftValue = operand.Lookup(cell);
                // An operand whose Lookup gives no text makes the whole concatenation return
                // ErrorToken.rto.
                if (leftValue == null)
                    return ErrorToken.rto;
                leftText = leftValue.Text;
            }
        }
        string rightText = null;
        operand = this.RightChild();
        if (operand != null)
        {
            operand = operand.__n4e07408562bedb8b60ce05c1(cell);
            if (operand != null)
            {
                if (operand.DataType() == 0)
                    return operand;
                TextCriteria rightValue = operand.Lookup(cell);
                if (rightValue == null)
                    return ErrorToken.rto;
                rightText = rightValue.Text;
            }
        }
        // With left "ab" and right "cd" the result is "abcd". With only one side present, its text
        // is returned alone, and with neither side, TextCriteria.Empty2 is returned.
        if (leftText != null)
        {
            if (rightText != null)
                return new TextCriteria(string.Concat(leftText, rightText));
            return new TextCriteria(leftText);
        }
        if (rightText != null)
            return new TextCriteria(rightText);
        return TextCriteria.Empty2;
    }

    public ConcatOperatorToken()
    {
    }
}
