/*
 * Stores a string to be measured. A double is formatted with ColorParser.Format, and a string that
 * TextUtil.HasText rejects is replaced by a fixed fallback. Measure hands the stored text and a
 * context to Measurer.Measure.
 */
using System;

class MeasuredText
{
    internal MeasuredText(double value)
    {
        text = ColorParser.Format(value);
    }

    internal MeasuredText(string value)
    {
        if (!TextUtil.HasText(value))
        {
            text = LanvoDex.Actions.PdfNamedAction.Decode(", Object of class \'WindowsApplication1.Program+Type1\' can not be converted to \'WindowsApplication1.Program+Type2\'.", 18);
        }
        else
        {
            text = value;
        }
    }

    private readonly string text;
    internal string Text()
    {
        return text;
    }

    internal double Measure(Context context)
    {
        return Measurer.Measure(text, context);
    }
}
