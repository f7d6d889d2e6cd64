using System;
using System.Globalization;

/// <summary>
/// Represents a numeric PDF primitive.
/// </summary>
internal partial class PdfNumber : PdfObject
{
    #region Private Fields
    private int intValue;
    private float floatValue;
    private bool isInteger;
    private LanvoDex.IO.PrimitiveStatus status;
    private bool indirect;
    private int index;
    #endregion
    #region Properties

    /// <summary>
    /// Gets the value for this <see cref="PdfNumber"/> object as <see cref="Int32"/>.
    /// </summary>
    /// <returns>Current value of this <see cref="PdfNumber"/> object.</returns>
    public int GetStatus()
    {
        return intValue;
    }

    /// <summary>
    /// Sets the value for this <see cref="PdfNumber"/> object as <see cref="Int32"/>.
    /// </summary>
    /// <param name="value">The new value for this <see cref="PdfNumber"/> object.</param>
    public void SetIndex(int value)
    {
        isInteger = true;
        intValue = value;
        floatValue = value;
    }

    /// <summary>
    /// Gets the value for this <see cref="PdfNumber"/> object as <see cref="Single"/>.
    /// </summary>
    /// <returns>Current value of this <see cref="PdfNumber"/> object.</returns>
    public float GetIndex()
    {
        return floatValue;
    }

    /// <summary>
    /// Sets the value for this <see cref="PdfNumber"/> object as <see cref="Single"/>.
    /// </summary>
    /// <param name="value">The new value for this <see cref="PdfNumber"/> object.</param>
    public void AsFloat(float value)
    {
        isInteger = false;
        floatValue = value;
        intValue = (int) value;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="PdfNumber"/> holds an integer.
    /// </summary>
    /// <returns><c>true</c> if integer; otherwise, <c>false</c>.</returns>
    public bool IsInteger()
    {
        return isInteger;
    }

    /// <summary>
    /// Sets a value indicating whether this <see cref="PdfNumber"/> holds an integer.
    /// </summary>
    public void SetModified(bool value)
    {
        isInteger = value;
    }

    /// <summary>
    /// Gets the primitive's status.
    /// </summary>
    /// <returns>The primitive's status</returns>
    public LanvoDex.IO.PrimitiveStatus IsModified()
    {
        return status;
    }

    LanvoDex.IO.PrimitiveStatus PdfObject.GetStatus()
    {
        return this.IsModified();
    }

    /// <summary>
    /// Sets the primitive's status.
    /// </summary>
    public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
    {
        status = value;
    }

    /// <summary>
    /// Gets the flag of the object.
    /// </summary>
    public bool IsIndirect()
    {
        return indirect;
    }

    bool PdfObject.IsModified()
    {
        return this.IsIndirect();
    }

    /// <summary>
    /// Sets the flag of the object.
    /// </summary>
    public void IsIndirect(bool value)
    {
        indirect = value;
    }

    void PdfObject.SetModified(bool value)
    {
        this.IsIndirect(value);
    }

    /// <summary>
    /// Gets the index of the object.
    /// </summary>
    public int ObjectNumber()
    {
        return index;
    }

    int PdfObject.GetIndex()
    {
        return this.ObjectNumber();
    }

    /// <summary>
    /// Sets the index of the object.
    /// </summary>
    public void ObjectNumber(int value)
    {
        index = value;
    }

    void PdfObject.SetIndex(int value)
    {
        this.ObjectNumber(value);
    }
    #endregion
    #region Ctor
    /// <summary>
    /// Initializes a new <see cref="PdfNumber"/> instance with the specified <see cref="Int32"/> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    internal PdfNumber(int value)
    {
        SetIndex(value);
    }
    /// <summary>
    /// Initializes a new <see cref="PdfNumber"/> instance with the specified <see cref="Int64"/> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    internal PdfNumber(long value)
    {
        SetIndex((int) value);
    }
    /// <summary>
    /// Initializes a new <see cref="PdfNumber"/> instance with the specified <see cref="Single"/> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    internal PdfNumber(float value)
    {
        AsFloat(value);
    }
    /// <summary>
    /// Initializes a new <see cref="PdfNumber"/> instance with the specified <see cref="Double"/> value.
    /// </summary>
    /// <param name="value">Value to use.</param>
    internal PdfNumber(double value)
    {
        AsFloat((float) value);
    }
    #endregion
    #region Methods
    /// <summary>
    /// Converts the passed value to the string representation in PDF format.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <returns>String representation of the value.</returns>
    public static string FormatFloat(float value)
    {
        return value.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Gets the smallest of three values.
    /// </summary>
    /// <param name="value">First value.</param>
    /// <param name="lowerBound">Second value.</param>
    /// <param name="upperBound">Third value.</param>
    /// <returns>The smallest value.</returns>
    public static float MinOfThree(float value, float lowerBound, float upperBound)
    {
        float rslt_1 = System.Math.Min(value, lowerBound);
        return System.Math.Min(upperBound, rslt_1);
    }
    /// <summary>
    /// Gets the largest of three values.
    /// </summary>
    /// <param name="value">First value.</param>
    /// <param name="lowerBound">Second value.</param>
    /// <param name="upperBound">Third value.</param>
    /// <returns>The largest value.</returns>
    public static float MaxOfThree(float value, float lowerBound, float upperBound)
    {
        float rslt_1 = System.Math.Max(value, lowerBound);
        return System.Math.Max(upperBound, rslt_1);
    }
    /// <summary>
    /// Save the value of this object using provided <see cref="sprỘ"/> object.
    /// </summary>
    /// <param name="writer">Writer to use.</param>
    public void Accept(sprỘ writer)
    {
        if (IsInteger())
        {
            writer.WriteName(GetStatus().ToString(CultureInfo.InvariantCulture));
            return;
        }
        writer.WriteName(FormatFloat(GetIndex()));
    }
    #endregion
}
