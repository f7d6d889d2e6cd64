using System;
using System.IO;

using LanvoDex.Actions;

/// <summary>
/// Manages a stream.
/// </summary>
internal class DefaultStream
{
	#region Stream operations

	/// <summary>
	/// Reads a block of bytes from a stream.
	/// </summary>
	/// <param name="stream">Stream to read bytes from.</param>
	/// <param name="buffer">Buffer to read bytes into.</param>
	/// <param name="offset">Buffer position at which to start storing.</param>
	/// <param name="howMany">Number of bytes to read.</param>
	/// <returns>Number of bytes read.</returns>
	public virtual int ReadBytes(object stream, byte[] buffer, int offset, int howMany)
	{
		Stream s = stream as Stream;

		if (s == null)
			throw new ArgumentException(PdfNamedAction.DecryptString("\xd3\x30\x5\x145\x98", 3));

		return s.Read(buffer, offset, howMany);
	}

	/// <summary>
	/// Writes a block of bytes to a stream.
	/// </summary>
	/// <param name="stream">Stream to write to.</param>
	/// <param name="buffer">Buffer to write bytes from.</param>
	/// <param name="offset">Buffer position at which to start taking bytes.</param>
	/// <param name="howMany">Number of bytes to write.</param>
	public virtual void WriteBytes(object stream, byte[] buffer, int offset, int howMany)
	{
		Stream s = stream as Stream;

		if (s == null)
			throw new ArgumentException(PdfNamedAction.DecryptString("\xd3\x30\x5\x145\x9e", 0));

		s.Write(buffer, offset, howMany);
	}

	/// <summary>
	/// Moves the position in a stream.
	/// </summary>
	/// <param name="stream">Stream to seek on.</param>
	/// <param name="offset">Offset from 'whence' to seek to.</param>
	/// <param name="whence">Position to seek from.</param>
	/// <returns>The new absolute position, or -1 if the offset is -1.</returns>
	public virtual long SeekPosition(object stream, long offset, SeekOrigin whence)
	{
		if (offset == -1L)
			return -1;

		Stream s = stream as Stream;

		if (s == null)
			throw new ArgumentException(PdfNamedAction.DecryptString("\xd3\x30\x5\x145\xa2", 0));

		return s.Seek(offset, whence);
	}

	/// <summary>
	/// Closes a stream.
	/// </summary>
	/// <param name="stream">Steam to close.</param>
	public virtual void CloseStream(object stream)
	{
		Stream s = stream as Stream;

		if (s == null)
			throw new ArgumentException(PdfNamedAction.DecryptString("\xd3\x30\x5\x145\x9c", 1));

		s.Close();
	}

	/// <summary>
	/// Returns the length of a stream.
	/// </summary>
	/// <param name="stream">Stream to find the length of.</param>
	/// <returns>Number of bytes in the stream.</returns>
	public virtual long GetLength(object stream)
	{
		Stream s = stream as Stream;

		if (s == null)
			throw new ArgumentException(PdfNamedAction.DecryptString("\xd3\x30\x5\x145\xb0", 16));

		return s.Length;
	}

	#endregion
}
