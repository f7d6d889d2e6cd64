/// <summary>
/// Represents the METHOD calendar property as a plain string, with shared static instances for the
/// eight values PUBLISH through DECLINE-COUNTER. Each constructor passes the name METHOD to the
/// base class. The string overload of __n5feceb66ffc86f38d952786c stores text unchanged, and the
/// parameterless overload returns it.
/// </summary>
internal class CalendarMethod : CalendarProperty {
    
    private string value;
    
    public static readonly CalendarMethod Publish = new CalendarMethod("PUBLISH");
    
    public static readonly CalendarMethod Request = new CalendarMethod("REQUEST");
    
    public static readonly CalendarMethod Reply = new CalendarMethod("REPLY");
    
    public static readonly CalendarMethod Add = new CalendarMethod("ADD");
    
    public static readonly CalendarMethod Cancel = new CalendarMethod("CANCEL");
    
    public static readonly CalendarMethod Refresh = new CalendarMethod("REFRESH");
    
    public static readonly CalendarMethod Counter = new CalendarMethod("COUNTER");
    
    public static readonly CalendarMethod DeclineCounter = new CalendarMethod("DECLINE-COUNTER");
    
    /// <summary>
    /// Leaves value null until the string overload of __n5feceb66ffc86f38d952786c assigns it, so
    /// reading it before then returns null.
    /// </summary>
    public CalendarMethod() : 
            base("METHOD") {
    }
    public CalendarMethod(string value) : 
            base("METHOD") {
        this.value = value;
    }
    public CalendarMethod(NamedNodeList parameters, string value) : 
            base("METHOD", parameters) {
        this.value = value;
    }
    protected internal override void __n5feceb66ffc86f38d952786c(string value) {
        this.value = value;
    }
    protected internal override string __n5feceb66ffc86f38d952786c() {
        return value;
    }
}
