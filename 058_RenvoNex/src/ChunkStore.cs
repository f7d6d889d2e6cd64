using System;

/// <summary>
/// The buffer always keeps a '\0' after the last character, so arrays are sized one past the
/// characters they hold.
/// </summary>
internal partial class ChunkStore : TextScanner, ITextSink, IDisposable
{
	private int capacity;
	private string initialText;
	private char[] buffer;
	private int length;
	private bool isDirty;

	/// <summary>
	/// Initializes a new instance of the <see cref="ChunkStore" /> class.
	/// </summary>
	public ChunkStore() : this(32768)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ChunkStore" /> class.
	/// </summary>
	/// <param name="capacity">The maximum number of characters held.</param>
	public ChunkStore(int capacity)
	{
		this.capacity = capacity;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ChunkStore" /> class with the specified text.
	/// </summary>
	/// <param name="text">The text to initially populate the data.</param>
	public ChunkStore(string text) : this(32768, text)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ChunkStore" /> class with the specified capacity and text.
	/// </summary>
	/// <param name="capacity">The maximum number of characters held.</param>
	/// <param name="text">The text to initially populate the data.</param>
	public ChunkStore(int capacity, string text)
	{
		this.capacity = capacity;
		this.initialText = text;
		// Capacity is not applied here. Longer text is kept whole, IsFull then reports true, and
		// appends add nothing.
		this.buffer = new char[text.Length + 1];
		text.CopyTo(0, this.buffer, 0, text.Length);
		this.buffer[text.Length] = '\0';
		this.length = text.Length;
	}

	protected override void ReleaseResources()
	{
		this.buffer = null;

		base.ReleaseResources();
	}

	/// <summary>
	/// Sets the text held by the internal buffer.
	/// </summary>
	/// <remarks>
	/// If the text specified is the current text, the buffer is left as it is.
	/// </remarks>
	/// <param name="value">The text to hold.</param>
	public void SetText(string value)
	{
		// Equal text keeps the current buffer, but isDirty is still cleared.
		if (this.initialText != value || (value != null && (this.buffer == null || new string(this.buffer, 0, this.length) != value)))
		{
			this.initialText = value;
			this.buffer = new char[value.Length + 1];
			value.CopyTo(0, this.buffer, 0, value.Length);
			this.buffer[value.Length] = '\0';
			this.length = value.Length;
		}

		this.isDirty = false;
	}

	private int Reserve(int count)
	{
		// The request is clipped to the room left, and callers copy only the returned count.
		// Example: capacity 10, length 9, request 2 gives 1. A full store returns zero or less.
		if (this.length + count > this.capacity)
		{
			count = this.capacity - this.length;
		}

		if (count <= 0)
		{
			return count;
		}

		if (this.buffer == null)
		{
			this.buffer = new char[count + 1];
			return count;
		}

		// Grows when the terminator would not fit. It doubles up to capacity, plus one slot for
		// '\0'. Example: length 100, count 20, capacity 200 gives 201 slots.
		if (this.buffer.Length <= this.length + count)
		{
			char[] oldData = this.buffer;
			int newSize = (this.length + count) * 2;

			if (newSize > this.capacity)
			{
				newSize = this.capacity;
			}

			this.buffer = new char[newSize + 1];

			if (this.length > 0)
			{
				// BlockCopy counts bytes, so character counts are doubled.
				Buffer.BlockCopy(oldData, 0, this.buffer, 0, this.length * 2);
			}
		}

		return count;
	}

	public override bool ReadBuffer(ref char[] buffer, ref int offset, ref int length, ref int count)
	{
		// The first call hands out the internal array itself with count set to length. An empty
		// store and every later call only mark the store dirty.
		if (buffer == null)
		{
			buffer = this.buffer;
			offset = 0;
			count = this.length;
			length = 0;

			if (count != 0)
			{
				return true;
			}
		}

		this.isDirty = true;

		return true;
	}

	public override int Read(int index, int count)
	{
		this.buffer[index] = '\0';

		return index;
	}

	public override void Skip(int offset)
	{
	}

	/// <summary>
	/// Clears the internal buffer.
	/// </summary>
	/// <remarks>
	/// This method does not deallocate the internal buffer.
	/// </remarks>
	public void Clear()
	{
		this.length = 0;
		this.isDirty = false;
	}

	public void AppendCodePoint(int value)
	{
		// Code points above 65535 are stored as a surrogate pair and need two slots.
		if (value > 65535)
		{
			int size = this.Reserve(2);

			if (size > 1)
			{
				this.buffer[this.length] = CharClassifier.GetHighSurrogate(value);
				this.buffer[this.length + 1] = CharClassifier.GetLowSurrogate(value);
				this.length += size;
				this.buffer[this.length] = '\0';
			}

			return;
		}

		if (this.Reserve(1) > 0)
		{
			this.buffer[this.length++] = (char)value;
			this.buffer[this.length] = '\0';
		}
	}

	/// <summary>
	/// Appends the specified text to the internal buffer.
	/// </summary>
	/// <param name="text">The text to be appended.</param>
	public void AppendString(string text)
	{
		int size = this.Reserve(text.Length);

		if (size > 0)
		{
			text.CopyTo(0, this.buffer, this.length, size);
			this.length += size;
			this.buffer[this.length] = '\0';
		}
	}

	/// <summary>
	/// Appends characters to the internal buffer.
	/// </summary>
	public void AppendChars(char[] text, int offset, int length)
	{
		length = this.Reserve(length);

		if (length > 0)
		{
			// Offsets and lengths in characters become byte counts for BlockCopy.
			Buffer.BlockCopy(text, offset * 2, this.buffer, this.length * 2, length * 2);
			this.length += length;
			this.buffer[this.length] = '\0';
		}
	}

	/// <summary>
	/// Gets whether the buffer is empty.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			return this.length == 0;
		}
	}

	/// <summary>
	/// Gets whether the buffer is full.
	/// </summary>
	public bool IsFull
	{
		get
		{
			// Uses >= because constructor text may already exceed capacity.
			return this.length >= this.capacity;
		}
	}
}
