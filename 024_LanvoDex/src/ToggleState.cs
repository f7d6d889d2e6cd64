/// <summary>
/// Holds one mutable boolean that starts false unless it is passed to the constructor.
/// </summary>
internal class ToggleState
{
    private bool value;

    public ToggleState()
    {
    }

    public ToggleState(bool value)
    {
        this.value = value;
    }

    public bool Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}
