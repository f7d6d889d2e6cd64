/// <summary>
/// Wraps a content-class URN string in a typed object and exposes twenty-one predefined instances
/// through static read-only properties. The static constructor builds every instance before any
/// property is first read, so each property returns the same object for the life of the process.
/// ToString hands back the wrapped URN unchanged. There is no Equals or GetHashCode override, so
/// two instances compare equal only when they are the same object, and a value made with the public
/// constructor never equals a predefined one even if its URN matches.
/// </summary>
internal sealed class ContentClass
{
	/// <summary>
	/// Set once by the constructor; null is stored as given, and ToString then returns null.
	/// </summary>
	private readonly string value;

	/// <summary>
	/// Each of these fields is assigned once, in the static constructor, and read only by its
	/// matching property.
	/// </summary>
	private static ContentClass activity;
	private static ContentClass appointment;
	private static ContentClass calendarMessage;
	private static ContentClass document;
	private static ContentClass dsn;
	private static ContentClass group;
	private static ContentClass mdn;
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
	/// Public, so callers can wrap any URN, including one outside the predefined set; the string is
	/// neither checked nor normalised.
	/// </summary>
	public ContentClass(string value)
	{
		this.value = value;
	}

	/// <summary>
	/// Every property below returns its cached field rather than a new instance.
	/// </summary>
	public static ContentClass Activity
	{
		get { return activity; }
	}

	public static ContentClass Appointment
	{
		get { return appointment; }
	}

	public static ContentClass CalendarFolder
	{
		get { return calendarFolder; }
	}

	public static ContentClass CalendarMessage
	{
		get { return calendarMessage; }
	}

	public static ContentClass ContactFolder
	{
		get { return contactFolder; }
	}

	public static ContentClass Document
	{
		get { return document; }
	}

	public static ContentClass Dsn
	{
		get { return dsn; }
	}

	public static ContentClass Folder
	{
		get { return folder; }
	}

	public static ContentClass Group
	{
		get { return group; }
	}

	public static ContentClass JournalFolder
	{
		get { return journalFolder; }
	}

	public static ContentClass MailFolder
	{
		get { return mailFolder; }
	}

	public static ContentClass Mdn
	{
		get { return mdn; }
	}

	public static ContentClass Message
	{
		get { return message; }
	}

	public static ContentClass Note
	{
		get { return note; }
	}

	public static ContentClass NoteFolder
	{
		get { return noteFolder; }
	}

	public static ContentClass Person
	{
		get { return person; }
	}

	public static ContentClass RecallMessage
	{
		get { return recallMessage; }
	}

	public static ContentClass RecallReport
	{
		get { return recallReport; }
	}

	public static ContentClass ReportMessage
	{
		get { return reportMessage; }
	}

	public static ContentClass Task
	{
		get { return task; }
	}

	public static ContentClass TaskFolder
	{
		get { return taskFolder; }
	}

	/// <summary>
	/// Returns the raw URN, so Message yields urn:content-classes:message.
	/// </summary>
	public override string ToString()
	{
		return value;
	}

	/// <summary>
	/// The runtime runs this before the first static member is used, so no property can return an
	/// unassigned field.
	/// </summary>
	static ContentClass()
	{
		activity = new ContentClass("urn:content-classes:activity");
		appointment = new ContentClass("urn:content-classes:appointment");
		calendarMessage = new ContentClass("urn:content-classes:calendarmessage");
		document = new ContentClass("urn:content-classes:document");
		dsn = new ContentClass("urn:content-classes:dsn");
		group = new ContentClass("urn:content-classes:group");
		mdn = new ContentClass("urn:content-classes:mdn");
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
