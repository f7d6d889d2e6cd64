/*
 * Evaluates a two-operand expression: the constructor keeps the second and third entries of a
 * token array as operand strings, and Evaluate resolves each through OperandResolver against a
 * Canvas3 context before handing both numbers to the supplied scalar function.
 */
using System;
using LanvoDex.Actions;

internal class BinaryExpression2 : FunctionBase {
    private readonly IScalarFunction function;

    private readonly string left;

    private readonly string right;

    public BinaryExpression2(string[] operands, IScalarFunction function) {
        // Index 0 is skipped, so at least three entries are required; fewer throw
        // ArgumentOutOfRangeException.
        if (operands.Length < 3) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("\u94e3\uf3cc\u930f\u6039\u7091\ue38c\uae72\u6360\U00036762\u5573\u5b05\ua429\uc38f\u55e1\u64ed\U00050524\U00044f39\U00057a6e\ub7ab\ufbce", 17),
                                                  PdfNamedAction.b("\u94e3\uf3cc\u930f\u6039\u7091\ue38c\uae72\u6360\U00036762\u5573\u5b05\ua429\uc38f\u55e1\u64ed\U00050524\U00044f39\U00057a6e\ub7ab\ufbce", 17));
        }
        left = operands[1];
        right = operands[2];
        this.function = function;
    }

    public string Left {
        get { return left; }
    }

    public string Right {
        get { return right; }
    }

    public double Evaluate(Canvas3 context) {
        // Left is always resolved before Right, and each may be a numeric literal or a name the
        // context resolves.
        double leftValue = OperandResolver.Resolve(Left, context);
        double rightValue = OperandResolver.Resolve(Right, context);
        return function.ᜀ(leftValue, rightValue);
    }
}
