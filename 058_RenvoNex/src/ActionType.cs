/// <summary>
/// Holds the text of an ACTION property, with four shared instances for the standard values;
/// SetValue and GetValue store and return that text unchanged, with no check against the standard
/// set.
/// </summary>
internal class ActionType : CalendarProperty
{
    public static readonly ActionType Audio = new ActionType("AUDIO");
    public static readonly ActionType Display = new ActionType("DISPLAY");
    public static readonly ActionType Email = new ActionType("EMAIL");
    public static readonly ActionType Procedure = new ActionType("PROCEDURE");
    private string action;
    /// <summary>
    /// Leaves the action null until SetValue is called.
    /// </summary>
    public ActionType() : base("ACTION")
    {
    }
    public ActionType(string action) : base("ACTION")
    {
        this.action = action;
    }
    public ActionType(ParameterList parameter, string action) : base("ACTION", parameter)
    {
        this.action = action;
    }
    protected internal override void SetValue(string value)
    {
        this.action = value;
    }
    protected internal override string GetValue()
    {
        return this.action;
    }
}
