/*
 * Holds a pair of strings and evaluates to a layout built only from the secondary text, producing
 * ElementLayout.Empty when that text is empty; the getters turn a null field into an empty string
 * on first read.
 */
using System;

internal partial class TextPairValue : ComputedValue
{
    public string PrimaryText
    {
        get
        {
            if (this._primaryText == null)
            {
                this._primaryText = "";
            }
            return this._primaryText;
        }
        set
        {
            this._primaryText = value;
        }
    }

    public string SecondaryText
    {
        get
        {
            if (this._secondaryText == null)
            {
                this._secondaryText = "";
            }
            return this._secondaryText;
        }
        set
        {
            this._secondaryText = value;
        }
    }

    protected override ElementLayout Evaluate(EvaluationContext A_0)
    {
        if (this.SecondaryText.Length == 0)
        {
            return ElementLayout.Empty;
        }
        return ValueFactory.FromText(this.SecondaryText);
    }
    /// <summary>
    /// Both texts are copied through the getters, so a null field becomes an empty string in the
    /// clone, and then the base class copies its own state.
    /// </summary>
    public override CloneableValue Clone()
    {
        TextPairValue item = new TextPairValue();
        item.PrimaryText = this.PrimaryText;
        item.SecondaryText = this.SecondaryText;
        base.CopyTo(item);
        return item;
    }
}
