// Members of ByteBuffer written from their callers (the SMTP and IMAP command writers): xiz appends a command's bytes,
// an argument's text or one byte, as Write, WriteString and WriteByte do.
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
}
