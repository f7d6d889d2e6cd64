using System;
using System.Runtime.Serialization;


/// <summary>
/// Holds either a numeric locale id or a culture name; each constructor sets only one, so the other
/// stays 0 or null.
/// </summary>
internal class InvalidLocaleException : Exception
{
    private string cultureName;

    private int localeId;

    public InvalidLocaleException(int localeId)
        : base("Invalid LocaleId: " + localeId)
    {
        this.localeId = localeId;
    }

    public InvalidLocaleException(string cultureName)
        : base("Invalid CultureName: " + cultureName)
    {
        this.cultureName = cultureName;
    }

    public InvalidLocaleException(int localeId, string message)
        : base(message)
    {
        this.localeId = localeId;
    }

    /// <summary>
    /// Expects entries named "localeId" and "cultureName" in the serialization info; the Get calls
    /// throw when either is absent.
    /// </summary>
    protected InvalidLocaleException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        localeId = info.GetInt32("localeId");
        cultureName = info.GetString("cultureName");
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("localeId", localeId);
        info.AddValue("cultureName", cultureName);
    }

    public InvalidLocaleException(string cultureName, string message)
        : base(message)
    {
        this.cultureName = cultureName;
    }

    public InvalidLocaleException(int localeId, string message, Exception innerException)
        : base(message, innerException)
    {
        this.localeId = localeId;
    }

    public InvalidLocaleException(string cultureName, string message, Exception innerException)
        : base(message, innerException)
    {
        this.cultureName = cultureName;
    }

    public string CultureName()
    {
        return cultureName;
    }

    public int LocaleId()
    {
        return localeId;
    }
}
