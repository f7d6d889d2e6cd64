/*
 * Evaluates a three-operand formula through a pluggable blend. The constructor keeps parts 1 to 3
 * as operand expressions. Measure resolves each one against the context in order and passes the
 * three numbers to the blend.
 */
using System;
internal class ThreeArgumentFormula : IMeasureProvider
{
    private readonly IBlend blend;

    private readonly string firstOperand;

    private readonly string secondOperand;

    private readonly string thirdOperand;

    public string FirstOperand
    {
        get
        {
            return firstOperand;
        }
    }

    public string SecondOperand
    {
        get
        {
            return secondOperand;
        }
    }

    public string ThirdOperand
    {
        get
        {
            return thirdOperand;
        }
    }

    public ThreeArgumentFormula(string[] parts, IBlend blend)
    {
        // Fewer than four parts throw; parts[0] is not kept, and any extra parts are ignored.
        if (parts.Length < 4)
        {
            throw new System.ArgumentOutOfRangeException(spr5296.abtt(4625, 7, 24699), spr5296.abtt(4625, 7, 24699));
        }
        firstOperand = parts[1];
        secondOperand = parts[2];
        thirdOperand = parts[3];
        this.blend = blend;
    }

    public double Measure(EvaluationContext context)
    {
        double num = Evaluator.Resolve(FirstOperand, context);
        double num2 = Evaluator.Resolve(SecondOperand, context);
        double num3 = Evaluator.Resolve(ThirdOperand, context);
        // With ProportionalScaler and operands that resolve to 10, 3 and 4, this returns 10*3/4 =
        // 7.5.
        return blend.Blend(num, num2, num3);
    }
}
