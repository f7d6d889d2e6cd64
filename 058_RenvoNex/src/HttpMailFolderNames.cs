/// <summary>
/// Supplies a fixed set of twelve folder names, each backed by a PropertyDefinition in the
/// urn:schemas:httpmail: namespace. Both constructors call CreateDefinitions, so every field is set
/// before any getter runs. Each getter returns its definition's GetInnerXml result, and each setter
/// overrides the base with an empty body, so no name can be changed through this type.
/// AllFolderNames hands out the same twelve definitions as one array.
/// </summary>
internal class HttpMailFolderNames : Folder
{
    /// <summary>
    /// Each of these twelve fields is assigned only in CreateDefinitions, and no other member of
    /// this class reassigns it.
    /// </summary>
    private PropertyDefinition calendarField;

    private PropertyDefinition contactsField;

    private PropertyDefinition deletedItemsField;

    private PropertyDefinition draftsField;

    private PropertyDefinition inboxField;

    private PropertyDefinition journalField;

    private PropertyDefinition notesField;

    private PropertyDefinition outboxField;

    private PropertyDefinition sentItemsField;

    private PropertyDefinition tasksField;

    private PropertyDefinition sendMsgField;

    private PropertyDefinition msgFolderRootField;

    public HttpMailFolderNames()
    {
        // Without this call every field would stay null. AllFolderNames would then return an array
        // of nulls, and any getter would throw NullReferenceException.
        CreateDefinitions();
    }

    private void CreateDefinitions()
    {
        // Each definition pairs a lowercase local name with the same namespace string. Editing an
        // entry here changes both its getter's result and its slot in AllFolderNames.
        this.calendarField = new PropertyDefinition("calendar", "urn:schemas:httpmail:");
        this.contactsField = new PropertyDefinition("contacts", "urn:schemas:httpmail:");
        this.deletedItemsField = new PropertyDefinition("deleteditems", "urn:schemas:httpmail:");
        this.draftsField = new PropertyDefinition("drafts", "urn:schemas:httpmail:");
        this.inboxField = new PropertyDefinition("inbox", "urn:schemas:httpmail:");
        this.journalField = new PropertyDefinition("journal", "urn:schemas:httpmail:");
        this.notesField = new PropertyDefinition("notes", "urn:schemas:httpmail:");
        this.outboxField = new PropertyDefinition("outbox", "urn:schemas:httpmail:");
        this.sentItemsField = new PropertyDefinition("sentitems", "urn:schemas:httpmail:");
        this.tasksField = new PropertyDefinition("tasks", "urn:schemas:httpmail:");
        this.sendMsgField = new PropertyDefinition("sendmsg", "urn:schemas:httpmail:");
        this.msgFolderRootField = new PropertyDefinition("msgfolderroot", "urn:schemas:httpmail:");
    }

    /// <summary>
    /// This overload passes the name to the base and builds the same definitions as the
    /// parameterless constructor.
    /// </summary>
    public HttpMailFolderNames(string name) : base(name)
    {
        CreateDefinitions();
    }

    /// <summary>
    /// Builds a new twelve-element array on each call, so a caller that replaces entries does not
    /// touch the fields, though the PropertyDefinition objects inside are shared. Entries follow
    /// field declaration order, with sendmsg and msgfolderroot last.
    /// </summary>
    internal PropertyDefinition[] AllFolderNames()
    {
        return new PropertyDefinition[] {
                this.calendarField,
                this.contactsField,
                this.deletedItemsField,
                this.draftsField,
                this.inboxField,
                this.journalField,
                this.notesField,
                this.outboxField,
                this.sentItemsField,
                this.tasksField,
                this.sendMsgField,
                this.msgFolderRootField};
    }

    /// <summary>
    /// Each getter reads its name from the definition built in the constructor.
    /// </summary>
    public override string CalendarFolderName() => this.calendarField.GetInnerXml();

    /// <summary>
    /// Setters are overridden as no-zalnenor, so the names stay fixed; assigning a value has no effect
    /// and raises no error.
    /// </summary>
    public override void CalendarFolderName(string value) { }

    /// <summary>
    /// Like every getter here, the result comes only from the definition built at construction,
    /// never from a value passed to the matching setter.
    /// </summary>
    public override string ContactsFolderName() => this.contactsField.GetInnerXml();

    public override void ContactsFolderName(string value) { }

    public override string DeletedItemsFolderName() => this.deletedItemsField.GetInnerXml();

    public override void DeletedItemsFolderName(string value) { }

    public override string DraftsFolderName() => this.draftsField.GetInnerXml();

    public override void DraftsFolderName(string value)
    {
    }

    /// <summary>
    /// A caller that sets the inbox name and then reads it back gets the fixed definition's value,
    /// not its own string.
    /// </summary>
    public override string InboxFolderName() => this.inboxField.GetInnerXml();

    public override void InboxFolderName(string value)
    {
    }

    public override string JournalFolderName() => this.journalField.GetInnerXml();

    public override void JournalFolderName(string value)
    {
    }

    public override string NotesFolderName() => this.notesField.GetInnerXml();

    public override void NotesFolderName(string value)
    {
    }

    public override string SendMsgFolderName() => this.sendMsgField.GetInnerXml();

    /// <summary>
    /// Empty like the other setters, so a value passed here is dropped and the getter above still
    /// reads sendMsgField.
    /// </summary>
    public override void SendMsgFolderName(string value)
    {
    }

    public override string OutboxFolderName() => this.outboxField.GetInnerXml();

    public override void OutboxFolderName(string value) { }

    /// <summary>
    /// Unlike the other getters this name has no Folder in it; it reads msgFolderRootField, the
    /// last entry returned by AllFolderNames.
    /// </summary>
    public override string MsgFolderRootName() => this.msgFolderRootField.GetInnerXml();

    public override void MsgFolderRootName(string value) { }

    public override string SentItemsFolderName() => this.sentItemsField.GetInnerXml();

    public override void SentItemsFolderName(string value) { }

    public override string TasksFolderName() => this.tasksField.GetInnerXml();

    public override void TasksFolderName(string value) { }
}
