/*
 * Yields the left operand's value minus the right operand's, both evaluated against the same
 * context; its text form places a run-time-built separator between the two operands.
 */
using LanvoDex.Actions;

internal class PageRangeDifference : BinaryNumericExpression
{

    public PageRangeDifference(NumericExpression A_0, NumericExpression A_1) 
        : base (A_0, A_1)
    {
    }

    protected internal override double GetDifference(EvaluationContext A_0)
    {
        // Operand order matters: left 10 and right 3 give 7, not -3.
        return Left().GetDifference(A_0) - Right().GetDifference(A_0);
    }

    public override string ToString()
    {
        byte b = 6;
        return Left() + PdfNamedAction.b("\x0082_\x0090\x0012\x00eb\x00e1b\x0095G\u696c쨝ᡟ९呞\x2ea2諤\x17f3z3\u3fe5\u085e戺\x1ff78\x40bbΞ훠鉱펨鵷㮑晠쀵䵶\x2db7䡨㗴뉫޻䲿\u0c53\x3650뙢\u25db\xb8c4\u3c30\x006fǘ퉐侺脼⹴\x2aab⃝뾾담䅣颱\x05b4壧툚늿ﯺ龤ퟻ㣾᫠둟騽턦᧸\ue9ba", b) + (object)Right();
    }
}
