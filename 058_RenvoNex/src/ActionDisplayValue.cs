/// <summary>
/// Text property named RELATED holding FieldCodec.Unquote of the given id. Start and End are shared
/// instances built from START and END in the static constructor.
/// </summary>
internal class ActionDisplayValue : TextProperty2
{
    public static readonly ActionDisplayValue Start;
    public static readonly ActionDisplayValue End;

    private string value;

    public ActionDisplayValue(string id)
        : base("RELATED")
    {
        this.value = FieldCodec.Unquote(id);
    }

    protected internal override string GetValue()
    {
        return this.value;
    }

    static ActionDisplayValue()
    {
        Start = new ActionDisplayValue("START");
        End = new ActionDisplayValue("END");
    }
}
