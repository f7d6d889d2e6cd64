using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;

internal abstract class MessageReader : IDisposable
{
	private bool disposed;

	private readonly bool leaveOpen;

	private Stream stream;

	public abstract MailMessage2 Read();

	public MessageReader(Stream A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream");
		}
		leaveOpen = A_1;
		stream = A_0;
	}

	public MessageReader(string A_0, bool A_1)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentNullException("fileName", "File name can not be null or empty");
		}
		// If opening the file throws, any half-made stream is closed before the exception is
		// rethrown, so nothing is left open.
		FileStream fileStream = null;
		try
		{
			fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read);
			leaveOpen = A_1;
			stream = fileStream;
		}
		catch
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			throw;
		}
	}

	public Stream GetStream()
	{
		return stream;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool A_0)
	{
		// The stream is closed only on an explicit Dispose when the caller did not ask to leave it
		// open; later calls do nothing because disposed is set.
		if (!disposed && A_0 && !leaveOpen)
		{
			stream.Dispose();
		}
		disposed = true;
	}
}

internal class ContactMessageConverter : MessageConverter
{
	private StringDictionary fieldTemplates;

	public ContactMessageConverter()
	{
		fieldTemplates = new StringDictionary();
	}

	public override MessageConverter CreateNew()
	{
		return new ContactMessageConverter();
	}

	private string GetFieldTemplate(string A_0)
	{
		// Custom templates are keyed by the display name passed to AppendField; callers add them
		// through GetFieldTemplates.
		string A_ = fieldTemplates[A_0];
		if (A_ != null && A_.Length > 0)
		{
			return A_;
		}
		// Fallback template when no custom template is set for this field name; {0} takes the
		// encoded value. An empty custom template counts as unset.
		return "<p><b>" + A_0 + ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>";
	}

	private void AppendField(OutlookMessage2 A_0, StringBuilder A_1, long A_2, string A_3)
	{
		// A missing property gives an empty field, so every label is always written.
		string text = "";
		text = A_0.ReadString(A_2);
		if (text == null)
		{
			text = "";
		}
		// Field values are HTML-encoded before formatting, so text like "<" or "{" from a contact
		// cannot break the markup; braces in the value are safe because the value is an argument,
		// not part of the format string.
		string value = System.Net.WebUtility.HtmlEncode(text);
		A_1.Append(string.Format(GetFieldTemplate(A_3), value));
	}

	protected override void ApplyHeaders(MailMessage2 A_0, OutlookMessage2 A_1)
	{
		// The fields are appended in this order, which is the order they appear in the body.
		StringBuilder stringBuilder = new StringBuilder(200);
		AppendField(A_1, stringBuilder, 805371935L, "Full Name");
		AppendField(A_1, stringBuilder, 973471775L, "Last Name");
		AppendField(A_1, stringBuilder, 974192671L, "Fist Name");
		AppendField(A_1, stringBuilder, 974585887L, "Job Title");
		AppendField(A_1, stringBuilder, 974651423L, "Department");
		AppendField(A_1, stringBuilder, 974520351L, "Company");
		AppendField(A_1, stringBuilder, 974454815L, "Postal Address");
		AppendField(A_1, stringBuilder, 973602847L, "Business");
		AppendField(A_1, stringBuilder, 2151088159L, "Email");
		AppendField(A_1, stringBuilder, 2150826015L, "Email Display As");
		// The base headers are applied after the field block is built but before the body is read,
		// so the block is inserted into the body the base step produced.
		base.ApplyHeaders(A_0, A_1);
		string text = A_0.HtmlBody();
		int num2 = 0;
		if (text == null)
		{
			text = "<html><body></body></html>";
		}
		// The search starts at index 0, so a result of 0 (the text starts with "<body") is a
		// found tag and the fields are put after it.
		num2 = text.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
		if (num2 < 0)
		{
			// No usable body tag: the fields are prepended to the original HTML body, which may be
			// null, in which case only the fields remain.
			A_0.SetDisplayName(stringBuilder.Append(A_0.HtmlBody()).ToString());
			return;
		}
		StringBuilder stringBuilder2 = new StringBuilder(1024);
		// The end of the opening body tag, so the field block goes right after any attributes of
		// that tag.
		int num3 = text.IndexOf(">", num2);
		stringBuilder2.Append(text.Substring(0, num3 + 1));
		stringBuilder2.Append("<div>").Append(stringBuilder.ToString()).Append("</div>");
		stringBuilder2.Append(text.Substring(num3 + 1));
		A_0.SetDisplayName(stringBuilder2.ToString());
	}

