/// <summary>
/// Holds a list of strings that is read from and written to a stream. The reading constructor takes
/// a header size and a count, skips header bytes beyond the default eight, then reads count
/// strings. Write emits the same layout. Integers and strings are encoded through a CipherUtil
/// instance.
/// </summary>
[System.CLSCompliant(false)]
internal class StringListRecord {
	private const int DefaultHeaderSize = 8;

	internal System.Collections.Generic.List<string> Strings {
		get { return strings; }
	}

	/// <summary>
	/// Stays at eight for a list built empty, so Write then adds no padding.
	/// </summary>
	private int headerSize = DefaultHeaderSize;

	private System.Collections.Generic.List<string> strings = new System.Collections.Generic.List<string>();

	private CipherUtil util = new CipherUtil();

	internal StringListRecord() {
	}

	internal StringListRecord(System.IO.Stream stream) {
		byte[] buffer = new byte[4];
		headerSize = util.ReadInt32(stream, buffer);
		int count = util.ReadInt32(stream, buffer);
		if (headerSize != DefaultHeaderSize)
		{
			// A header size of 12 skips 4 bytes. A size below eight moves the position back.
			stream.Position += headerSize - DefaultHeaderSize;
		}
		for (int i = 0; i < count; i++)
		{
			string item = util.ReadString(stream);
			strings.Add(item);
		}
	}

	/// <summary>
	/// Writes the header size that was read, with zero bytes in place of the padding skipped on load.
	/// </summary>
	internal void Write(System.IO.Stream stream) {
		util.WriteInt32(stream, headerSize);
		int count = strings.Count;
		util.WriteInt32(stream, count);
		if (headerSize > DefaultHeaderSize)
		{
			stream.Write(new byte[headerSize - DefaultHeaderSize], 0, headerSize - DefaultHeaderSize);
		}
		for (int i = 0; i < count; i++)
		{
			string str = strings[i];
			util.WriteString(stream, str);
		}
	}
}
