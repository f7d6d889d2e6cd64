/*
 * Holds a date, creator and producer, and at construction renders them into a fixed 1500-byte
 * buffer that WriteTo emits as a stream object. The buffer is filled only once, so later setter
 * calls change the fields but not the bytes written. With DateTime.MinValue nothing goes into the
 * buffer, and the written length is zero.
 */
using System;
using System.IO;
using System.Text;

internal class PageInfoWriter : ContentElement2
{
	// Fields
	private DateTime modificationDate;
	private string producer;
	private string creator;
	private byte[] buffer;
	private MemoryStream stream;

	// Constructors
	public PageInfoWriter(PageContext context, DateTime date, string creatorName, string producerName)
	    : base(context)
	{
	    string value;
	    int num = 10;
	    modificationDate = date;
	    creator = creatorName;
	    producer = producerName;
	    buffer = new byte[1500];
	    // The stream wraps the fixed array and cannot grow, so writing past 1500 bytes makes Write
	    // throw NotSupportedException.
	    stream = new MemoryStream(buffer);
	    stream.Position = 0L;
	    if (date == DateTime.MinValue)
	    {
	        return;
	    }
	    value = LanvoDex.Actions.PdfNamedAction.b("", num);
	    stream.Write(Encoding.ASCII.GetBytes(value), 0, value.Length);
	    // These three bytes are the UTF-8 byte order mark.
	    stream.WriteByte(239);
	    stream.WriteByte(187);
	    stream.WriteByte(191);
	    value = LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num) + LanvoDex.Actions.PdfNamedAction.b("", num);
	    // Placeholders in the assembled template are replaced by the formatted timestamp, creator
	    // and producer. Encoding.ASCII turns each non-ASCII character into a single '?' byte, so
	    // value.Length matches the byte count.
	    value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", num), PdfStreamWriter.FormatTimestamp(modificationDate)).Replace(LanvoDex.Actions.PdfNamedAction.b("", num), creator).Replace(LanvoDex.Actions.PdfNamedAction.b("", num), producer);
	    stream.Write(Encoding.ASCII.GetBytes(value), 0, value.Length);
	}

	// Methods
	public DateTime GetModificationDate()
	{
	    return modificationDate;
	}

	public void SetModificationDate(DateTime value)
	{
	    modificationDate = value;
	}

	internal string GetCreator()
	{
	    return creator;
	}

	internal void SetCreator(string value)
	{
	    creator = value;
	}

	internal string GetProducer()
	{
	    return producer;
	}

	internal void SetProducer(string value)
	{
	    producer = value;
	}

	public override void WriteTo(PdfWriter writer)
	{
	    int num = 12;
	    writer.BeginObject(this);
	    writer.WriteSpace();
	    writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
	    writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
	    // The length is Position, not the buffer size, because only the prefix written in the
	    // constructor is valid; for example, it is 0 when the date was MinValue.
	    writer.WriteFloatEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (float)stream.Position);
	    writer.WriteDelimiter();
	    writer.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", num));
	    writer.WriteBytes(buffer, 0, (int)stream.Position);
	    writer.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", num));
	    writer.EndObject();
	}
}
