/*
 * Evaluates a three-input calculation over named channels. The channel names come from positions 1
 * to 3 of a token array. Evaluate resolves each name against the MeasureUnit through sprᮨ.ᜀ and
 * passes the three results to the CalcBase in first, second, third order.
 */
using LanvoDex.Actions;
using System;
internal class ChannelExpression : Expression
{
    private readonly CalcBase calculation;

    private readonly string firstChannel;

    private readonly string secondChannel;

    private readonly string thirdChannel;

    public ChannelExpression(string[] A_0, CalcBase A_1)
    {
        int a = 9;
        // Needs at least four entries because index 0 is skipped; a null array fails here on
        // Length.
        if (A_0.Length < 4)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", a), PdfNamedAction.b("", a));
        }
        firstChannel = A_0[1];
        secondChannel = A_0[2];
        thirdChannel = A_0[3];
        calculation = A_1;
    }

    public string FirstChannel
    {
        get
        {
            return firstChannel;
        }
    }

    public string SecondChannel
    {
        get
        {
            return secondChannel;
        }
    }

    public string ThirdChannel
    {
        get
        {
            return thirdChannel;
        }
    }

    public double Evaluate(MeasureUnit A_0)
    {
        return calculation.ᜀ(sprᮨ.ᜀ(this.FirstChannel, A_0), sprᮨ.ᜀ(this.SecondChannel, A_0), sprᮨ.ᜀ(this.ThirdChannel, A_0));
    }
}
