using System;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Collections;

internal class ContactExporter : MessageConverter
{
    #region MAPI_PROPS
    private const long PR_NORMALIZED_SUBJECT = 0x0E1D001FL;
    private const long PR_DISPLAY_NAME = 0x3001001FL;
    private const long PR_SURNAME = 0x3A11001FL;
    private const long PR_GIVEN_NAME = 0x3A06001FL;
    private const long PR_TITLE = 0x3A17001FL;/*Job title*/
    private const long PR_DEPARTMENT_NAME = 0x3A18001FL;/*Department*/
    private const long PR_COMPANY_NAME = 0x3A16001FL;/*Company*/
    private const long PR_POSTAL_ADDRESS = 0x3A15001FL
    /*Street address*/;
    private const long PR_BUSINESS_TELEPHONE_NUMBER = 0x3A08001FL
    /*Business*/
    ;
    private const long PR_BUSINESS_HOME_PAGE = 0x3A51001FL;
    private const long PR_NAMED_PROP_801E = 0x801E001FL;
    private const long PR_EMAIL_1_ADDRESS = 0x8037001FL;
    private const long PR_EMAIL_1_DISPLAY_NAME = 0x8033001FL;
    #endregion MAPI_PROPS

    private readonly StringDictionary fieldValues;

    public ContactExporter()
    {
        this.fieldValues = new StringDictionary();
    }

    /// <summary>
    /// Each call returns a fresh exporter with an empty FieldValues, so overrides set on this
    /// instance are not carried over.
    /// </summary>
    public override MessageConverter CreateNew()
    {
        return new ContactExporter();
    }

    #region FormatPropName
    /// <summary>
    /// An entry in FieldValues under the display name overrides the default paragraph format. It
    /// must keep a {0} placeholder for string.Format, and extra braces must be doubled. A null or
    /// empty entry falls back to the default.
    /// </summary>
    private string FormatPropName(string propName)
    {
        var format = this.fieldValues[propName];
        if (format != null && format.Length > 0)
        {
            return format;
        }

        // Default layout: the bold label, a colon and a run of non-breaking spaces, then the
        // value.
        return
                 "<p><b>" + propName
                 + ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>";
    }
    #endregion FormatPropName

    #region AddProperty
    private void AddProperty(OutlookMessage2 imsg, StringBuilder pmtnHtml,
        long prop, string name)
    {
        // A missing property reads as null and is turned into an empty string. The value is
        // HTML-encoded so that characters such as '<' or '&' show as text and do not become
        // markup.
        var str = imsg.ReadRawString(prop) ?? "";
        pmtnHtml.Append(
                string.Format(
                    this.FormatPropName(name),
                     System.Net.WebUtility.HtmlEncode(str)));
    }
    #endregion AddProperty

    protected override void ApplyHtmlBody(
        MailMessage2 mtnMsg, OutlookMessage2 imsg)
    {
        string bodyHtml = null;
        var cpos = 0;
        var sb = new StringBuilder(200);

        // Fields are written in this fixed order, one paragraph each. A property that is absent
        // still produces its label with an empty value.
        this.AddProperty(imsg, sb, PR_DISPLAY_NAME, "Full Name");
        this.AddProperty(imsg, sb, PR_SURNAME, "Last Name");
        this.AddProperty(imsg, sb, PR_GIVEN_NAME, "First Name");
        this.AddProperty(imsg, sb, PR_TITLE, "Job Title");
        this.AddProperty(imsg, sb, PR_DEPARTMENT_NAME, "Department");
        this.AddProperty(imsg, sb, PR_COMPANY_NAME, "Company");
        this.AddProperty(imsg, sb, PR_POSTAL_ADDRESS, "Postal Address");
        this.AddProperty(imsg, sb, PR_BUSINESS_TELEPHONE_NUMBER, "Business");
        this.AddProperty(imsg, sb, PR_EMAIL_1_ADDRESS, "Email");
        this.AddProperty(imsg, sb, PR_EMAIL_1_DISPLAY_NAME, "Email Display As");

        // The base conversion must run before the HTML body is read, because it is what fills
        // mtnMsg.HtmlBody; the field block built above is spliced into that result.
        base.ApplyHtmlBody(mtnMsg, imsg);

        bodyHtml = mtnMsg.HtmlBody();
        cpos = 0;

        if (bodyHtml == null)
        {
            bodyHtml = "<html><body></body></html>";
        }
        // Searched case-insensitively, so "<BODY" and "<Body" match too. If no body tag is found,
        // cpos is -1 and the else branch runs.
        cpos = bodyHtml.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);

