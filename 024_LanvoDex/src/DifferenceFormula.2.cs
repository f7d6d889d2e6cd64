/// <summary>
/// Evaluates a formula node that subtracts the right operand's value from the left operand's value
/// for the same colour sample.
/// </summary>
internal class DifferenceFormula : BinaryOperation
{
    public DifferenceFormula(FormulaOperand left, FormulaOperand right) : base(left, right)
    {
    }

    protected internal override double Evaluate(ColorSample sample)
    {
        return Left().Calculate(sample) - Right().Calculate(sample);
    }

    public override string ToString()
    {
        return string.Concat(Left(), "", Right());
    }
}
