/*
 * Holds the integer value of a PERCENT-COMPLETE calendar property, parsed from text or given
 * directly, and written back as a decimal string.
 */
using System;

class PercentCompleteProperty:CalendarProperty2
{
    private int percentCompleteVal;

	public virtual int PercentComplete
	{
		get
		{
			return percentCompleteVal;
		}
		set
		{
			percentCompleteVal = value;
		}
	}

	public PercentCompleteProperty():base("PERCENT-COMPLETE")
	{
	}
    public PercentCompleteProperty(OptionList parameters, string inputValue):base("PERCENT-COMPLETE", parameters)
	{
		SetValue(inputValue);
	}
	public PercentCompleteProperty(int inputValue):base("PERCENT-COMPLETE")
	{
        percentCompleteVal = inputValue;
	}
    public PercentCompleteProperty(OptionList parameters, int inputValue):base("PERCENT-COMPLETE",parameters)
	{
        percentCompleteVal = inputValue;
	}
    /// <summary>
    /// int.Parse throws on null or non-numeric text, and no 0–100 range check is applied.
    /// </summary>
    protected internal override void SetValue(string inputValue)
	{
        percentCompleteVal = int.Parse(inputValue);
	}
    /// <summary>
    /// Reads through the virtual property, so an override changes the written value.
    /// </summary>
    protected internal override string GetValue()
	{
        return Convert.ToString(PercentComplete);
	}
}
