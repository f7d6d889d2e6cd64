// Written from its callers: a conditional-format value object (MS-XLS CFVO / ECMA-376 cfvo) of a FormulaRecord2 rule: its type,
// its number or formula (kept as the rule's formula bytes), the greater-or-equal flag and the bounds the icon and colour
// evaluation caches. The twin CellValue3 holds the same value for a FormulaCell3; the member names are the twin's, the work is
// done with the rule's own formula encoder and decoder (FormulaRecord2.EncodeFormula/DecodeText).
using System;

internal class CellData3
{
    private byte[] rawData;
    private object cachedValue;
    private ValueKind3 kind;
    internal double LowerBound = double.MinValue;
    internal double UpperBound = double.MaxValue;
    private bool enabled = true;
    private FormulaRecord2 record;

    internal CellData3(FormulaRecord2 record)
    {
        this.record = record;
    }

    internal CellData3(FormulaRecord2 record, ValueKind3 kind, object value)
    {
        this.record = record;
        Value = value;
        this.kind = kind;
    }

    public object Value
    {
        get
        {
            if (cachedValue == null && rawData != null)
            {
                cachedValue = Text;
            }
            return cachedValue;
        }
        set
        {
            cachedValue = value;
            rawData = null;
        }
    }

    internal void SetNumber(double number)
    {
        cachedValue = number;
    }

    internal double Number
    {
        get
        {
            if (cachedValue is int)
            {
                return (int)cachedValue;
            }
            if (cachedValue is double)
            {
                return (double)cachedValue;
            }
            return 0.0;
        }
    }

    // The formula text without its leading '='; a constant is given as its text.
    internal string Text
    {
        get
        {
            if (rawData != null)
            {
                int[] position = record.Sheet.GetTopLeft();
                if (position == null)
                {
                    position = new int[2];
                }
                string formula = record.DecodeText(rawData, -1, position[0], position[1]);
                if (formula != null && formula.StartsWith("="))
                {
                    return formula.Substring(1);
                }
                return formula;
            }
            if (cachedValue == null)
            {
                return null;
            }
            if (cachedValue is string)
            {
                string text = (string)cachedValue;
                if (text.StartsWith("="))
                {
                    return text.Substring(1);
                }
                return text;
            }
            return Convert.ToString(cachedValue, System.Globalization.CultureInfo.InvariantCulture);
        }
        set
        {
            Value = "=" + value;
        }
    }

    // True when the value is a formula rather than a constant.
    internal bool IsSpecial
    {
        get
        {
            if (rawData != null)
            {
                return !SerializerDispatch.ReadFlag(record.FormatContext().adbc(), rawData, -1, false);
            }
            if (cachedValue is string)
            {
                return ((string)cachedValue).StartsWith("=");
            }
            return false;
        }
    }

    internal byte[] Data()
    {
        if (rawData == null && cachedValue != null)
        {
            string text = cachedValue as string;
            if (text == null)
            {
                text = Convert.ToString(cachedValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            rawData = record.EncodeFormula(text);
        }
        return rawData;
    }

    internal void Data(byte[] value)
    {
        rawData = value;
        cachedValue = null;
    }

    internal void ApplyStyle(bool flag, int first, int second)
    {
        if (rawData != null)
        {
            rawData = ByteProcessor.ProcessBytes(flag, rawData, -1, first, second, true);
        }
    }

    public ValueKind3 Kind()
    {
        return kind;
    }

    public void Kind(ValueKind3 value)
    {
        kind = value;
    }

    public bool IsEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