	public override void Save(OutlookMessage2 A_0, Stream A_1, MessageFormat A_2)
	{
		MailMessage2 obj = Convert(A_0);
		if (A_2 == MessageFormat.GetMht())
		{
			obj.WriteTo(A_1);
			return;
		}
		if (A_2 == MessageFormat.GetEmlx())
		{
			obj.WriteTo(A_1);
			return;
		}
		// GetEml returns the Msg format, which cannot be written here.
		if (A_2 == MessageFormat.GetEml())
		{
			throw new UnsupportedFormatException("Can not support saving to Msg format.");
		}
		throw new UnsupportedFormatException("file format can not support.");
	}

	public StringDictionary GetFieldTemplates()
	{
		return fieldTemplates;
	}
}

internal partial class TimeOfDayValue : FormattedDateTime
{
	private const string TimeFormat = "HHmmss";

	private const string UtcTimeFormat = "HHmmss\\Z";

	private TimeZoneDefinition2 timeZone;

	private bool isUtc;

	public virtual bool IsUtc()
	{
		return isUtc;
	}

	public virtual void SetUtc(bool A_0)
	{
		isUtc = A_0;
	}

	public TimeZoneDefinition2 GetTimeZone()
	{
		return timeZone;
	}

	public void SetTimeZone(TimeZoneDefinition2 A_0)
	{
		timeZone = A_0;
	}

	/// <summary>
	/// UTC mode follows the time zone unless a caller sets it later with SetUtc.
	/// </summary>
	public TimeOfDayValue(TimeZoneDefinition2 A_0)
		: this(A_0, TimeZoneUtil.IsUtc(A_0))
	{
	}

	public TimeOfDayValue(DateTime A_0, TimeZoneDefinition2 A_1)
		: this(A_0, A_1, TimeZoneUtil.IsUtc(A_1))
	{
	}
}

internal class TimeZoneUrlProperty : CalendarProperty
{
	private Uri url;

	public virtual Uri GetUrl()
	{
		return url;
	}

	public virtual void SetUrl(Uri A_0)
	{
		url = A_0;
	}

	public TimeZoneUrlProperty()
		: base("TZURL")
	{
	}

	public TimeZoneUrlProperty(NamedNodeList A_0, string A_1)
		: base("TZURL", A_0)
	{
		SetValue(A_1);
	}

	public TimeZoneUrlProperty(Uri A_0)
		: base("TZURL")
	{
		url = A_0;
	}

	public TimeZoneUrlProperty(NamedNodeList A_0, Uri A_1)
		: base("TZURL", A_0)
	{
		url = A_1;
	}

	protected internal override void SetValue(string A_0)
	{
		// Only absolute URIs parse here; relative text throws.
		url = new Uri(A_0);
	}

	protected internal override string GetValue()
	{
		return url.ToString();
	}
}

internal class RepeatProperty : CalendarProperty
{
	private int count;

	public virtual int GetCount()
	{
		return count;
	}

	public virtual void SetCount(int A_0)
	{
		count = A_0;
	}

	public RepeatProperty()
		: base("REPEAT")
	{
	}

	public RepeatProperty(NamedNodeList A_0, string A_1)
		: base("REPEAT", A_0)
	{
		SetValue(A_1);
	}

	public RepeatProperty(int A_0)
		: base("REPEAT")
	{
		count = A_0;
	}

	public RepeatProperty(NamedNodeList A_0, int A_1)
		: base("REPEAT", A_0)
	{
		count = A_1;
	}

	protected internal override void SetValue(string A_0)
	{
		// Throws on text that is not an integer.
		count = int.Parse(A_0);
	}

	protected internal override string GetValue()
	{
		return Convert.ToString(GetCount());
	}
}


