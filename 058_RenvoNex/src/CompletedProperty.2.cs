/// <summary>
/// Models a calendar property named COMPLETED that carries a date-time, built from text or from a
/// DateTimeValue, with or without a parameter list. A DateTimeValue argument has its UTC flag set
/// to true before SetValue, which changes the caller's object.
/// </summary>
class CompletedProperty:DateTimeBasePropertyImpl
{
    public CompletedProperty() : base("COMPLETED")
    {
    }
    public CompletedProperty(string timeVal) : base("COMPLETED")
    {
        SetValue(timeVal);
    }
    public CompletedProperty(OptionList parameters, string timeVal) : base("COMPLETED",parameters)
    {
        SetValue(timeVal);
    }
    public CompletedProperty(DateTimeValue timeVal) : base("COMPLETED")
    {
        timeVal.UTC=true;
        SetValue(timeVal);
    }
    public CompletedProperty(OptionList parameters, DateTimeValue timeVal) : base("COMPLETED",parameters)
    {
        timeVal.UTC=true;
        SetValue(timeVal);
    }
}
