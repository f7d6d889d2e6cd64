/*
 * Models a document format as a value keyed by a GUID, with six shared instances built once by the
 * static constructor and handed out through static properties. Equals and GetHashCode look only at
 * the GUID, so any instance built with a matching GUID compares equal to a shared one.
 */
using System;

internal sealed class DocumentFormat
{
    public DocumentFormat(Guid formatId)
    {
        id = formatId;
    }

    public override bool Equals(object obj)
    {
        DocumentFormat other;
        // The as cast yields null for both a null argument and an object of another type, so
        // either case returns false.
        if (null == (other = obj as DocumentFormat))
        {
            return false;
        }
        return id == other.id;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public override string ToString()
    {
        // The == operator is not overloaded here, so these checks compare references: only the
        // shared instances get a friendly name, while an equal copy built elsewhere falls through
        // to the bracketed form.
        if (this == excel)
        {
            return "Microsoft Office Excel Worksheet";
        }
        if (this == powerPoint)
        {
            return "Microsoft PowerPoint Presentation";
        }
        if (this == word)
        {
            return "Microsoft Office Word Document";
        }
        if (this == outlook)
        {
            return "Microsoft Outlook message";
        }
        if (this == acrobat)
        {
            return "Adobe Acrobat Document";
        }
        if (this == none)
        {
            return "None";
        }
        return "[DocumentFormat: " + id + "]";
    }

    internal Guid FormatId
    {
        get
        {
            return id;
        }
    }

    /// <summary>
    /// The six GUIDs differ only in their final hex digit, so each shared instance is distinct.
    /// </summary>
    static DocumentFormat()
    {
        excel = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D45"));
        powerPoint = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D44"));
        word = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D43"));
        outlook = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D42"));
        acrobat = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D41"));
        none = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D40"));
    }

    public static DocumentFormat Outlook
    {
        get
        {
            return outlook;
        }
    }

    public static DocumentFormat Acrobat
    {
        get
        {
            return acrobat;
        }
    }

    public static DocumentFormat Excel
    {
        get
        {
            return excel;
        }
    }

    public static DocumentFormat Word
    {
        get
        {
            return word;
        }
    }

    public static DocumentFormat PowerPoint
    {
        get
        {
            return powerPoint;
        }
    }

    public static DocumentFormat None
    {
        get
        {
            return none;
        }
    }

    /// <summary>
    /// Assigned only in the constructor, so the hash code stays stable for the object's lifetime.
    /// </summary>
    private Guid id;
    private static DocumentFormat excel;
    private static DocumentFormat powerPoint;
    private static DocumentFormat word;
    private static DocumentFormat outlook;
    private static DocumentFormat acrobat;
    private static DocumentFormat none;
}
