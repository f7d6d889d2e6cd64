internal sealed class MailMessageAdapter : MailMessage2
{
    // Methods
    public MailMessageAdapter()
    {
    }

    public override RenvoNex.MailAddress From()
    {
        return Headers.Sender;
    }

    /// <summary>
    /// The setter does nothing, so header fields stay as read from the stored item.
    /// </summary>
    public override void From(RenvoNex.MailAddress value)
    {
    }

    public override RenvoNex.MailAddress To()
    {
        return Headers.ReturnPath;
    }

    public override void To(RenvoNex.MailAddress value)
    {
    }

    internal override RenvoNex.MailAddress ReplyTo()
    {
        return (RenvoNex.MailAddress) Headers.To;
    }

    internal override void ReplyTo(RenvoNex.MailAddress value)
    {
    }

    public override RenvoNex.MailAddressCollection BccAddresses()
    {
        return Headers.Cc;
    }

    public override RenvoNex.MailAddressCollection ToAddresses()
    {
        return Headers.Authors;
    }

    public override RenvoNex.MailAddressCollection ReplyToAddresses()
    {
        return Headers.Bcc;
    }

    public override PriorityLevel3 ExtraHeaders()
    {
        return Headers.Priority;
    }

    public override void ExtraHeaders(PriorityLevel3 value)
    {
    }

    public override SyncFlags GetItems()
    {
        return Content;
    }

    public override void ContentTransferEncoding(SyncFlags value)
    {
    }

    /// <summary>
    /// A missing subject is returned as an empty string instead of null.
    /// </summary>
    public override string GetTasks()
    {
        if (Headers.Subject == null)
        {
            return string.Empty;
        }
        return Headers.Subject;
    }

    public override void Subject(string value)
    {
    }

    public override System.DateTime Date()
    {
        return Headers.Date;
    }

    public override void Date(System.DateTime value)
    {
    }

    public override string MessageId()
    {
        if (Headers.MessageId == null)
        {
            return string.Empty;
        }
        return Headers.MessageId;
    }

    public override void SetDescription(string value)
    {
    }

    public override System.Text.Encoding DefaultEncoding()
    {
        return Headers.SubjectEncoding;
    }

    public override void DefaultEncoding(System.Text.Encoding value)
    {
    }

    public override RenvoNex.Outlook.OutlookHeaderCollection GetContacts()
    {
        return Headers.Headers;
    }

    public override string GetSession()
    {
        if (BodyText == null)
        {
            return string.Empty;
        }
        return BodyText;
    }

    public override void PlainBody(string value)
    {
    }

    public override string HtmlBody()
    {
        if (Body3 == null)
        {
            return string.Empty;
        }
        return Body3;
    }

    public override void SetDisplayName(string value)
    {
    }

    /// <summary>
    /// Falls back in order Body2, BodyText, Body3 and returns an empty string when all three are
    /// null.
    /// </summary>
    public override string Body()
    {
        if (Body2 != null)
        {
            return Body2;
        }
        if (BodyText != null)
        {
            return BodyText;
        }
        if (Body3 != null)
        {
            return Body3;
        }
        return string.Empty;
    }

    public override void Body(string value)
    {
    }

    public override System.Text.Encoding BodyEncoding2()
    {
        return BodyEncoding;
    }

    public override void BodyEncoding2(System.Text.Encoding value)
    {
    }

    public override bool IsBodyHtml()
    {
        return IsBodyHtml2;
    }

    public override void IsBodyHtml(bool value)
    {
    }

    /// <summary>
    /// Always reports the message as encrypted, whatever the stored content.
    /// </summary>
    public override bool IsEncrypted()
    {
        return true;
    }

    public override RenvoNex.AttachmentCollection Attachments()
    {
        // IsDirty is treated as the disposed state here, and access then throws
        // ObjectDisposedException.
        if (IsDirty)
        {
            throw new System.ObjectDisposedException(GetType().FullName);
        }
        // The collection is created on first access, so callers never receive null.
        if (Attachments3 == null)
        {
            Attachments3 = new RenvoNex.AttachmentCollection();
        }
        return Attachments3;
    }

    public override DisposableItemList AlternateViews2()
    {
        if (IsDirty)
        {
            throw new System.ObjectDisposedException(GetType().FullName);
        }
        if (AlternateViews == null)
        {
            AlternateViews = new DisposableItemList();
        }
        return AlternateViews;
    }

    public override ItemCollection3 Items()
    {
        return Attachments2;
    }
}
internal sealed class GeoProperty
{
    // Fields
    private float latitude;
    private float longitude;

    // Methods
    public GeoProperty()
    {
    }

    internal GeoProperty(VCardProperty geoProperty)
    {
        if (geoProperty == null)
        {
            throw new System.ArgumentNullException("geoProperty");
        }
        // A GEO value holds latitude and longitude separated by a semicolon.
        string[] texts = VCardProperty.SplitSemicolons(geoProperty.GetEncodedValue());
        if (texts.Length > 0)
        {
            // A value that does not parse leaves the coordinate at 0, and a missing second part
            // leaves longitude at 0, so bad input never throws.
            float.TryParse(texts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.latitude);
            if (texts.Length > 1)
            {
                float.TryParse(texts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out this.longitude);
            }
        }
    }