        var bodyHtmlEx = new StringBuilder(1024);
        if (cpos >= 0)
        {
            // tagEnd is the first '>' after "<body", so the field block goes just after the
            // opening tag, ahead of any existing content. If no '>' follows, tagEnd is -1, the
            // first Substring is empty and the whole body is appended after the div.
            var tagEnd = bodyHtml.IndexOf(">", cpos);

            bodyHtmlEx = bodyHtmlEx.Append(bodyHtml.Substring(0, tagEnd + 1));
            bodyHtmlEx.Append("<div>").Append(sb.ToString()).Append("</div>");
            bodyHtmlEx.Append(bodyHtml.Substring(tagEnd + 1));

            mtnMsg.SetDisplayName(bodyHtmlEx.ToString());
        }
        else
        {
            // Prepends the fields to the HTML body as it stands. When HtmlBody was null,
            // Append(null) adds nothing, so the body becomes the field block alone.
            mtnMsg.SetDisplayName(sb.Append(mtnMsg.HtmlBody()).ToString());
        }
    }

    /// <summary>
    /// Eml and Mht both go through the same MIME Save call. Msg, and any other format, throws
    /// UnsupportedFormatException.
    /// </summary>
    public override void Save(OutlookMessage2 src, Stream OutPutStream, MessageFormat format)
    {
        MailMessage2 mtnmsg = this.Convert(src);

        if (format == MessageFormat.GetMht())
        {
            mtnmsg.WriteTo(OutPutStream);
        }
        else if (format == MessageFormat.GetEmlx())
        {
            mtnmsg.WriteTo(OutPutStream);
        }
        else if (format == MessageFormat.GetEml())
        {
            throw new UnsupportedFormatException("Can not support saving to Msg format.");
        }
        else
        {
            throw new UnsupportedFormatException("file format can not support.");
        }
    }

    #region OutProps
    /// <summary>
    /// Returns the live dictionary, not a copy. Entries added here change how FormatPropName lays
    /// out later conversions on this instance.
    /// </summary>
    public StringDictionary FieldValues
    {
        get
        {
            return this.fieldValues;
        }
    }
    #endregion OutProps
}


// DateTimeProperty2 is TimeOfDayValue (Essentials.cs) in another rendering: the iCalendar TIME value (HHmmss / HHmmss\Z) with its
// zone and UTC flag, same fields and (zone) / (DateTime, zone) constructors; TimeOfDayValue has the method forms
// DateTimeValue.2 calls (IsUtc(), SetUtc, GetTimeZone, SetTimeZone), so this copy is kept out (alias in RenamedTypes.Mime.cs).
#if RENVONEX_TIME_COPY
internal partial class DateTimeProperty2 : ComponentBase
{
    // HHmmss = Hour(0To23) + Minute(0To59) + Second(0To59)
    private const string TimeFormat = "HHmmss";

    // HHmmss\Z = HHmmss + "Z"
    private const string UtcTimeFormat = "HHmmss\\Z";

    private ParameterList2 parameters;

    private bool isUtc;

    public virtual bool IsUtc
    {
        get { return this.isUtc; }
        set { this.isUtc = value; }
    }

    public ParameterList2 Parameters
    {
        get
        {
            return this.parameters;
        }
        set
        {
            this.parameters = value;
        }
    }

    public DateTimeProperty2(ParameterList2 zeroEpoch)
        : this(
                zeroEpoch,
                TimeZoneHelper.GetTimeZone(zeroEpoch))
    { }

    public DateTimeProperty2(System.DateTime dt, ParameterList2 zeroEpoch)
        : this(
                dt, zeroEpoch,
                TimeZoneHelper.GetTimeZone(zeroEpoch))
    { }
}
#endif


// The REPEAT property: the same class as Essentials.cs's RepeatProperty (RepeatCount here as GetCount()/SetCount() there, same four
// ctors, int text value); that one is kept, this copy stays out (alias RepeatCountProperty = RepeatProperty).
#if RENVONEX_REPEAT_COPY
internal class RepeatCountProperty : CalendarProperty
{
    private int repeatCount;

    public virtual int RepeatCount
    {
        get { return this.repeatCount; }
        set { this.repeatCount = value; }
    }

    public RepeatCountProperty()
        : base(("REPEAT"))
    { }

