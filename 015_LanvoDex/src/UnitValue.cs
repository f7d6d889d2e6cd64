/*
 * Holds a number with its built-in unit and a format. The setters store values as given, with no
 * check or conversion, so keeping the unit and value consistent is left to the caller.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class UnitValue
{
    private BuiltInUnit mUnit;

    private double mValue;

    private UnitFormat mFormat;

    public BuiltInUnit Unit
    {
        get
        {
            return mUnit;
        }
        set
        {
            mUnit = value;
        }
    }

    public double Value
    {
        get
        {
            return mValue;
        }
        set
        {
            mValue = value;
        }
    }

    public UnitFormat Format
    {
        get
        {
            return mFormat;
        }
        set
        {
            mFormat = value;
        }
    }
}