    public float Latitude()
    {
        return this.latitude;
    }

    public void Latitude(float value)
    {
        this.latitude = value;
    }

    public float Longitude()
    {
        return this.longitude;
    }

    public void Longitude(float value)
    {
        this.longitude = value;
    }

    internal VCardProperty ToGeoProperty()
    {
        // Writing and parsing use the invariant culture, so the decimal separator is always '.'.
        string[] texts = new string[] { this.latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), this.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        VCardProperty prop = new VCardProperty();
        prop.SetName("GEO");
        prop.SetEncodedValue(VCardProperty.JoinSemicolons(texts));
        return prop;
    }
}
#if RENVONEX_RECURRENCESET_COPY // RecurrencePattern3 is this class in the kept rendering (FilterItem rules, RecurrenceRuleCodec); see RenvoNex.Mime.props
internal class RecurrenceSet
{
    // Fields
    private DateList rDates;
    private DateList exDates;
    private RecurrenceRuleList rRules;
    private RecurrenceRuleList exRules;
    private System.DateTime startDate = System.DateTime.MinValue;
    private System.DateTime endDate = System.DateTime.MinValue;
    private static readonly System.DateTime MaxDate;
    private static readonly System.DateTime DefaultEndDate;

    // Methods
    public RecurrenceSet()
    {
    }

    public RecurrenceSet(string text) : this()
    {
        // Folded lines must be joined before splitting on newlines, or a long RRULE would be cut
        // into pieces.
        text = CalendarParser.UnfoldLines(text);
        // Upper-casing makes the prefix checks and property lookups case-insensitive, but it also
        // changes the case of every value in the text.
        text = text.ToUpper();
        string[] lines = text.Split(new char[] { '\n' });
        for (int index = 0; index < lines.Length; index++)
        {
            if (lines[index].StartsWith("RRULE"))
            {
                this.RRules().Add(RecurrenceBuilder.FromText(lines[index]));
            }
        }
        for (int num = 0; num < lines.Length; num++)
        {
            if (lines[num].StartsWith("EXRULE"))
            {
                this.ExRules().Add(RecurrenceBuilder.FromText(lines[num]));
            }
        }
        string startText = CalendarParser.GetDtStartValue(text);
        // DTSTART is required; a set without it is rejected at once rather than failing later in
        // evaluation.
        if (startText == string.Empty)
        {
            throw new System.Exception("The rule part is not defined.");
        }
        this.StartDate(CalendarParser.ParseDateTime(startText));
        string endText = CalendarParser.GetDtEndValue(text);
        if (endText != string.Empty)
        {
            this.EndDate(CalendarParser.ParseDateTime(endText));
        }
        // A missing EXDATE or RDATE line gives an empty string and so an empty list, never null.
        this.exDates = ParseDateList(CalendarParser.GetLineValue(text, "EXDATE"));
        this.rDates = ParseDateList(CalendarParser.GetLineValue(text, "RDATE"));
    }

    private DateList EvaluateRules(RecurrenceRuleList rules, System.DateTime rangeStart, System.DateTime rangeEnd)
    {
        DateList result = new DateList();
        for (int index = 0; index < rules.Count; index++)
        {
            // Every rule is anchored at the same start date; the range only limits which
            // occurrences are returned.
            DateList dates = rules.GetAt(index).Evaluate(this.StartDate(), rangeStart, rangeEnd);
            for (int num = 0; num < dates.Count; num++)
            {
                // A date produced by several rules is kept once; the check is linear, so merging
                // many rules grows quadratically.
                if (!result.Contains(dates[num]))
                {
                    result.Add(dates[num]);
                }
            }
        }
        return result;
    }

    public DateList EvaluateBetween(System.DateTime rangeStart, System.DateTime rangeEnd)
    {
        // A start date of MinValue means none was set, and rules cannot be evaluated without an
        // anchor.
        if (this.StartDate() == System.DateTime.MinValue)
        {
            throw new System.Exception("The rule part is not defined.");
        }
        DateList result = this.EvaluateRules(this.RRules(), rangeStart, rangeEnd);
        // When no RRULE yields a date in range, the start date itself counts as the single
        // occurrence, provided it lies inside the range.
        if (result.Count == 0 && this.StartDate() >= rangeStart && this.StartDate() <= rangeEnd)
        {
            result.Add(this.StartDate());
        }
        // Exclusions come from EXRULEs first and are removed before RDATEs are added, so an RDATE
        // matching an EXRULE date still appears; only EXDATEs below can remove it.
        DateList excluded = new DateList();
        for (int index = 0; index < this.ExRules().Count; index++)
        {
            excluded.AddRange(this.ExRules().GetAt(index).Evaluate(this.StartDate(), rangeStart, rangeEnd));
        }
        for (int index = 0; index < excluded.Count; index++)
        {
            result.Remove(excluded[index]);
        }
        // The list is reused for EXDATEs, which are applied last and so also remove matching
        // RDATEs.
        excluded.Clear();
        for (int index = 0; index < this.RDates().Count; index++)
        {
            if (!result.Contains(this.RDates()[index]))
            {
                result.Add(this.RDates()[index]);
            }
        }
        for (int index = 0; index < this.ExDates().Count; index++)
        {
            if (!excluded.Contains(this.ExDates()[index]))
            {
                excluded.Add(this.ExDates()[index]);
            }
        }
        for (int index = 0; index < excluded.Count; index++)
        {
            result.Remove(excluded[index]);
        }
        // Sorting is needed because RDATEs are appended after the rule dates, out of order.
        result.Sort();
        return result;
    }

