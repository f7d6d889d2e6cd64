/// <summary>
/// Represents the RSVP property as a boolean that is written back upper-cased, so Yes renders as
/// TRUE.
/// </summary>
internal class RsvpProperty : TextProperty2 {
    
    private bool rsvp;
    
    public static readonly RsvpProperty Yes = new RsvpProperty("TRUE");
    
    public static readonly RsvpProperty No = new RsvpProperty("FALSE");
    
    /// <summary>
    /// bool.Parse ignores case, so "TRUE" and "true" both work, while text such as "yes" throws
    /// FormatException.
    /// </summary>
    public RsvpProperty(string value) : 
            this(bool.Parse(value)) {
    }
    public RsvpProperty(bool value) : 
            base("RSVP") {
        rsvp = value;
    }
    private bool Rsvp {
        get {
            return this.rsvp;
        }
    }
    protected internal override string __n5feceb66ffc86f38d952786c() {
        return this.Rsvp.ToString().ToUpper();
    }
}
