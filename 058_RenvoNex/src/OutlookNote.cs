/*
 * Holds a note's creation time, color, window size and position, subject, rich-text body and
 * message class, all read from an OutlookMessage2 in the constructor. No reference to the message
 * is kept, so the setters for color, size and position change only these fields. The
 * IMailAddressInfo members return the message class, the subject and the body.
 */
using System;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed class OutlookNote : IMailAddressInfo
{
    private NoteColor color;
    private readonly DateTime date;
    private int width;
    private int height;
    private int left;
    private int top;
    private readonly string subject;
    private readonly string htmlBody;
    private readonly string messageClass;


    /// <summary>
    /// Leaves every field at its default: zero sizes and positions, color value 0, null strings and
    /// DateTime.MinValue.
    /// </summary>
    internal OutlookNote()
    { 
    
    }
    /// <summary>
    /// Fills every field from message in one pass; if the creation time is absent, date stays
    /// DateTime.MinValue.
    /// </summary>
    internal OutlookNote(OutlookMessage2 message)
    {
        // The note's creation time (the twin NoteImpl keeps the same value as creationTime).
        message.TryGetDateTime(ConstantTable.PR_CREATION_TIME, ref this.date);
        // Named properties missing from the message yield 0 through GetInt32.
        this.color = (NoteColor)GetInt32((EncodingCode)OutlookNamedPropertyId.NoteColor, message);
        this.width = GetInt32((EncodingCode)OutlookNamedPropertyId.NoteWidth, message);
        this.height = GetInt32((EncodingCode)OutlookNamedPropertyId.NoteHeight, message);
        this.left = GetInt32((EncodingCode)OutlookNamedPropertyId.NoteX, message);
        this.top = GetInt32((EncodingCode)OutlookNamedPropertyId.NoteY, message);
        this.subject = message.GetSubject();
        this.htmlBody = message.GetRichText();
        this.messageClass = message.GetMessageClass();
    }
    public DateTime GetCreated()
    { 
        return this.date; 
    }
    public NoteColor GetColor()
    {
        return this.color;
    }
    public void SetColor(NoteColor value)
    {
        this.color = value;
    }
    public int GetWidth()
    {
        return this.width;
    }
    /// <summary>
    /// Negative widths throw; zero is accepted, and SetHeight does the same.
    /// </summary>
    public void SetWidth(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("The width of note window must be greater than zero");
        }
        this.width = value;
    }
    public int GetHeight()
    {
        return this.height;
    }
    public void SetHeight(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("The height of note window must be greater than zero");
        }
        this.height = value;
    }
    public int GetLeft()
    {
        return this.left;
    }
    public void SetLeft(int value)
    {
        this.left = value;
    }
    public int GetTop()
    {
        return this.top;
    }
    public void SetTop(int value)
    {
        this.top = value;
    }
    /// <summary>
    /// DisplayName returns the message class, not a person's name.
    /// </summary>
    string IMailAddressInfo.DisplayName()
    {
        return this.messageClass;
    }
    string IMailAddressInfo.Address()
    {
        return Address;
    }
    string IMailAddressInfo.Label()
    {
        return Label;
    }
    public string Address
    {
        get
        {
            return this.subject;
        }
    }
    public string Label
    {
        get
        {
            return this.htmlBody;
        }
    }
    /// <summary>
    /// Maps the named property id to a tag with ReadPropertyLong and reads it with TryGetInt;
    /// result stays 0 when the tag is absent.
    /// </summary>
    private int GetInt32(EncodingCode code, OutlookMessage2 message)
    {
        int result = 0;
        message.TryGetInt(message.ReadPropertyLong(code), ref result);
        return result;
    }
    public string MessageClass
    {
        get
        {
            return this.messageClass;
        }
    }
}
