/*
 * Binds a name, taken from the second element of an argument array, to a converter. Evaluation
 * parses that name against a context and passes the result to the converter.
 */
using System;
using LanvoDex.Actions;

internal class ConvertedAction : ActionBase2
{
    private readonly ConverterBase converter;

    private readonly string actionName;

    public ConvertedAction(string[] A_0, ConverterBase A_1)
    {
        int num = 2;
        // Arrays with fewer than two elements are rejected, since the name is element 1.
        if (A_0.Length < num)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("ǆԚᜯ\u1af2ぴ㬶䲸ꊺꮼ꒾횀훂ퟄ\udfc6\ue088逊ﰌ﷎א\u24ed", num), PdfNamedAction.DecryptString("巤囦垨圪嶬娮婰\u1bec\ude6e\uf770신锄틆", num));
        }
        actionName = A_0[1];
        converter = A_1;
    }

    public string ActionName
    {
        get
        {
            return actionName;
        }
    }

    public double Evaluate(EvaluationContext A_0)
    {
        var value = OperandParser.Parse(ActionName, A_0);
        return converter.Evaluate(value);
    }
}