    /// <summary>Namespace constructor.</summary>
    public RepeatCountProperty(
        ParameterList ns, string val)
        : base(
              ("REPEAT"),
              ns)
    {
        this.SetValue(val);
    }

    public RepeatCountProperty(int val)
        : base(("REPEAT"))
    {
        this.repeatCount = val;
    }

    public RepeatCountProperty(
        ParameterList ns, int val)
        : base(
              ("REPEAT"),
              ns)
    {
        this.repeatCount = val;
    }

    /// <summary>Sets the value of this object.</summary>
    protected internal override void SetValue(string value)
    {
        // int.Parse throws on null, empty or non-numeric text and on values outside the int range;
        // nothing here catches the error.
        this.repeatCount = int.Parse(value);
    }

    /// <summary>Gets the value of this object.</summary>
    protected internal override string GetValue()
    {
        return Convert.ToString(this.RepeatCount);
    }
}
#endif

internal class LastModifiedProperty : UtcDateTimeProperty
{
    /// <summary>Default constructor.</summary>
    public LastModifiedProperty()
        : base(("LAST-MODIFIED"))
    { }

    /// <summary>Namespace constructor.</summary>
    public LastModifiedProperty(
        ParameterList ns, string val)
        : base(
              ("LAST-MODIFIED"),
              ns)
    {
        this.SetValue(val);
    }

    /// <summary>Constructs a new property with the specified DateTime.</summary>
    public LastModifiedProperty(DateTimeValue val)
        : base(("LAST-MODIFIED"))
    {
        // SetUtc(true) is called on the caller's own object, so that object is marked UTC as well
        // as the property holding it.
        val.SetUtc(true);
        this.SetValueRecord(val);
    }

    public LastModifiedProperty(
        ParameterList ns, DateTimeValue val)
        : base(
              ("LAST-MODIFIED"),
              ns)
    {
        val.SetUtc(true);
        this.SetValueRecord(val);
    }
}


internal abstract class ComponentFactory
{
    public abstract CalendarProperty Create(string name);

    public abstract CalendarProperty Create(
        string name,
        ParameterList ns,
        string value);

    protected ComponentFactory()
    {
    }
}


// SENT-BY / FMTTYPE / DELEGATED-FROM parameters: the same three classes as Essentials.cs's SentByParameter, FormatTypeParameter and
// DelegatedFromParameter (same names, constructors and values; Address/Delegator there as GetAddress()); those are kept
// (ParameterFactory creates them), these stay out (aliases in RenamedTypes.Mime.cs).
#if RENVONEX_PARAM_COPY
internal class SentByProperty : ParameterBase
{
    private Uri address;

    public virtual Uri Address { get { return this.address; } }

    public SentByProperty(Uri value)
        : base(("SENT-BY"))
    {
        this.address = value;
    }

    /// <summary>
    /// Throws when the property was built with a null Uri.
    /// </summary>
    protected internal override string GetValue() { return this.address.ToString(); }
}


internal class FormatTypeProperty : ParameterBase
{
    private string formatType;

    public FormatTypeProperty(string val)
        : base(("FMTTYPE"))
    {
        // Surrounding quotes are stripped when the value is stored. GetValue returns it unquoted.
        this.formatType = ValueEscaper.Unquote(val);
    }

    protected internal override string GetValue()
    {
        return this.formatType;
    }
}


internal class DelegatedFromProperty : ParameterBase
{
    private DelegateAddress delegator;

    public virtual DelegateAddress Delegator { get { return this.delegator; } }

    public DelegatedFromProperty(string id)
        : this(
                new DelegateAddress(
                    ValueEscaper.Unquote(id)))
    { }

    public DelegatedFromProperty(DelegateAddress address)
        : base(("DELEGATED-FROM"))
    {
        this.delegator = address;
    }

    protected internal override string GetValue() { return this.Delegator.ToString(); }
}
#endif

internal class StringListValue
{
    private System.Collections.IList uriList;

    /// <summary>Gets whether this object is empty.</summary>
    public virtual bool IsEmpty { get { return this.uriList.Count == 0; } }

    public StringListValue()
    {
        this.uriList = new System.Collections.ArrayList();
    }

