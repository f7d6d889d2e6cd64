/*
 * Collects values keyed by numeric id through repeated ApplyProperty calls, turning each one into
 * a string as it arrives. Commit then writes everything as one element through the ContentWriter
 * given to the constructor. All ApplyProperty calls must come before Commit. A later call with the
 * same id overwrites the earlier value. Commit writes nothing unless ApplyProperty was called at
 * least once.
 */
using System;
using System.Drawing.Imaging;
internal class PropertyRecord
{
    private WelriTec.ContentWriter writer;
    /// <summary>
    /// Counts every ApplyProperty call, including ids the switch ignores. An unrecognised id alone
    /// is therefore enough to make Commit write its element.
    /// </summary>
    private int propertyCount = 0;
    private Object rootValue;
    private string title;
    private string xpsVersion;
    private string application;
    private string creator;
    private string category;
    private string description;
    private string identifier;
    private string language;
    private string revision;
    private string subject;
    private string createDate;
    private string keywords;
    private string company;
    private string version;
    private string type;
    private string revisionNumber;
    private string manager;
    private string lastAuthor;
    private string status;
    internal PropertyRecord(WelriTec.ContentWriter writer)
    {
        this.writer = writer;
    }
    internal void ApplyProperty(int id, Object value)
    {
        // The count goes up before the switch runs, so it rises even when a cast below throws.
        this.propertyCount++;
        switch (id)
        {
            // The value is cast without a check, so a non-string throws InvalidCastException.
            case 0xc0:
                this.category = (string)value;
                break;
            case 0xc2:
                // The value must be a ColorInfo, or the cast throws.
                this.createDate = EnumFormatter.FormatColor((ColorInfo)value);
                break;
            case 0xc3:
                // Unlike keywords, which uses the same formatter, identifier gets a trailing space
                // appended.
                this.identifier = PropertyFormatter.FormatFixed16Value((int)value) + " ";
                break;
            case 0xc4:
                this.keywords = PropertyFormatter.FormatFixed16Value((int)value);
                break;
            case 0xc5:
                this.description = (string)value;
                break;
            case 0xf0:
                this.company = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf1:
                // rootValue is typed Object, but this case stores the formatted string in it.
                this.rootValue = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf2:
                this.version = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf3:
                this.type = PropertyFormatter.FormatNullableBool(value);
                break;
            // Flag ids work this way: true sets the field to an empty string, and false leaves it
            // as it was, which is null unless set before. A null value throws
            // NullReferenceException on unboxing.
            case 0xf4:
                if ((bool)value)
                {
                    this.revisionNumber = "";
                }
                break;
            case 0xf5:
                this.title = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf6:
                this.xpsVersion = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf7:
                this.application = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf8:
                this.manager = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xf9:
                this.creator = PropertyFormatter.FormatNullableBool(value);
                break;
            case 0xfa:
                if ((bool)value)
                {
                    this.language = "";
                }
                break;
            case 0xfb:
                if ((bool)value)
                {
                    this.revision = "";
                }
                break;
            case 0xfc:
                if ((bool)value)
                {
                    this.status = "";
                }
                break;
            case 0xfd:
                if ((bool)value)
                {
                    this.lastAuthor = "";
                }
                break;
            case 0xfe:
                if ((bool)value)
                {
                    this.subject = "";
                }
                break;
            case 0xff:
                // This id sets status, the same field as 0xfc, so either id gives it a value.
                if ((bool)value)
                {
                    this.status = "";
                }
                break;
        }
    }
    internal void Commit()
    {
        // With no ApplyProperty calls, not even an empty element is written.
        if (this.propertyCount > 0)
        {
            // This opening element is closed by WriteElementEnd at the end of the block.
            this.writer.WriteElementStart("");
            this.writer.WriteIfDifferent("", this.rootValue, "");
            PropertyList properties = new PropertyList();
            // description is the only value added conditionally. Every field below is passed
            // whether or not it is null.
            if (!string.IsNullOrEmpty(this.description))
            {
                properties.SetParsed("", string.Format("", this.description));
            }

            // All thirteen values go under the same key. What is kept therefore depends on how
            // PropertyList handles repeated keys.
            properties.SetParsed("lastModifiedBy", this.identifier);
            properties.SetParsed("lastModifiedBy", this.language);
            properties.SetParsed("lastModifiedBy", this.revision);
            properties.SetParsed("lastModifiedBy", this.subject);
            properties.SetParsed("lastModifiedBy", this.createDate);
            properties.SetParsed("lastModifiedBy", this.keywords);
            properties.SetParsed("lastModifiedBy", this.company);
            properties.SetParsed("lastModifiedBy", this.version);
            properties.SetParsed("lastModifiedBy", this.type);
            properties.SetParsed("lastModifiedBy", this.revisionNumber);
            properties.SetParsed("lastModifiedBy", this.manager);
            properties.SetParsed("lastModifiedBy", this.lastAuthor);
            properties.SetParsed("lastModifiedBy", this.status);

            // The whole list is formatted into one string before it is written.
            this.writer.WriteStringValue("docProps/app.xml", PropertyFormatter.FormatStyleProperty(properties));

            this.writer.WriteIfDifferent("docProps/core.xml", this.title, "http://www.w3.org/1999/xhtml");

            // These four typed values are written in fixed order, after the title and before the
            // element is closed.
            this.writer.WriteTypedValue("meta", this.xpsVersion);
            this.writer.WriteTypedValue("meta", this.application);
            this.writer.WriteTypedValue("meta", this.creator);
            this.writer.WriteTypedValue("meta", this.category);
            this.writer.WriteElementEnd();
        }
    }
}
