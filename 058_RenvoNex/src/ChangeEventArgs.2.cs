/// <summary>
/// Event data that carries a SearchFlags value from before a change and one from after it, both set
/// once by the constructor.
/// </summary>
internal sealed class ChangeEventArgs : System.EventArgs {
    private SearchFlags newValue;
    private SearchFlags oldValue;
    public ChangeEventArgs(SearchFlags oldFlags, SearchFlags newFlags) {
        oldValue = oldFlags;
        newValue = newFlags;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public SearchFlags NewValue() {return newValue; }
    [System.Runtime.CompilerServices.SpecialName]
    public SearchFlags OldValue() {return oldValue; }
}