    public StringListValue(string appendTo)
    {
        this.uriList = new System.Collections.ArrayList();
        string[] resources = null;
        // Splitting on ',' happens before unescaping, so each piece is unescaped on its own. An
        // empty input gives one empty entry, not an empty list, and a trailing comma adds an empty
        // last entry.
        resources = appendTo.Split(new char[] { ',' });
        for (var i = 0; i < resources.Length; i++)
        {
            this.uriList.Add(ValueEscaper.Unescape(resources[i]));
        }
    }

    public override string ToString()
    {
        var encoded = new System.Text.StringBuilder();
        var enumerator = this.uriList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Each entry is escaped and followed by a comma; the comma after the last entry is cut
            // off below. Example: ["a","b"] gives "a,b,", which is returned as "a,b".
            encoded.Append(ValueEscaper.Escape((string)
                     enumerator.Current)).Append((','));
        }
        if (encoded.Length > 0)
        {
            return encoded.ToString(0, encoded.Length - 1);
        }

        // Reached only for an empty list, and then returns an empty string.
        return encoded.ToString();
    }

    /// <summary>Adds a uri to the list.</summary>
    public bool Add(string uri)
    {
        // ArrayList.Add returns the new index, which is never negative, so this returns true every
        // time.
        return this.uriList.Add(uri) >= 0;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.uriList.GetEnumerator();
    }

    /// <summary>Removes a uri from the list.</summary>
    public bool Remove(string uri)
    {
        // The result reports whether the uri was present before removal. Remove drops only the
        // first equal entry, so duplicates remain.
        var ret = this.uriList.Contains(uri);
        this.uriList.Remove(uri);
        return ret;
    }

    /// <summary>returns number of elements in the uri list.</summary>
    public int Count
    {
        get
        {
            return this.uriList.Count;
        }
    }
}


// Named by nothing compiled; its base ValueBase and ParameterKind are declared in no copy.
#if RENVONEX_UNREFERENCED
internal sealed class ValueHolder2 : ValueBase
{
    private ParameterKind kind;

    public ValueHolder2()
        : base(default(SingleOption))
    { }

    public ValueHolder2(ParameterKind periods)
        : this()
    {
        this.SetValue(periods);
    }

    public static ValueHolder2 CreateEmpty()
    {
        return new ValueHolder2(default(ParameterKind));
    }

    public ParameterKind GetValue()
    {
        return this.kind;
    }

    public void SetValue(ParameterKind value)
    {
        this.kind = value;
    }
}
#endif


// DateTimeText is DateHeader (Essentials.cs) in another rendering, member for member (raw text + parsed date, the (string)
// ctor parsing it, the setter that keeps the text for an unchanged date and reformats it otherwise); nothing compiled names
// this copy, so it is kept out.
#if RENVONEX_DATE_COPY
internal class DateTimeText
{
    private string text;

    private System.DateTime timestamp;

    // Default constructor.
    public DateTimeText()
    {
    }

    // Constructs from text.
    internal DateTimeText(string value)
    {
        this.text = value;
        // text keeps the raw input and timestamp the parsed value. ToString returns the raw text
        // until Timestamp is set to a different value.
        this.timestamp = RfcDateParser.ParseDate(value);
    }

    public System.DateTime Timestamp
    {
        get
        {
            return this.timestamp;
        }
        set
        {
            // The early return on an unchanged value keeps text exactly as it was parsed, instead
            // of rewriting it through DateTimeFormatter.
            if (this.timestamp == value)
            {
                return;
            }
            this.timestamp = value;
            this.text = DateTimeFormatter.Format(value, null);
        }
    }

    /// <summary>Overiden. Gets the standard text for this property.</summary>
    public override string ToString()
    {
        return this.text;
    }
}
#endif


internal class AppointmentTextTemplate
{
    /// <summary>The start body text definiton</summary>
    private const string DescriptionHtml = "<P><FONT SIZE=2 FACE=\"Arial\">*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*<br>\r\n{0}</FONT></P>";

    private const string OrganizerHtml = "<FONT SIZE=2 FACE=\"Arial\">Organizer: {0}</FONT><BR>";

    private const string TimeZoneHtml = "<FONT SIZE=2 FACE=\"Arial\">Time Zone: {0}</FONT><BR>";

    private const string TitleHtml = "<FONT SIZE=2 FACE=\"Arial\">Title: {0}</FONT><BR>";

    private const string WhereHtml = "<FONT SIZE=2 FACE=\"Arial\">Location: {0}</FONT><BR>";

    private const string EndDateHtml = "<FONT SIZE=2 FACE=\"Arial\">EndTime: {0}</FONT><BR>";

