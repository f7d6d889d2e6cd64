/// <summary>
/// A METHOD calendar property that stores its value as a plain string: the constructors and
/// SetValue assign it without checking, and GetValue returns it as stored, so null or unknown
/// methods pass through unchanged. The static constructor creates eight shared instances, one per
/// standard method name from PUBLISH to DECLINE-COUNTER. They are ordinary instances, so a SetValue
/// call on one of them changes the value that every user of that field sees.
/// </summary>
internal class MethodProperty : CalendarProperty
{
    public static readonly MethodProperty Publish;
    public static readonly MethodProperty Request;
    public static readonly MethodProperty Reply;
    public static readonly MethodProperty Add;
    public static readonly MethodProperty Cancel;
    public static readonly MethodProperty Refresh;
    public static readonly MethodProperty Counter;
    public static readonly MethodProperty DeclineCounter;
    private string value;
    public MethodProperty()
      : base("METHOD")
    {
    }

    public MethodProperty(string value)
      : base("METHOD")
    {
        this.value = value;
    }

    public MethodProperty(ParameterList parameters, string value)
      : base("METHOD", parameters)
    {
        this.value = value;
    }

    protected internal override void SetValue(string value)
    {
        this.value = value;
    }

    protected internal override string GetValue()
    {
        return this.value;
    }

    static MethodProperty()
    {
        MethodProperty.Publish = new MethodProperty("PUBLISH");
        MethodProperty.Request = new MethodProperty("REQUEST");
        MethodProperty.Reply = new MethodProperty("REPLY");
        MethodProperty.Add = new MethodProperty("ADD");
        MethodProperty.Cancel = new MethodProperty("CANCEL");
        MethodProperty.Refresh = new MethodProperty("REFRESH");
        MethodProperty.Counter = new MethodProperty("COUNTER");
        MethodProperty.DeclineCounter = new MethodProperty("DECLINE-COUNTER");
    }
}
