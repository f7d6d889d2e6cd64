/*
 * Holds a document's mail-merge settings as plain fields behind paired getter and setter methods,
 * with defaults set where the fields are declared: first record 1, pause on error, no data type,
 * empty strings, and tab and Enter as the legacy field and record separators. The main document
 * type and the data type together decide whether the merge is bound. Reset clears both of them,
 * which makes IsUnbound true and leaves every other field as it was. Clone gives the copy its own
 * settings object, obtained from that object's Clone.
 */
using System;

internal class MailMergeInfo
{
    private WelriTec.MailMergeDestination destination;
    private bool isEnabled;
    private bool isSuppressed;
    private bool isLocked;
    private WelriTec.MailMergeMainDocumentType mainDocumentType;
    private bool isUpdating;
    /// <summary>
    /// Starts at 1, and StartRecord(int) stores whatever value it is given without any range check.
    /// </summary>
    private int startRecord = 1;
    /// <summary>
    /// String fields start empty and their setters reject null, so the getters return an empty
    /// string rather than null until a value is set.
    /// </summary>
    private string query = "";
    private WelriTec.MailMergeCheckErrors checkErrors = WelriTec.MailMergeCheckErrors.PauseOnError;
    private string fileName = "";
    private string sourcePath = "";
    private WelriTec.MailMergeDataType dataType = WelriTec.MailMergeDataType.None;
    private string title = "";
    private string prefix = "";
    /// <summary>
    /// Created here so Options() has a value before any setter call; Clone replaces this reference
    /// in the copy.
    /// </summary>
    private MailMergeSettings options = new MailMergeSettings();
    private string description = "";
    /// <summary>
    /// Two pairs of legacy separators, first and second, each with a field separator and a record
    /// separator; the field separators default to tab and the record separators to Enter.
    /// </summary>
    private WelriTec.MailMergeLegacySeparator legacyFirstFieldSeparator = WelriTec.MailMergeLegacySeparator.Tab;
    private WelriTec.MailMergeLegacySeparator legacyFirstRecordSeparator = WelriTec.MailMergeLegacySeparator.Enter;
    private WelriTec.MailMergeLegacySeparator legacySecondFieldSeparator = WelriTec.MailMergeLegacySeparator.Tab;
    private WelriTec.MailMergeLegacySeparator legacySecondRecordSeparator = WelriTec.MailMergeLegacySeparator.Enter;

    /// <summary>
    /// Either condition alone is enough: a document with a data type but marked NotAMergeDocument
    /// counts as unbound, and so does a merge document whose data type is None.
    /// </summary>
    internal bool IsUnbound()
    {
        return MainDocumentType() == WelriTec.MailMergeMainDocumentType.NotAMergeDocument || DataType() == WelriTec.MailMergeDataType.None;
    }

    /// <summary>
    /// Sets exactly the two values IsUnbound checks, so IsUnbound returns true afterwards; the
    /// query, file name, separators and all other fields keep their current values.
    /// </summary>
    public void Reset()
    {
        MainDocumentType(WelriTec.MailMergeMainDocumentType.NotAMergeDocument);
        DataType(WelriTec.MailMergeDataType.None);
    }

    /// <summary>
    /// MemberwiseClone copies every field. Strings and enum values need nothing more, but the
    /// settings reference would otherwise be shared by both objects, so the copy gets the result of
    /// that object's Clone instead.
    /// </summary>
    public MailMergeInfo Clone()
    {
        MailMergeInfo clone = (MailMergeInfo)MemberwiseClone();
        clone.options = options.Clone();
        return clone;
    }

    public int StartRecord()
    {
        return startRecord;
    }

    public void StartRecord(int value)
    {
        startRecord = value;
    }

    public string Query()
    {
        return query;
    }

    /// <summary>
    /// Null is rejected with ArgumentNullException before the field changes, so a failed call
    /// leaves the previous query in place; the other string setters follow the same rule.
    /// </summary>
    public void Query(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 13));
        }
        query = value;
    }

    public WelriTec.MailMergeCheckErrors CheckErrors()
    {
        return checkErrors;
    }

    public void CheckErrors(WelriTec.MailMergeCheckErrors value)
    {
        checkErrors = value;
    }

    public string FileName()
    {
        return fileName;
    }

    public void FileName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 0));
        }
        fileName = value;
    }

    public string SourcePath()
    {
        return sourcePath;
    }

    public void SourcePath(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 5));
        }
        sourcePath = value;
    }

    public WelriTec.MailMergeDataType DataType()
    {
        return dataType;
    }

    public void DataType(WelriTec.MailMergeDataType value)
    {
        dataType = value;
    }

    public WelriTec.MailMergeDestination Destination()
    {
        return destination;
    }

    public void Destination(WelriTec.MailMergeDestination value)
    {
        destination = value;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    public string Title()
    {
        return title;
    }

    public void Title(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 15));
        }
        title = value;
    }

    public bool IsSuppressed()
    {
        return isSuppressed;
    }

    public void IsSuppressed(bool value)
    {
        isSuppressed = value;
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public void IsLocked(bool value)
    {
        isLocked = value;
    }

    public string Prefix()
    {
        return prefix;
    }

    public void Prefix(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 0));
        }
        prefix = value;
    }

    public WelriTec.MailMergeMainDocumentType MainDocumentType()
    {
        return mainDocumentType;
    }

    public void MainDocumentType(WelriTec.MailMergeMainDocumentType value)
    {
        mainDocumentType = value;
    }

    public MailMergeSettings Options()
    {
        return options;
    }

    /// <summary>
    /// Follows the same null rule as the string setters; the given object is stored by reference,
    /// unlike the copy Clone makes.
    /// </summary>
    public void Options(MailMergeSettings value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 5));
        }
        options = value;
    }

    public string Description()
    {
        return description;
    }

    public void Description(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 15));
        }
        description = value;
    }

    public bool IsUpdating()
    {
        return isUpdating;
    }

    public void IsUpdating(bool value)
    {
        isUpdating = value;
    }

    /// <summary>
    /// The internal accessors for the legacy separators use the same plain get and set pattern,
    /// with no validation.
    /// </summary>
    internal WelriTec.MailMergeLegacySeparator LegacyFirstFieldSeparator()
    {
        return legacyFirstFieldSeparator;
    }

    internal void LegacyFirstFieldSeparator(WelriTec.MailMergeLegacySeparator value)
    {
        legacyFirstFieldSeparator = value;
    }

    internal WelriTec.MailMergeLegacySeparator LegacyFirstRecordSeparator()
    {
        return legacyFirstRecordSeparator;
    }

    internal void LegacyFirstRecordSeparator(WelriTec.MailMergeLegacySeparator value)
    {
        legacyFirstRecordSeparator = value;
    }

    internal WelriTec.MailMergeLegacySeparator LegacySecondFieldSeparator()
    {
        return legacySecondFieldSeparator;
    }

    internal void LegacySecondFieldSeparator(WelriTec.MailMergeLegacySeparator value)
    {
        legacySecondFieldSeparator = value;
    }

    internal WelriTec.MailMergeLegacySeparator LegacySecondRecordSeparator()
    {
        return legacySecondRecordSeparator;
    }

    internal void LegacySecondRecordSeparator(WelriTec.MailMergeLegacySeparator value)
    {
        legacySecondRecordSeparator = value;
    }
}
