/*
 * Represents the STATUS calendar property as one raw string value, and exposes eight shared
 * ready-made instances that the static constructor creates. Each constructor passes the name
 * "STATUS" to the base class; one overload also passes a NamedNodeList. SetValue and GetValue
 * write and read the stored string directly, with no check against the predefined values.
 */
using RenvoNex;

class CalendarStatus : CalendarProperty
{
    public static readonly CalendarStatus Tentative;

    public static readonly CalendarStatus Confirmed;

    public static readonly CalendarStatus Cancelled;

    public static readonly CalendarStatus NeedsAction;

    public static readonly CalendarStatus Completed;

    public static readonly CalendarStatus InProcess;

    public static readonly CalendarStatus Draft;

    public static readonly CalendarStatus Final;

    private string statusValue;

    /// <summary>
    /// statusValue stays null until SetValue runs.
    /// </summary>
    public CalendarStatus()
        : base("STATUS")
    {
    }

    public CalendarStatus(string A_0)
        : base("STATUS")
    {
        this.statusValue = A_0;
    }

    public CalendarStatus(NamedNodeList A_0, string A_1)
        : base("STATUS", A_0)
    {
        this.statusValue = A_1;
    }

    protected internal override void SetValue(string A_0)
    {
        this.statusValue = A_0;
    }

    protected internal override string GetValue()
    {
        return this.statusValue;
    }

    /// <summary>
    /// Runs once before the type is first used. Each predefined field is its own instance built
    /// from the string constructor. Two values are hyphenated: NEEDS-ACTION and IN-PROCESS.
    /// </summary>
    static CalendarStatus()
    {
        CalendarStatus.Tentative = new CalendarStatus("TENTATIVE");
        CalendarStatus.Confirmed = new CalendarStatus("CONFIRMED");
        CalendarStatus.Cancelled = new CalendarStatus("CANCELLED");
        CalendarStatus.NeedsAction = new CalendarStatus("NEEDS-ACTION");
        CalendarStatus.Completed = new CalendarStatus("COMPLETED");
        CalendarStatus.InProcess = new CalendarStatus("IN-PROCESS");
        CalendarStatus.Draft = new CalendarStatus("DRAFT");
        CalendarStatus.Final = new CalendarStatus("FINAL");
    }
}
