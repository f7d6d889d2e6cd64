/// <summary>
/// Holds eleven independent strings, each read by a parameterless TextN method and written by the
/// TextN overload that takes a string. The pairs share no state and run no checks.
/// </summary>
internal class StringRecord
{
    /// <summary>
    /// Every field is null until its setter runs, so a getter called first returns null; a setter
    /// stores any string as given, including null or empty.
    /// </summary>
    private string calendarField;

    private string contactsField;

    private string deletedItemsField;

    private string draftsField;

    private string inboxField;

    private string journalField;

    private string notesField;

    private string outboxField;

    private string sentItemsField;

    private string tasksField;

    private string sendMsgField;

    /// <summary>
    /// Text1 reads calendarField, and each later number takes the next declared field, ending with
    /// Text11 and sendMsgField.
    /// </summary>
    public string Text1() => this.calendarField;

    public void Text1(string value)
    {
        this.calendarField = value;
    }

    public string Text2() => this.contactsField;

    public void Text2(string value)
    {
        this.contactsField = value;
    }

    public string Text3() => this.deletedItemsField;

    public void Text3(string value)
    {
        this.deletedItemsField = value;
    }

    public string Text4() => this.draftsField;

    public void Text4(string value)
    {
        this.draftsField = value;
    }

    public string Text5() => this.inboxField;

    public void Text5(string value)
    {
        this.inboxField = value;
    }

    public string Text6() => this.journalField;

    public void Text6(string value)
    {
        this.journalField = value;
    }

    public string Text7() => this.notesField;

    public void Text7(string value)
    {
        this.notesField = value;
    }

    public string Text8() => this.outboxField;

    public void Text8(string value)
    {
        this.outboxField = value;
    }

    public string Text9() => this.sentItemsField;

    public void Text9(string value)
    {
        this.sentItemsField = value;
    }

    public string Text10() => this.tasksField;

    public void Text10(string value)
    {
        this.tasksField = value;
    }

    /// <summary>
    /// Last pair; this type has no slot matching the twelfth msgFolderRoot definition in
    /// HttpMailFolderNames.
    /// </summary>
    public string Text11() => this.sendMsgField;

    public void Text11(string value)
    {
        this.sendMsgField = value;
    }
}