internal abstract partial class CalendarPropertyFactory
{
	public abstract CalendarProperty CreateProperty(string A_0);

	public abstract CalendarProperty CreateProperty(string A_0, NamedNodeList A_1, string A_2);

	protected CalendarPropertyFactory()
	{
	}
}

internal class SentByParameter : TextProperty2
{
	private Uri address;

	public virtual Uri GetAddress()
	{
		return address;
	}

	public SentByParameter(Uri A_0)
		: base("SENT-BY")
	{
		address = A_0;
	}

	protected internal override string GetValue()
	{
		return address.ToString();
	}
}

internal class FormatTypeParameter : TextProperty2
{
	private string formatType;

	public FormatTypeParameter(string A_0)
		: base("FMTTYPE")
	{
		formatType = FieldCodec.Unquote(A_0);
	}

	protected internal override string GetValue()
	{
		return formatType;
	}
}

internal class DelegatedFromParameter : TextProperty2
{
	private MailAddress2 address;

	public virtual MailAddress2 GetAddress()
	{
		return address;
	}

	public DelegatedFromParameter(string A_0)
		: this(new MailAddress2(FieldCodec.Unquote(A_0)))
	{
	}

	public DelegatedFromParameter(MailAddress2 A_0)
		: base("DELEGATED-FROM")
	{
		address = A_0;
	}

	protected internal override string GetValue()
	{
		return GetAddress().ToString();
	}
}

internal class TextList
{
	private IList items;

	public virtual bool IsEmpty()
	{
		return items.Count == 0;
	}

	public TextList()
	{
		items = new ArrayList();
	}

	public TextList(string A_0)
	{
		items = new ArrayList();
		string[] array = null;
		// Splits on every comma, so an escaped comma inside one item is split too before
		// unescaping; an empty string gives one empty item.
		array = A_0.Split(',');
		for (int i = 0; i < array.Length; i++)
		{
			items.Add(FieldCodec.Unescape(array[i]));
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		IEnumerator enumerator = items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			stringBuilder.Append(FieldCodec.Escape((string)enumerator.Current)).Append(',');
		}
		if (stringBuilder.Length > 0)
		{
			// Drops the trailing comma; "a" and "b" give "a,b", and an empty list gives "".
			return stringBuilder.ToString(0, stringBuilder.Length - 1);
		}
		return stringBuilder.ToString();
	}

	public bool Add(string A_0)
	{
		return items.Add(A_0) >= 0;
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public bool Remove(string A_0)
	{
		// Reports whether the item was there; only the first equal item is removed.
		bool result = items.Contains(A_0);
		items.Remove(A_0);
		return result;
	}

	public int GetCount()
	{
		return items.Count;
	}
}

// Named by nothing compiled; its base ServiceRequestOptions is declared in no copy.
#if RENVONEX_UNREFERENCED
internal sealed class ResponseOptions : ServiceRequestOptions
{
	private ResponseFormat format;

	public ResponseOptions()
		: base(DefaultMode.None)
	{
	}

	public ResponseOptions(ResponseFormat A_0)
		: this()
	{
		SetFormat(A_0);
	}

	public static ResponseOptions CreateDefault()
	{
		return new ResponseOptions(ResponseFormat.Default);
	}

	public ResponseFormat GetFormat()
	{
		return format;
	}

	public void SetFormat(ResponseFormat A_0)
	{
		format = A_0;
	}
}
#endif

internal class DateHeader
{
	private string text;

	private DateTime date;

	/// <summary>
	/// Text stays null until a date is set or parsed, so ToString returns null.
	/// </summary>
	public DateHeader()
	{
	}

	internal DateHeader(string A_0)
	{
		text = A_0;
		date = DateParser.ParseDate(A_0);
	}

	public DateTime GetDate()
	{
		return date;
	}

	public void SetDate(DateTime A_0)
	{
		// An unchanged date keeps the original header text instead of reformatting it.
		if (date == A_0)
		{
			return;
		}
		date = A_0;
		text = AddressParser.FormatDate(A_0, null);
	}

	public override string ToString()
	{
		return text;
	}
}
