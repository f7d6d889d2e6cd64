/// <summary>
/// Groups a code, label and untyped payload, checking the label with TextRules.
/// </summary>
internal class TaggedValue
{
    public int Code;
    public string Label;
    public object Payload;

    public TaggedValue(int code, string label, object payload)
    {
        Code = code;
        Label = label;
        Payload = payload;
    }

    /// <summary>
    /// Uses the Label's current value, which can change because the fields are public.
    /// </summary>
    public bool IsLabelValid()
    {
        return TextRules.IsValid(Label);
    }
}
