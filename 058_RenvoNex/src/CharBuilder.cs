/*
 * Collects characters in a growable array capped at maxLength and hands it to the TokenReaderBase
 * reading protocol as one block. SetText and the append methods replace or extend the content and
 * move PositionValue, which marks the end of the valid characters. ReadBlock then exposes chars up
 * to PositionValue on its first call and reports end of input on the next. Appends that would pass
 * maxLength are cut short rather than rejected.
 */
using System;

internal partial class CharBuilder : TokenReaderBase, CharSink, System.IDisposable
{
	private int maxLength;

	private string text;

	/// <summary>
	/// Kept one slot longer than the content so chars[PositionValue] can hold the terminating '\0'
	/// that every append writes.
	/// </summary>
	private char[] chars;

	public CharBuilder()
		: this(32768)
	{
	}

	public CharBuilder(int A_0)
	{
		this.maxLength = A_0;
	}

	public CharBuilder(string A_0)
		: this(32768, A_0)
	{
	}

	public CharBuilder(int A_0, string A_1)
	{
		this.maxLength = A_0;
		this.text = A_1;
		this.chars = new char[A_1.Length + 1];
		A_1.CopyTo(0, this.chars, 0, A_1.Length);
		this.chars[A_1.Length] = '\0';
		this.PositionValue = A_1.Length;
	}

	protected override void DisposeCore()
	{
		this.chars = null;
		base.DisposeCore();
	}

	public void SetText(string A_0)
	{
		// String != compares values, so passing equal text keeps the array and position but still
		// clears end of input.
		if (this.text != A_0)
		{
			this.text = A_0;
			this.chars = new char[A_0.Length + 1];
			A_0.CopyTo(0, this.chars, 0, A_0.Length);
			this.chars[A_0.Length] = '\0';
			this.PositionValue = A_0.Length;
		}
		this.EndOfInputFlag = false;
	}

	/// <summary>
	/// Returns how many of the A_0 requested chars fit under maxLength; zero or less means nothing
	/// may be written. Growth doubles the required length, capped at maxLength, plus one slot for
	/// the terminator: at position 10, asking 5 of a 12-slot array gives 31 slots. BlockCopy counts
	/// bytes, hence PositionValue * 2.
	/// </summary>
	private int EnsureCapacity(int A_0)
	{
		if (this.PositionValue + A_0 > this.maxLength)
		{
			A_0 = this.maxLength - this.PositionValue;
		}
		if (A_0 > 0)
		{
			if (this.chars == null)
			{
				this.chars = new char[A_0 + 1];
			}
			else if (this.chars.Length <= this.PositionValue + A_0)
			{
				char[] array = this.chars;
				int num2 = (this.PositionValue + A_0) * 2;
				if (num2 > this.maxLength)
				{
					num2 = this.maxLength;
				}
				this.chars = new char[num2 + 1];
				if (this.PositionValue > 0)
				{
					Buffer.BlockCopy(array, 0, this.chars, 0, this.PositionValue * 2);
				}
			}
		}
		return A_0;
	}

	/// <summary>
	/// A null A_0 receives the internal array with the range 0 to PositionValue; a later call that
	/// already holds a buffer sets end of input. An empty builder flags end of input at once.
	/// </summary>
	public override bool ReadBlock(ref char[] A_0, ref int A_1, ref int A_2, ref int A_3)
	{
		if (A_0 != null)
		{
			this.EndOfInputFlag = true;
		}
		else
		{
			A_0 = this.chars;
			A_1 = 0;
			A_3 = this.PositionValue;
			A_2 = 0;
			if (A_3 == 0)
			{
				this.EndOfInputFlag = true;
			}
		}
		return true;
	}

	public override int Read(int A_0, int A_1)
	{
		this.chars[A_0] = '\0';
		return A_0;
	}

	public override void Skip(int A_0)
	{
	}

	public void Clear()
	{
		this.PositionValue = 0;
		this.EndOfInputFlag = false;
	}

	public void __n5feceb66ffc86f38d952786c(int A_0)
	{
		if (A_0 <= 65535)
		{
			if (this.EnsureCapacity(1) > 0)
			{
				this.chars[this.PositionValue] = (char)A_0;
				this.PositionValue += 1;
				this.chars[this.PositionValue] = '\0';
			}
		}
		else
		{
			int num = this.EnsureCapacity(2);
			if (num > 0)
			{
				this.chars[this.PositionValue] = CharClassifier.ToHighSurrogate(A_0);
				this.chars[this.PositionValue + 1] = CharClassifier.ToLowSurrogate(A_0);
				this.PositionValue += num;
				this.chars[this.PositionValue] = '\0';
			}
		}
	}

	public void AppendString(string A_0)
	{
		int num = this.EnsureCapacity(A_0.Length);
		if (num > 0)
		{
			A_0.CopyTo(0, this.chars, this.PositionValue, num);
			this.PositionValue += num;
			this.chars[this.PositionValue] = '\0';
		}
	}

	public void AppendChars(char[] A_0, int A_1, int A_2)
	{
		A_2 = this.EnsureCapacity(A_2);
		if (A_2 > 0)
		{
			Buffer.BlockCopy(A_0, A_1 * 2, this.chars, this.PositionValue * 2, A_2 * 2);
			this.PositionValue += A_2;
			this.chars[this.PositionValue] = '\0';
		}
	}

	public bool IsEmpty()
	{
		return this.PositionValue == 0;
	}

	public bool IsFull()
	{
		return this.PositionValue >= this.maxLength;
	}
}
