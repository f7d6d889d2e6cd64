/*
 * Abstract writer that funnels every write, whether a char, a code point or a string, into one
 * abstract char-array Write along with an optional ICharEscaper. Writes through the
 * ContainerReference interface use the escaper stored by WithEscaper, while the direct overloads
 * pass either an explicit escaper or null. Single values and strings are first staged in the
 * shared buffer field, so a subclass must consume those chars before the next write reuses it.
 */
using System;

internal abstract class HtmlEscapingWriter : ContainerReference, IDisposable
{
	private ICharEscaper escaper;

	/// <summary>
	/// Scratch buffer reused by every staging write; it starts at 128 chars and only ever grows.
	/// </summary>
	internal char[] buffer = new char[128];

	protected HtmlEscapingWriter()
	{
	}

	internal abstract void Flush();

	internal abstract bool IsActive { get; }

	protected virtual void ReleaseResources()
	{
	}

	void ContainerReference.Write(int value)
	{
		Write(value, escaper);
	}

	void ContainerReference.Write(char[] chars, int start, int count)
	{
		Write(chars, start, count, escaper);
	}

	bool ContainerReference.IsFull()
	{
		return false;
	}

	internal ContainerReference WithEscaper(ICharEscaper value)
	{
		escaper = value;
		return this;
	}

	void IDisposable.Dispose()
	{
		ReleaseResources();
		GC.SuppressFinalize(this);
	}

	internal void Write(char value)
	{
		Write(value, null);
	}

	internal void WriteCodePoint(int value)
	{
		Write(value, null);
	}

	internal abstract void Write(char[] chars, int start, int count, ICharEscaper charEscaper);

	internal virtual void Write(string value)
	{
		Write(value, 0, value.Length, null);
	}

	internal void Write(char value, ICharEscaper charEscaper)
	{
		buffer[0] = value;
		Write(buffer, 0, 1, charEscaper);
	}

	internal void Write(int codePoint, ICharEscaper charEscaper)
	{
		// A code point above 65535 becomes a surrogate pair, so 128512 fills two slots and is
		// written with a count of 2.
		if (codePoint <= 65535)
		{
			buffer[0] = (char)codePoint;
		}
		else
		{
			buffer[0] = CharClassifier.ToHighSurrogate(codePoint);
			buffer[1] = CharClassifier.ToLowSurrogate(codePoint);
		}
		// With a ContentWriter escaper, any code point outside these five becomes a numeric
		// reference, e.g. 233 gives "&#233;". This bypasses the buffer just filled.
		bool special = codePoint == 34 || codePoint == 38 || codePoint == 60 || codePoint == 62 || codePoint == 160;
		if (!special && charEscaper is ContentWriter)
		{
			Write(string.Format("&#{0};", codePoint));
			return;
		}
		Write(buffer, 0, codePoint > 65535 ? 2 : 1, charEscaper);
	}

	internal void Write(string value, ICharEscaper charEscaper)
	{
		Write(value, 0, value.Length, charEscaper);
	}

	internal void WriteRawChars(char[] chars, int start, int count)
	{
		Write(chars, start, count, null);
	}

	internal void Write(string value, int start, int count)
	{
		Write(value, start, count, null);
	}

	internal void Write(string value, int start, int count, ICharEscaper charEscaper)
	{
		if (buffer.Length < count)
		{
			// Grows to twice the needed size, so 200 chars gives a 400-char buffer.
			buffer = new char[count * 2];
		}
		value.CopyTo(start, buffer, 0, count);
		Write(buffer, 0, count, charEscaper);
	}
}