    public DateList ExpandToMax()
    {
        // MaxDate (year 9000) serves as an open upper bound, so a rule with no count or end may
        // yield a very large list.
        return this.EvaluateBetween(this.StartDate(), MaxDate);
    }

    public static RecurrenceSet FromText(string text)
    {
        return new RecurrenceSet(text);
    }

    public static RecurrenceSet FromXml(string xml)
    {
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        // With no resolver, external entities and DTDs are not fetched while loading.
        document.XmlResolver = null;
        document.LoadXml(xml);
        return FromXmlElement(document.DocumentElement);
    }

    public static RecurrenceSet FromXmlElement(System.Xml.XmlElement element)
    {
        RecurrenceParser parser = new RecurrenceParser();
        return parser.ParseRecurrence(element);
    }

    public string ToText()
    {
        // The order is DTSTART, RRULE, EXRULE, RDATE, EXDATE; an empty list adds nothing.
        string[] texts = new string[] { this.FormatStartDate(), this.FormatRules("RRULE", this.RRules()), this.FormatRules("EXRULE", this.ExRules()), this.FormatDates("RDATE", this.RDates()), this.FormatDates("EXDATE", this.ExDates()) };
        string str = string.Concat(texts);
        // Each part ends with a newline, so only the final one is dropped before the line endings
        // are converted to CRLF.
        if (str.EndsWith("\n"))
        {
            str = str.Substring(0, str.Length - 1);
        }
        return CalendarParser.ToWindowsLineEndings(str);
    }

    public System.DateTime StartDate()
    {
        return this.startDate;
    }

    public void StartDate(System.DateTime value)
    {
        this.startDate = value;
    }

    public System.DateTime EndDate()
    {
        return this.endDate;
    }

    public void EndDate(System.DateTime value)
    {
        this.endDate = value;
    }

    public RecurrenceRuleList RRules()
    {
        if (this.rRules == null)
        {
            this.rRules = new RecurrenceRuleList();
        }
        return this.rRules;
    }

    public RecurrenceRuleList ExRules()
    {
        if (this.exRules == null)
        {
            this.exRules = new RecurrenceRuleList();
        }
        return this.exRules;
    }

    public DateList RDates()
    {
        if (this.rDates == null)
        {
            this.rDates = new DateList();
        }
        return this.rDates;
    }

    public DateList ExDates()
    {
        if (this.exDates == null)
        {
            this.exDates = new DateList();
        }
        return this.exDates;
    }

    private static DateList ParseDateList(string text)
    {
        DateList temp = new DateList();
        if (text != "")
        {
            // Everything up to the first colon is dropped; if there is none, IndexOf gives -1 and
            // the whole text is kept.
            text = text.Substring(text.IndexOf(":") + 1);
            string[] textArray = text.Split(new char[] { ',' });
            for (int num = 0; num < textArray.Length; num++)
            {
                // Each comma-separated value must parse as a date; an empty entry, for example
                // from a trailing comma, is passed to the parser as it is.
                temp.Add(CalendarParser.ParseDateTime(textArray[num]));
            }
        }
        return temp;
    }

    private string FormatRules(string name, RecurrenceRuleList rules)
    {
        string str = "";
        if (rules.Count == 0)
        {
            return str;
        }
        for (int num = 0; num < rules.Count; num++)
        {
            str = string.Format("{0}{1}:{2}\n", str, name, rules.GetAt(num).ToText());
        }
        return str;
    }

    private string FormatDates(string name, DateList dates)
    {
        if (dates.Count <= 0)
        {
            return "";
        }
        string str = string.Format("{0}{1}", name, ":");
        for (int num = 0; num < dates.Count; num++)
        {
            System.DateTime date = dates[num];
            string separator = num + 1 == dates.Count ? "" : ",";
            // Dates are written as local date-times without a zone suffix, so a UTC marker or time
            // zone on the input is lost on output.
            str = string.Format("{0}{1}{2}", str, date.ToString("yyyyMMddTHHmmss"), separator);
        }
        return string.Format("{0}\n", str);
    }

    private string FormatStartDate()
    {
        return string.Format("DTSTART:{0}\n", this.StartDate().ToString("yyyyMMddTHHmmss"));
    }

    static RecurrenceSet()
    {
        MaxDate = new System.DateTime(9000, 12, 31);
        DefaultEndDate = new System.DateTime(2004, 12, 31, 23, 59, 59);
    }
}
#endif
