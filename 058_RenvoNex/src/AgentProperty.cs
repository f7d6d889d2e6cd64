/*
 * Holds an AGENT value either as a reference string in Uri or as an embedded card in Content, and
 * converts between these fields and a ContentLine. A non-default Reference selects the reference
 * form and the default selects the embedded form.
 */
using System;
using System.IO;
using System.Text;

internal sealed class AgentProperty
{
	private ShapeKind reference;

	private string uri;

	private BinaryContent content;

	public AgentProperty()
	{
	}

	internal AgentProperty(ContentLine agent)
	{
		if (agent == null)
		{
			throw new ArgumentNullException("agent");
		}
		reference = agent.ReferenceKind;
		VCardHeaderList headers;
		if (agent.ReferenceKind != default(ShapeKind))
		{
			uri = agent.Content;
			return;
		}
		string text = agent.Content;
		// ReadStream splits only on CRLF, so LF breaks become CRLF and escaped semicolons are
		// restored, e.g. "N:A\;B\nFN:C" becomes "N:A;B\r\nFN:C" before parsing.
		text = text.Replace("\n", "\r\n").Replace("\\;", ";");
		MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(text));
		try
		{
			headers = VCardFile.ReadStream(memoryStream, Encoding.UTF8);
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		content = new BinaryContent(headers);
	}

	public ShapeKind Reference
	{
		get
		{
			return reference;
		}
		set
		{
			reference = value;
		}
	}

	public string Uri
	{
		get
		{
			return uri;
		}
		set
		{
			uri = value;
		}
	}

	public BinaryContent Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal ContentLine ToContentLine()
	{
		ContentLine line = new ContentLine();
		line.Name = "AGENT";
		line.ReferenceKind = reference;
		if (reference != default(ShapeKind))
		{
			line.Content = uri;
		}
		else
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				content.SaveToStream(memoryStream);
				string value = Encoding.UTF8.GetString(memoryStream.ToArray());
				// Reverses the constructor's conversion so the nested card fits into a single line
				// value.
				line.Content = value.Replace("\r\n", "\n").Replace(";", "\\;");
			}
			finally
			{
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
		return line;
	}
}
