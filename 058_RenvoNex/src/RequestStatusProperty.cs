/*
 * Holds a REQUEST-STATUS value as three strings: code, description and extra data. SetValue splits
 * text on semicolons into those parts in order, and GetValue joins the parts that are not null
 * back together with semicolons.
 */
using System.Text;

internal class RequestStatusProperty : CalendarProperty2
{
	private string statusCode;

	private string statusDescription;

	private string exceptionData;

	public virtual string StatusDescription()
	{
		return statusDescription;
	}

	public virtual void StatusDescription(string statusDescription)
	{
		this.statusDescription = statusDescription;
	}

	public virtual string ExtraData()
	{
		return exceptionData;
	}

	public virtual void ExtraData(string exceptionData)
	{
		this.exceptionData = exceptionData;
	}

	public virtual string StatusCode()
	{
		return statusCode;
	}

	public virtual void StatusCode(string statusCode)
	{
		this.statusCode = statusCode;
	}

	public RequestStatusProperty()
		: base("REQUEST-STATUS")
	{
	}

	public RequestStatusProperty(OptionList parameters, string value)
		: base("REQUEST-STATUS", parameters)
	{
		SetValue(value);
	}

	public RequestStatusProperty(string statusCode, string statusDescription, string exceptionData)
		: base("REQUEST-STATUS")
	{
		this.statusCode = statusCode;
		this.statusDescription = statusDescription;
		this.exceptionData = exceptionData;
	}

	public RequestStatusProperty(OptionList parameters, string statusCode, string statusDescription, string exceptionData)
		: base("REQUEST-STATUS", parameters)
	{
		this.statusCode = statusCode;
		this.statusDescription = statusDescription;
		this.exceptionData = exceptionData;
	}

	protected internal override void SetValue(string value)
	{
		TextTokenizer scanner = new TextTokenizer(value, ";");
		// Missing tokens leave fields untouched: "2.0;Success" sets code and description and keeps
		// any earlier extra data.
		if (scanner.HasMoreTokens())
		{
			statusCode = scanner.NextToken();
		}
		if (scanner.HasMoreTokens())
		{
			statusDescription = scanner.NextToken();
		}
		if (scanner.HasMoreTokens())
		{
			// Tokens after the third one are ignored.
			exceptionData = scanner.NextToken();
		}
	}

	protected internal override string GetValue()
	{
		StringBuilder b = new StringBuilder();
		// Each null part is skipped, so if the code is null but the description is "Ok", the
		// output is ";Ok".
		if (StatusCode() != null)
		{
			b.Append(StatusCode());
		}
		if (StatusDescription() != null)
		{
			b.Append(';');
			b.Append(StatusDescription());
		}
		if (ExtraData() != null)
		{
			b.Append(';');
			b.Append(ExtraData());
		}
		return b.ToString();
	}
}
