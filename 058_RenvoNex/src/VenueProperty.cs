/// <summary>
/// Represents the VVENUE property, storing its text after FieldCodec.Unquote and returning it as
/// stored.
/// </summary>
internal class VenueProperty : TextProperty2 {
    private string value;
    
    public VenueProperty(string value) : 
            base("VVENUE") {
        this.value = FieldCodec.Unquote(value);
    }
    protected internal override string __n5feceb66ffc86f38d952786c() {
        return value;
    }
}
