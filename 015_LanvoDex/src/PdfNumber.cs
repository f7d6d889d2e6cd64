using LanvoDex.IO;

using System;
using System.Globalization;

internal class PdfNumber : IEnabledState
{
    private int intValue;
    private float floatValue;
    private bool isInteger;
    private PrimitiveStatus status;
    private bool flag;
    private int objectStreamNumber;
	
	public int IntValue
    {
        get
        {
            return intValue;
        }
        set
        {
            isInteger = true;
            intValue= value;
            floatValue = value;
        }
    }

    public float FloatValue
    {
        get
        {
            return floatValue;
        }
        set
        {
            isInteger = false;
            floatValue = value;
            intValue = (int)value;
        }
    }

    // Summary:
    //     Indicates whether this instance is an Integer.
    //
    // Returns:
    //     System.Boolean.
    public bool IsInteger
    {
        get
        {
            return isInteger;
        }
        set
        {
            isInteger = value;
        }
    }

    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    public bool Flag
    {
        get
        {
            return flag;
        }
    }

    public void Modified(bool value)
    {
        flag = value;
    }

    public int ObjectStreamNumber
    {
        get
        {
            return objectStreamNumber;
        }
    }

    public void Position(int value)
    {
        objectStreamNumber = value;
    }

    // Summary:
    //     Initializes a new instance of the PdfNumber class with System.Int32
    //     value.
    //
    // Parameters:
    //   value:
    //     An instance of integer.
    internal PdfNumber(int value)
    {
        this.IntValue=(value);
    }

    // Summary:
    //     Initializes a new instance of the PdfNumber class with System.Int64
    //     value.
    //
    // Parameters:
    //   value:
    //     An instance of long.
    internal PdfNumber(long value)
    {
        this.IntValue=((int)value);
    }

    // Summary:
    //     Initializes a new instance of the PdfNumber class with single-precision
    //     floating point value.
    //
    // Parameters:
    //   value:
    //     Single-precision floating point number.
    internal PdfNumber(float value)
    {
        this.FloatValue = value;
    }

    // Summary:
    //     Initializes a new instance of the PdfNumber class with double-precision
    //     floating point value.
    //
    // Parameters:
    //   value:
    //     Double-precision floating point number.
    internal PdfNumber(double value)
    {
        this.FloatValue = (float)value;
    }

    // Summary:
    //     Converts the specified value to the String representation.
    //
    // Parameters:
    //   value:
    //     The float value.
    //
    // Returns:
    //     Converted value.
    public static string FormatFloat(float value)
    {
        return value.ToString("0.####", NumberFormatInfo.InvariantInfo);
    }

    // Summary:
    //     Returns the lowest value of three numbers.
    //
    // Parameters:
    //   v1:
    //     The first number.
    //
    //   v2:
    //     The second number.
    //
    //   v3:
    //     The third number.
    //
    // Returns:
    //     The lowest value of three numbers.
    public static float Min(float v1, float v2, float v3)
    {
        float min = Math.Min(v1, v2);
        return Math.Min(v3, min);
    }

    // Summary:
    //     Returns the highest value of three numbers.
    //
    // Parameters:
    //   v1:
    //     The first number.
    //
    //   v2:
    //     The second number.
    //
    //   v3:
    //     The third number.
    //
    // Returns:
    //     The highest value of three numbers.
    public static float Max(float v1, float v2, float v3)
    {
        float max = Math.Max(v1, v2);
        return Math.Max(v3, max);
    }

    // Summary:
    //     Saves PdfNumber object to export.
    //
    // Parameters:
    //   writer:
    //     Objects writer.
    public void WriteTo(IStreamSource writer)
    {
        if (this.IsInteger)
        {
            writer.Write(this.IntValue.ToString(NumberFormatInfo.InvariantInfo));
        }
        else
        {
            writer.Write(FormatFloat(this.FloatValue));
        }
    }
}
;