    private const string StartDateHtml = "<FONT SIZE=2 FACE=\"Arial\">StartTime: {0}</FONT><BR>";

    private const string DescriptionText = "\r\n*~*~*~*~*~*~*~*~*~*\r\nDescription: {0}";

    private const string OrganizerText = "Organizer: {0}";
    private const string TimeZoneText = "Time Zone: {0}";


    private const string TitleText = "Title: {0}";
    private const string WhereText = "Location: {0}";

    private const string EndDateText = "EndTime: {0}";

    private const string StartDateText = "StartTime: {0}";

    /// <summary>Flag to trigger normal and mime text</summary>
    private readonly bool normalText;

    /// <summary>Hash table to hold text</summary>
    private readonly StringDictionary texts;

    /// <summary>Holds original text when normal is output</summary>
    private string notes;

    /// <summary>Specialized constructor used to create MimeText</summary>
    public AppointmentTextTemplate()
     : this(true)
    { }

    /// <summary>Constructor that allow for both normal and mime output</summary>
    internal AppointmentTextTemplate(bool normal)
    {
        // normal = true selects the plain-text templates and false the HTML ones. CreatePlainText
        // passes false and so yields HTML templates.
        this.normalText = normal;
        this.texts = new StringDictionary();
        // Every key is added in both branches, so the getters never return null for these seven
        // keys. StringDictionary keys ignore case.
        if (!normal)
        {
            this.texts.Add("Description", DescriptionHtml);
            this.texts.Add("Organizer", OrganizerHtml);
            this.texts.Add("Timezone", TimeZoneHtml);
            this.texts.Add("Title", TitleHtml);
            this.texts.Add("Where", WhereHtml);
            this.texts.Add("EndDate", EndDateHtml);
            this.texts.Add("StartDate", StartDateHtml);
        }
        else
        {
            this.texts.Add("Description", DescriptionText);
            this.texts.Add("Organizer", OrganizerText);
            this.texts.Add("Timezone", TimeZoneText);
            this.texts.Add("Title", TitleText);
            this.texts.Add("Where", WhereText);
            this.texts.Add("EndDate", EndDateText);
            this.texts.Add("StartDate", StartDateText);
        }
    }

    /// <summary>Property to get/set the description for the appointment</summary>
    public string Description
    {
        get
        {
            return this.texts["Description"];
        }
        set
        {
            this.SetText("Description", value, this.Description);
        }
    }

    /// <summary>Property to Organizer for the appointment</summary>
    public string Organizer
    {
        get
        {
            return this.texts["Organizer"];
        }
        set
        {
            this.SetText("Organizer", value, this.Organizer);
        }
    }

    /// <summary>Property to get Timezone for the appointment</summary>
    public string TimeZone
    {
        get
        {
            return this.texts["Timezone"];
        }
        set
        {
            this.SetText("Timezone", value, this.TimeZone);
        }
    }

    public string Title
    {
        get
        {
            return this.texts["Title"];
        }
        set
        {
            this.SetText("Title", value, this.Title);
        }
    }

    /// <summary>Property to get Location for the appointment</summary>
    public string Where
    {
        get
        {
            return this.texts["Where"];
        }
        set
        {
            this.SetText("Where", value, this.Where);
        }
    }

    public string EndDate
    {
        get
        {
            return this.texts["EndDate"];
        }
        set
        {
            this.SetText("EndDate", value, this.EndDate);
        }
    }

    public string StartDate
    {
        get
        {
            return this.texts["StartDate"];
        }
        set
        {
            this.SetText("StartDate", value, this.StartDate);
        }
    }

    /// <summary>Gets or sets the original body when normal is output</summary>
    public string Notes
    {
        get
        {
            return this.notes;
        }
        set
        {
            this.notes = value;
        }
    }

    public bool IsHtml { get { return !this.normalText; } }

    /// <summary>This is used to create mime based on normal email data</summary>
    public static AppointmentTextTemplate CreatePlainText()
    {
        return new AppointmentTextTemplate(false);
    }

    /// <summary>Dynamic add for propeties using specialized dictionary</summary>
    /// <param name="key">The key for the objects</param>
    private void SetText(string key, string newText, string existBodyText)
    {
        // A null or empty new value keeps the stored text, so a property cannot be cleared through
        // its setter. After a set, the getter returns the given text, not a template.
        this.texts[key] = string.IsNullOrEmpty(newText) ? existBodyText : newText;
    }
}
