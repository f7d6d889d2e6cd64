/// <summary>
/// Holds a fixed set of content-class values, each a string beginning with "urn:content-classes:",
/// built once in the static constructor and handed out through static accessor methods. Each
/// accessor returns the same shared instance on every call. Because Equals is not overridden, ==
/// compares references, which works only between instances taken from these accessors. ToString
/// yields the stored string, which is how a value is turned back into text. The public constructor
/// also lets code wrap any other string, and such an instance never equals a predefined one even
/// when the text matches.
/// </summary>
internal sealed class ContentClass {
    
    /// <summary>
    /// The text handed back by ToString; it is readonly, so an instance never changes after
    /// construction.
    /// </summary>
    private readonly string value;
    
    /// <summary>
    /// These static fields are assigned only in the static constructor below, which the runtime
    /// runs before any accessor reads them, so the accessors do not return null.
    /// </summary>
    private static ContentClass activity;
    
    private static ContentClass appointment;
    
    private static ContentClass calendarMessage;
    
    private static ContentClass document;
    
    private static ContentClass deliveryReport;
    
    private static ContentClass group;
    
    private static ContentClass dispositionNotification;
    
    private static ContentClass message;
    
    private static ContentClass person;
    
    private static ContentClass recallMessage;
    
    private static ContentClass recallReport;
    
    private static ContentClass reportMessage;
    
    private static ContentClass note;
    
    private static ContentClass task;
    
    private static ContentClass calendarFolder;
    
    private static ContentClass contactFolder;
    
    private static ContentClass folder;
    
    private static ContentClass journalFolder;
    
    private static ContentClass mailFolder;
    
    private static ContentClass noteFolder;
    
    private static ContentClass taskFolder;

    /// <summary>
    /// Stores the string as given with no check, so null or empty text is kept and later returned
    /// by ToString.
    /// </summary>
    public ContentClass(string value) {
        this.value = value;
    }
    
    /// <summary>
    /// Returns the activity instance; like every accessor in this class, repeated calls return the
    /// same object.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Activity() {
        return activity;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Appointment() {
        return appointment;
    }
    
    /// <summary>
    /// CalendarFolder and the other folder accessors return values whose text ends in "folder",
    /// distinct from item values such as Appointment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass CalendarFolder() {
        return calendarFolder;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass CalendarMessage() {
        return calendarMessage;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass ContactFolder() {
        return contactFolder;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Document() {
        return document;
    }
    
    /// <summary>
    /// The stored suffix is "dsn", not a form of the member name, so text built from the name would
    /// not match this value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass DeliveryReport() {
        return deliveryReport;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Folder() {
        return folder;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Group() {
        return group;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass JournalFolder() {
        return journalFolder;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass MailFolder() {
        return mailFolder;
    }
    
    /// <summary>
    /// Stored with the "mdn" suffix rather than a form of its name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass DispositionNotification() {
        return dispositionNotification;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Message() {
        return message;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Note() {
        return note;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass NoteFolder() {
        return noteFolder;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Person() {
        return person;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass RecallMessage() {
        return recallMessage;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass RecallReport() {
        return recallReport;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass ReportMessage() {
        return reportMessage;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass Task() {
        return task;
    }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static ContentClass TaskFolder() {
        return taskFolder;
    }
    
    /// <summary>
    /// Returns the stored string unchanged, e.g. Appointment().ToString() gives
    /// "urn:content-classes:appointment".
    /// </summary>
    public override string ToString() {
        return this.value;
    }
    
    /// <summary>
    /// Runs once, before the type is first used, creating one instance per field; each assignment
    /// is independent, so the order of these lines does not matter.
    /// </summary>
    static ContentClass() {
        activity = new ContentClass("urn:content-classes:activity");
        appointment = new ContentClass("urn:content-classes:appointment");
        calendarMessage = new ContentClass("urn:content-classes:calendarmessage");
        document = new ContentClass("urn:content-classes:document");
        deliveryReport = new ContentClass("urn:content-classes:dsn");
        group = new ContentClass("urn:content-classes:group");
        dispositionNotification = new ContentClass("urn:content-classes:mdn");
        message = new ContentClass("urn:content-classes:message");
        person = new ContentClass("urn:content-classes:person");
        recallMessage = new ContentClass("urn:content-classes:recallmessage");
        recallReport = new ContentClass("urn:content-classes:recallreport");
        reportMessage = new ContentClass("urn:content-classes:reportmessage");
        note = new ContentClass("urn:content-classes:note");
        task = new ContentClass("urn:content-classes:task");
        calendarFolder = new ContentClass("urn:content-classes:calendarfolder");
        contactFolder = new ContentClass("urn:content-classes:contactfolder");
        folder = new ContentClass("urn:content-classes:folder");
        journalFolder = new ContentClass("urn:content-classes:journalfolder");
        mailFolder = new ContentClass("urn:content-classes:mailfolder");
        noteFolder = new ContentClass("urn:content-classes:notefolder");
        taskFolder = new ContentClass("urn:content-classes:taskfolder");
    }
}
