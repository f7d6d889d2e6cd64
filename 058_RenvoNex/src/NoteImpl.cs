/*
 * Holds a note item built from a parsed mail message: creation time, color, window size and
 * position, body text, subject and message class. The message constructor reads every value once.
 * Afterwards only color, size and position can change through setters, while the text fields and
 * creation time stay fixed.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;


internal sealed class NoteImpl : IMessageSource
{
    private NoteColor color;
    private readonly DateTime creationTime;
    private int width;
    private int height;
    private int left;
    private int top;
    private readonly string description;
    private readonly string label;
    private readonly string messageClass;

    /// <summary>
    /// All fields keep their defaults: null strings, zero size and position, DateTime.MinValue and
    /// NoteColor value 0.
    /// </summary>
    internal NoteImpl()
    {
    }

    internal NoteImpl(OutlookMessage message)
    {
        creationTime = message.__n535fa30d7e25dd8a49f15367();
        // The cast does not check that the stored number is a defined NoteColor member.
        color = (NoteColor) GetNamedIntProperty(OutlookNamedPropertyId.NoteColor, message);
        width = GetNamedIntProperty(OutlookNamedPropertyId.NoteWidth, message);
        height = GetNamedIntProperty(OutlookNamedPropertyId.NoteHeight, message);
        left = GetNamedIntProperty(OutlookNamedPropertyId.NoteX, message);
        top = GetNamedIntProperty(OutlookNamedPropertyId.NoteY, message);
        description = message.GetPlainTextBody();
        label = message.GetSubject();
        messageClass = message.GetMessageClass();
    }

    public DateTime CreationTime()
    {
        return creationTime;
    }

    public NoteColor Color()
    {
        return color;
    }

    public void SetColor(NoteColor value)
    {
        color = value;
    }

    public int Width()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        // Only negative values throw; zero is accepted, so a window 0 wide can be set.
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("The width of note window must be greater than zero");
        }

        width = value;
    }

    public int Height()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("The height of note window must be greater than zero");
        }

        height = value;
    }

    public int Left()
    {
        return left;
    }

    /// <summary>
    /// There is no range check here, so negative positions are stored as given.
    /// </summary>
    public void SetLeft(int value)
    {
        left = value;
    }

    public int Top()
    {
        return top;
    }

    public void SetTop(int value)
    {
        top = value;
    }

    public string Description()
    {
        return description;
    }

    public string Label()
    {
        return label;
    }

    private int GetNamedIntProperty(OutlookNamedPropertyId propertyId, OutlookMessage message)
    {
        // Starts at 0 and is passed by reference, so the method returns whatever value the message
        // call leaves in it.
        int result = 0;
        message.dxq(message.orc(propertyId), ref result);
        return result;
    }

    public string MessageClass()
    {
        return messageClass;
    }
}
