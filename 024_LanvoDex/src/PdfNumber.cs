using System; 
using System.Globalization; 
using System.Runtime.CompilerServices; 
using LanvoDex.IO; 
/// <summary>
/// Represents a numeric value in PDF.
/// </summary>
internal class PdfNumber : IEnabledCheck
{
    #region Fields

    /// <summary>
    /// Value.
    /// </summary>
    private int intValue;

    /// <summary>
    /// Value.
    /// </summary>
    private float floatValue;

    /// <summary>
    /// Is integer value flag.
    /// </summary>
    private bool isInteger;

    /// <summary>
    /// Status.
    /// </summary>
    private PrimitiveStatus status;

    /// <summary>
    /// Enabled flag.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// Generation.
    /// </summary>
    private int generation;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>       
    public int IntValue
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return intValue; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set
        {
            isInteger = true;

            intValue = value;
            floatValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>       
    public float FloatValue
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return floatValue; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set
        {
            isInteger = false;

            floatValue = value;
            intValue = (Int32)value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is integer.
    /// </summary>
    /// <value>
    ///	<c>true</c> if this instance is integer; otherwise, <c>false</c>.
    /// </value>
    public bool IsInteger
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return isInteger; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set { isInteger = value; }
    }

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>The status.</value>       
    public PrimitiveStatus Status
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return status; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set { status = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value>The enabled flag.</value>       
    public bool IsEnabled
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return isEnabled; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set { isEnabled = value; }
    }

    /// <summary>
    /// Gets or sets the generation.
    /// </summary>
    /// <value>The generation.</value>       
    public int Generation
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get { return generation; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set { generation = value; }
    }


    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNumber"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal PdfNumber(int value)
    {
        IntValue = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNumber"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal PdfNumber(long value)
    {
        IntValue = (int)value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNumber"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal PdfNumber(float value)
    {
        FloatValue = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfNumber"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal PdfNumber(double value)
    {
        FloatValue = (float)value;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Converts value to string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public static string ToInvariantString(float value)
    {
        const int floatStringDigitCount = 17;

        return value.ToString("0." + new String('#', floatStringDigitCount),
                                  CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Min value of three values.
    /// </summary>
    /// <param name="a">First value</param>
    /// <param name="b">Second value</param>
    /// <param name="c">Third value</param>
    /// <returns>min value</returns>
    public static float MinOf(float a, float b, float c)
    {
        return Math.Min(c, Math.Min(a, b));
    }

    /// <summary>
    /// Max value of three values.
    /// </summary>
    /// <param name="a">First value</param>
    /// <param name="b">Second value</param>
    /// <param name="c">Third value</param>
    /// <returns>max value</returns>
    public static float MaxOf(float a, float b, float c)
    {
        return Math.Max(c, Math.Max(a, b));
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void WriteTo(IPrimitiveStatusTarget writer)
    {
        if (IsInteger)
        {
            writer.WriteString(IntValue.ToString(CultureInfo.InvariantCulture));
            return;
        }

        writer.WriteString(ToInvariantString(FloatValue));
    }
    #endregion
}
