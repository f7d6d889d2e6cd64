/*
 * Represents the VALUE parameter, whose text names the data type of a value. Fourteen shared
 * instances cover common type keywords, and the public constructor accepts any other name as text.
 */
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Web;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;

internal class IcalValueType : ParameterBase
{
    /// <summary>
    /// These shared instances are assigned in the static constructor below, which the runtime runs
    /// before any of these fields is first read.
    /// </summary>
    public static readonly IcalValueType BinaryValue;
    public static readonly IcalValueType BooleanValue;
    public static readonly IcalValueType CalAddressValue;
    public static readonly IcalValueType DateValue;
    public static readonly IcalValueType DateTimeValue;
    public static readonly IcalValueType DurationValue;
    public static readonly IcalValueType FloatValue;
    public static readonly IcalValueType IntegerValue;
    public static readonly IcalValueType PeriodValue;
    public static readonly IcalValueType RecurValue;
    public static readonly IcalValueType TextValue;
    public static readonly IcalValueType TimeValue;
    public static readonly IcalValueType UriValue;
    public static readonly IcalValueType UtcOffsetValue;
    private string value;

    public IcalValueType(string value)
        : base("VALUE")
    {
        // The stored text is whatever Unquote returns for the input, and GetValue hands it back
        // unchanged.
        this.value = ValueEscaper.Unquote(value);
    }

    protected internal override string GetValue() { return this.value; }
    /// <summary>
    /// Each keyword goes through the public constructor, so it passes through Unquote like any
    /// other input.
    /// </summary>
    static IcalValueType()
    {
        BinaryValue = new IcalValueType("BINARY");
        BooleanValue = new IcalValueType("BOOLEAN");
        CalAddressValue = new IcalValueType("CAL-ADDRESS");
        DateValue = new IcalValueType("DATE");
        DateTimeValue = new IcalValueType("DATE-TIME");
        DurationValue = new IcalValueType("DURATION");
        FloatValue = new IcalValueType("FLOAT");
        IntegerValue = new IcalValueType("INTEGER");
        PeriodValue = new IcalValueType("PERIOD");
        RecurValue = new IcalValueType("RECUR");
        TextValue = new IcalValueType("TEXT");
        TimeValue = new IcalValueType("TIME");
        UriValue = new IcalValueType("URI");
        UtcOffsetValue = new IcalValueType("UTC-OFFSET");
    }
}
