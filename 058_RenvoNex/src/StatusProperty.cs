/// <summary>
/// Holds a STATUS property's text unchanged. The static constructor builds eight shared instances,
/// one per status keyword from TENTATIVE to FINAL, and assigns them to the readonly fields before
/// any of them can be read. The constructors that take a string store it directly rather than
/// through SetValue. Each shared instance is a single object, so a SetValue call on one changes
/// what every holder of it sees.
/// </summary>
internal class StatusProperty : CalendarProperty
{
    private string status;
    public static readonly StatusProperty Tentative;
    public static readonly StatusProperty Confirmed;
    public static readonly StatusProperty Cancelled;
    public static readonly StatusProperty NeedsAction;
    public static readonly StatusProperty Completed;
    public static readonly StatusProperty InProcess;
    public static readonly StatusProperty Draft;
    public static readonly StatusProperty Final;

    public StatusProperty() : base("STATUS")
    {
    }

    public StatusProperty(string value) : base("STATUS")
    {
        this.status = value;
    }

    public StatusProperty(ParameterList parameters, string value) : base("STATUS", parameters)
    {
        this.status = value;
    }

    protected internal override void SetValue(string value)
    {
        status = value;
    }

    protected internal override string GetValue()
    {
        return status;
    }

    static StatusProperty()
    {
        Tentative = new StatusProperty("TENTATIVE");
        Confirmed = new StatusProperty("CONFIRMED");
        Cancelled = new StatusProperty("CANCELLED");
        NeedsAction = new StatusProperty("NEEDS-ACTION");
        Completed = new StatusProperty("COMPLETED");
        InProcess = new StatusProperty("IN-PROCESS");
        Draft = new StatusProperty("DRAFT");
        Final = new StatusProperty("FINAL");
    }
}
