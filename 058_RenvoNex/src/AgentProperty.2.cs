/*
 * Holds a vCard AGENT property and converts it to and from a ContentLine. The property either
 * embeds a whole card or keeps a plain reference string. The constructor parses an embedded value
 * into a VCard3 through VCardSerializer.Read. BuildProperty writes that card back with
 * SaveToStream and reverses the same two text substitutions.
 */
using RenvoNex.Implementation.Parsing.vCard;
using System;
using System.IO;
using System.Text;

internal sealed class AgentProperty
{
	private VCardValueLocation valueLocationField;

	private string referenceField;

	private VCard3 embeddedCardField;

	public AgentProperty()
	{
	}

	internal AgentProperty(ContentLine line)
	{
		if (line != null)
		{
			valueLocationField = line.ValueLocation;
			if (line.ValueLocation == VCardValueLocation.Embedded)
			{
				// Restores CRLF breaks and unescapes semicolons so the serializer, which splits on
				// CRLF, sees an ordinary card; for example "BEGIN:VCARD\nFN:A\;B" becomes
				// "BEGIN:VCARD\r\nFN:A;B".
				string s = line.Value.Replace("\n", "\r\n").Replace("\\;", ";");
				MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(s));
				VCardDocument document;
				try
				{
					document = VCardSerializer.Read(stream, Encoding.UTF8);
				}
				finally
				{
					if (stream != null)
					{
						((IDisposable)stream).Dispose();
					}
				}
				embeddedCardField = new VCard3(document);
			}
			else
			{
				// Any location other than Embedded keeps the raw value unparsed as the reference.
				referenceField = line.Value;
			}
		}
		else
		{
			throw new ArgumentNullException("agent");
		}
	}

	public VCardValueLocation ValueLocation
	{
		get
		{
			return valueLocationField;
		}
		set
		{
			valueLocationField = value;
		}
	}

	public string Reference
	{
		get
		{
			return referenceField;
		}
		set
		{
			referenceField = value;
		}
	}

	public VCard3 EmbeddedCard
	{
		get
		{
			return embeddedCardField;
		}
		set
		{
			embeddedCardField = value;
		}
	}

	internal ContentLine BuildProperty()
	{
		ContentLine contentLine = new ContentLine();
		contentLine.Name = "AGENT";
		contentLine.ValueLocation = valueLocationField;
		if (valueLocationField == VCardValueLocation.Embedded)
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				embeddedCardField.SaveToStream(memoryStream);
				string text = Encoding.UTF8.GetString(memoryStream.ToArray());
				// Reverses the parsing substitutions so the card fits in one property value: each
				// CRLF becomes LF and each semicolon is escaped.
				contentLine.Value = text.Replace("\r\n", "\n").Replace(";", "\\;");
				return contentLine;
			}
			finally
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		// Non-embedded agents write Reference unchanged, so a null reference yields a null value.
		contentLine.Value = referenceField;
		return contentLine;
	}
}
