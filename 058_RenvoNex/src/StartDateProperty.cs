/// <summary>
/// Represents the DTSTART property. Each constructor passes that name to the base class, optionally
/// with a time zone or a parameter list. Any given value is then handed to the matching inherited
/// __n5feceb66ffc86f38d952786c overload for a DateTime, a string or a DateValue.
/// </summary>
internal class StartDateProperty : ComponentProperty {
    public StartDateProperty() : 
            base("DTSTART") {
    }
    public StartDateProperty(TimeZoneDefinition2 timeZone) : 
            base("DTSTART", timeZone) {
    }
    public StartDateProperty(System.DateTime value) : 
            base("DTSTART") {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    public StartDateProperty(string value) : 
            base("DTSTART") {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    /// <summary>
    /// The base constructor runs first, so the time zone is already in place when the string value
    /// is assigned.
    /// </summary>
    public StartDateProperty(string value, TimeZoneDefinition2 timeZone) : 
            base("DTSTART", timeZone) {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    public StartDateProperty(NamedNodeList parameters, string value) : 
            base("DTSTART", parameters) {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    public StartDateProperty(DateValue value) : 
            base("DTSTART") {
        this.__n5feceb66ffc86f38d952786c(value);
    }
    /// <summary>
    /// The date is assigned first, and then option goes to the bool overload of
    /// __n5feceb66ffc86f38d952786c.
    /// </summary>
    public StartDateProperty(DateValue value, bool option) : 
            base("DTSTART") {
        this.__n5feceb66ffc86f38d952786c(value);
        this.__n5feceb66ffc86f38d952786c(option);
    }
    public StartDateProperty(NamedNodeList parameters, DateValue value) : 
            base("DTSTART", parameters) {
        this.__n5feceb66ffc86f38d952786c(value);
    }
}
