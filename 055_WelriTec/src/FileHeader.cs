/*
 * Reads and writes a small binary header made of a leading 4-byte size, the version, a name, a
 * description and three integers, using the serializer field for every value. Write sets the
 * stream's Position, so it needs a seekable stream.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class FileHeader
{
	private int			version = 1;
	private string		name;
	private string		description;
	private int			count = 1;
	private int			offset = 1;
	private int			length = 1;
	private spr⃮		serializer = new spr⃮();

	/// <summary>
	/// Creates object with default parameters.
	/// </summary>
	internal FileHeader()
	{
	}

	/// <summary>
	/// Initialize fields from a stream.
	/// </summary>
	/// <param name="inputStream">Stream with serialized data.</param>
	/// <exception cref="ArgumentNullException"><c>inputStream</c> is null.</exception>
	internal FileHeader(Stream inputStream)
	{
		if (inputStream == null)
			throw new ArgumentNullException("inputStream");

		// One 4-byte scratch buffer is reused for every integer read.
		byte[] bBuffer = new byte[4];
		// The first integer is the size that Write places in its reserved slot; it is read only to
		// move past it and is then dropped.
		serializer.ᜀ(inputStream, bBuffer);

		// Values are read in exactly the order Write emits them, so changing the order on either
		// side breaks reading back a written header.
		version = serializer.ᜀ(inputStream, bBuffer);	
		name = serializer.ᜁ(inputStream);
		description = serializer.ᜁ(inputStream);
		count = serializer.ᜀ(inputStream, bBuffer);
		offset = serializer.ᜀ(inputStream, bBuffer);
		length = serializer.ᜀ(inputStream, bBuffer);
	}

	/// <summary>
	/// Serializes the header to the stream.
	/// </summary>
	/// <param name="outputStream">Stream to write serialized data in.</param>
	/// <exception cref="ArgumentNullException">Stream is null.</exception>
	internal void Write(Stream outputStream)
	{
		if (outputStream == null)
			throw new ArgumentNullException("outputStream");

		// Remembers where the header starts and skips 4 bytes, leaving room for a size that is
		// only known after the name is written.
		long lPosition = outputStream.Position;
		outputStream.Position += 4;

		serializer.ᜀ(outputStream, version);
		serializer.ᜀ(outputStream, name);

		// The size runs from the reserved slot through the end of the name, the slot's own 4 bytes
		// included; if version and name take 20 bytes, iSize is 24. The description and the three
		// integers after it are not counted.
		long lTemp = outputStream.Position;
		int iSize = (int)(lTemp - lPosition);
		outputStream.Position = lPosition;
		serializer.ᜀ(outputStream, iSize);
		// Seeks back to the end of the name so the description follows it rather than overwriting
		// it.
		outputStream.Position = lTemp;

		serializer.ᜀ(outputStream, description);

		serializer.ᜀ(outputStream, count);
		serializer.ᜀ(outputStream, offset);
		serializer.ᜀ(outputStream, length);
	}

	internal int Version
	{
		get { return version; }
		set { version = value; }
	}

	internal string Name
	{
		get { return name; }
		set { name = value; }
	}

	internal string Description
	{
		get { return description; }
		set { description = value; }
	}

	internal int Count
	{
		get { return count; }
		set { count = value; }
	}

	internal int Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	internal int Length
	{
		get { return length; }
		set { length = value; }
	}
}
