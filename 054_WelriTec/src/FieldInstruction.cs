/*
 * Models an INCLUDETEXT field and rebuilds its code text from four string parts, each set through
 * a setter that rejects null. The parts default to empty, so a new instance yields just the
 * keyword. GetSwitchType tells the field-code parser which switches are bare flags and which take
 * an argument.
 */
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.FieldCode;

internal class FieldInstruction : FieldCodeBase
{
	internal FieldInstruction()
	{
	}

	internal FieldInstruction(string reference, string codePage, string text, string path)
	{
		this.SetReference(reference);
		this.SetCodePage(codePage);
		this.SetText(text);
		this.SetPath(path);
	}

	public override string ToFieldCode()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("INCLUDETEXT");
		// Parts are appended in a fixed order (reference, code page, text, path), and empty ones
		// are skipped. The reference is appended with no space before it, while each later part
		// gets one leading space.
		if (CommonHelper.IsNotNullOrEmpty(this.GetReference()))
		{
			string arg = FieldTextHelper.FormatReference(this.GetReference());
			stringBuilder.AppendFormat("{0}", arg);
		}
		if (CommonHelper.IsNotNullOrEmpty(this.GetCodePage()))
		{
			string arg2 = FieldTextHelper.QuoteText(this.GetCodePage());
			stringBuilder.AppendFormat(" {0}", arg2);
		}
		if (CommonHelper.IsNotNullOrEmpty(this.GetText()))
		{
			string arg3 = FieldTextHelper.QuoteText(this.GetText());
			stringBuilder.AppendFormat(" {0}", arg3);
		}
		if (CommonHelper.IsNotNullOrEmpty(this.GetPath()))
		{
			string arg4 = FieldTextHelper.QuoteText(this.GetPath());
			stringBuilder.AppendFormat(" {0}", arg4);
		}
		return stringBuilder.ToString();
	}

	internal override FieldSwitchType GetSwitchType(string A_0)
	{
		string a_ = A_0;
		// Matching is case-sensitive: "a" and "n" are flags, "uri", "MIME" and "chrs" take an
		// argument, and null or any other name is Unknown.
		if (a_ == null)
		{
			return FieldSwitchType.Unknown;
		}
		if (a_ == "a" || a_ == "n")
		{
			return FieldSwitchType.Flag;
		}
		if (a_ == "uri" || a_ == "MIME" || a_ == "chrs")
		{
			return FieldSwitchType.HasArgument;
		}
		return FieldSwitchType.Unknown;
	}

	internal string GetReference()
	{
		return this.reference;
	}

	internal void SetReference(string value)
	{
		CommonHelper.ThrowIfNull(value, "4.0.0.0");
		this.reference = value;
	}

	internal string GetCodePage()
	{
		return this.codePage;
	}

	internal void SetCodePage(string value)
	{
		CommonHelper.ThrowIfNull(value, "1.0.0.0");
		this.codePage = value;
	}

	internal string GetText()
	{
		return this.text;
	}

	internal void SetText(string value)
	{
		CommonHelper.ThrowIfNull(value, "9.0.0.0");
		this.text = value;
	}

	internal string GetPath()
	{
		return this.path;
	}

	internal void SetPath(string value)
	{
		CommonHelper.ThrowIfNull(value, "13.0.0.0");
		this.path = value;
	}

	internal string GetFontName()
	{
		// The name is derived from the reference and code page parts together.
		return FontNameHelper.GetName(this.GetReference(), this.GetCodePage());
	}

	private string reference = string.Empty;

	private string codePage = string.Empty;

	private string text = string.Empty;

	private string path = string.Empty;
}
