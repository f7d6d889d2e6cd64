/*
 * Turns a stored label into a GradientStop by hashing the text with its top byte forced on; an
 * empty label gives GradientStop.Empty.
 */
using System;
using System.Collections.Generic;

internal class TextLabel : spr2289
{//Constructor
    public TextLabel()
        : base()
    {
    }

    public TextLabel(string name)
    {
        this.SetLabel(name);
    }

    private string label;

    public string GetLabel()
    {
        // A null label becomes the empty string on first read, so callers never see null.
        return (label == null) ? label = string.Empty : label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    protected override GradientStop Evaluate(spr108 doc)
    {
        if (GetLabel().Length > 0)
        {
            return ParseText(this.GetLabel());
        }
        return GradientStop.Empty;
    }

    public override spr5141 Clone()
    {
        TextLabel style = new TextLabel();

        style.SetLabel(this.GetLabel());

        this.CopyTo(style);

        return style;
    }

    internal static GradientStop ParseText(string Source)
    {
        // The OR sets the high byte, so a hash of 0x00123456 becomes 0xff123456.
        int val = spr34.ComputeHashCode(Source) | unchecked((int)0xff000000);
        return new GradientStop(val);
    }
}
