/*
 * Holds color text that Evaluate turns into an ArgbColor through OperandFactory.ParseColor. A null
 * text is replaced with an empty string the first time Value is read. Clone copies the text first
 * and then calls CopyTo.
 */
using System;
using System.Collections.Generic;

internal partial class StringOperand : ColorEffectBase
{
    public StringOperand()
    { }

    public StringOperand(string value)
    {
        this.text = value;
    }
    protected override ArgbColor Evaluate(ActionContext context)
    {
        return OperandFactory.ParseColor(this.Value);
    }
    public string Value
    {
        get
        {
            // The empty string is stored, so the field is no longer null after the first read.
            if (text == null)
                text = string.Empty;
            return text;
        }
        set
        {
            text = value;
        }
    }

    public override ClonedOperand Clone()
    {
        StringOperand copy = new StringOperand();
        copy.Value = this.Value;
        // CopyTo runs after Value is set, so the base copy comes last.
        this.CopyTo(copy);
        return copy;
    }
}
