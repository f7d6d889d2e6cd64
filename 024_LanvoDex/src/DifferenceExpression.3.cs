/// <summary>
/// Expression whose Difference is the left operand's Difference minus the right operand's, both
/// taken with the same context; its label joins the two operands' string forms.
/// </summary>
class DifferenceExpression : BinaryExpression

{

    public DifferenceExpression(Expression leftFormula, Expression rightFormula)

        : base(leftFormula, rightFormula)

    { }



    protected internal override double Difference(EvaluationContext context)

    {

        return this.GetLeft().Difference(context) - GetRight().Difference(context);

    }

    /// <summary>

    /// 生成公式的描述字符串

    /// </summary>

    /// <returns>公式的描述字符串</returns>

    public override string FormatLabel()

    {

        return string.Concat(GetLeft(), "", GetRight());

    }

}
