// Members of ByteBuffer written from their callers (the SMTP, POP3 and IMAP command writers): xiz and the other forms
// append a command's bytes, an argument's text or one byte, as Write, WriteString and WriteByte do.
internal partial class ByteBuffer
{
	internal void xiz(byte[] data)
	{
		Write(data);
	}

	internal void xiz(string text)
	{
		WriteString(text);
	}

	internal void xiz(byte value)
	{
		WriteByte(value);
	}

	// The forms the IMAP command writers use: Write of a text or one byte, WriteByte of a text or a command's bytes.
	internal void Write(string text)
	{
		WriteString(text);
	}

	internal void Write(byte value)
	{
		WriteByte(value);
	}

	internal void WriteByte(string text)
	{
		WriteString(text);
	}

	internal void WriteByte(byte[] data)
	{
		Write(data);
	}

	internal void Send(string text)
	{
		WriteString(text);
	}

	internal void Send(byte value)
	{
		WriteByte(value);
	}

	internal void Send(byte[] data)
	{
		Write(data);
	}
}
