/*
 * Builds tag text in one reused StringBuilder and hands each finished string to the base class's
 * g. The Line variants then call m. WriteStartTag with close set to false leaves the tag open, so
 * CloseStartTag must follow to emit either ">" or the self-closing "/>".
 */
using Spire.DataExport.Common;
using System.IO;
using System.Text;

internal class TagWriter : sprgs
{
	private StringBuilder builder = new StringBuilder();

	public TagWriter(ExportBase exporter, Stream stream, TextWriter writer)
		: base(exporter, stream, writer)
	{
	}

	public void WriteStartTag(string name, string attributes, bool close)
	{
		// Every method clears the shared builder first, so text from an earlier call is never
		// carried over.
		builder.Length = 0;
		builder.Append('<');
		builder.Append(name);
		if (attributes != null && attributes.Length > 0)
		{
			builder.Append(' ');
			builder.Append(attributes);
		}
		if (close)
		{
			builder.Append('>');
		}
		g(builder.ToString());
	}

	public void WriteStartTag(string name, string attributes)
	{
		WriteStartTag(name, attributes, true);
	}

	public void CloseStartTag(bool hasContent)
	{
		builder.Length = 0;
		if (!hasContent)
		{
			builder.Append('/');
		}
		builder.Append('>');
		g(builder.ToString());
	}

	public void WriteEndTag(string name)
	{
		builder.Length = 0;
		builder.Append('<');
		builder.Append('/');
		builder.Append(name);
		builder.Append('>');
		g(builder.ToString());
	}

	public void WriteEmptyTag(string name, string attributes)
	{
		builder.Length = 0;
		builder.Append('<');
		builder.Append(name);
		builder.Append(' ');
		// The space and attributes are always added, so WriteEmptyTag("br", "") yields "<br />".
		builder.Append(attributes);
		builder.Append('/');
		builder.Append('>');
		g(builder.ToString());
	}

	public void WriteStartTagLine(string name, string attributes)
	{
		WriteStartTag(name, attributes);
		m();
	}

	public void WriteEndTagLine(string name)
	{
		WriteEndTag(name);
		m();
	}

	public void WriteEmptyTagLine(string name, string attributes)
	{
		WriteEmptyTag(name, attributes);
		m();
	}
}
