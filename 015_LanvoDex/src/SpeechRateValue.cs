/*
 * Holds a speech rate given either as a SpeechRate keyword or as a raw numeric value. hasRate
 * decides which field is meaningful, and the other field keeps its default. BuildText formats the
 * keyword through the registered converter and otherwise uses the raw value's string form.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class SpeechRateValue : CssExpression
{
    private readonly CssLength rawValue;
    private readonly SpeechRate rate;
    private readonly bool hasRate;
    /// <summary>
    /// Raw form: rate keeps its default, so check HasRate before calling GetRate.
    /// </summary>
    internal SpeechRateValue(Token token, CssLength rawValue) : base(token)
    {
        this.rawValue = rawValue;
        hasRate = false;
    }
    /// <summary>
    /// Keyword form: rawValue is left at its default.
    /// </summary>
    internal SpeechRateValue(Token token, SpeechRate rate) : base(token)
    {
        this.rate = rate;
        hasRate = true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasRate()
    {
        return hasRate;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public SpeechRate GetRate()
    {
        return rate;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetRawValue()
    {
        return rawValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        if (HasRate())
        {
            return CssConverterRegistry.GetConverter<SpeechRate>().Format(GetRate());
        }
        return rawValue.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static SpeechRateValue CreateMedium()
    {
        // The default medium rate carries an empty source token.
        return new SpeechRateValue(Token.CreateEmpty(), SpeechRate.Medium);
    }
}
