/// <summary>
/// Holds a value kind, its text as a char array, and an optional array of packed int cells that
/// Render splices into the text. Each cell packs a flag in bit 31, a 15-bit position into chars in
/// bits 16 to 30 (read by GetRunLength), and a character in the low 16 bits. PackCell builds a cell
/// and the Get and Set methods edit single fields. Without cells, Render returns the text
/// unchanged.
/// </summary>
internal class StyledText
{
	private ValueKind4 kind;

	private char[] chars;

	private int[] cells;

	private static readonly char[] EmptyChars;

	private static readonly int[] DefaultCells;

	private System.Drawing.Color tint = System.Drawing.Color.Empty;

	private bool flagged;

	internal void Reset()
	{
		this.kind = ValueKind4.None;
		this.chars = null;
		this.cells = null;
		this.tint = System.Drawing.Color.Empty;
		this.flagged = false;
	}

	internal void SetKindAndText(ValueKind4 valueKind, string text)
	{
		this.kind = valueKind;
		this.chars = text.ToCharArray();
	}

	internal void SetKindAndChars(ValueKind4 valueKind, char[] value)
	{
		this.kind = valueKind;
		this.chars = value;
	}

	internal void ResetToDefault()
	{
		this.kind = ValueKind4.Number;
		this.chars = StyledText.EmptyChars;
	}

	/// <summary>
	/// Leaves empty text and one flagged cell, so on 'x' Render(3, false) gives "xxx" and Render(0,
	/// false) gives an empty string. The '#' case reuses the shared DefaultCells array.
	/// </summary>
	internal void SetSingleChar(char value)
	{
		this.flagged = true;
		this.ResetToDefault();
		if (value != '#')
		{
			this.cells = new int[]
			{
				StyledText.PackCell(true, 0, value)
			};
		}
		else
		{
			this.cells = StyledText.DefaultCells;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFlagged()
	{
		return this.flagged;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ValueKind4 Kind()
	{
		return this.kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char[] Chars()
	{
		return this.chars;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		if (this.chars == null)
		{
			return "";
		}
		return new string(this.chars);
	}

	public string Render(int repeatCount, bool blank)
	{
		// Whenever cells is set, chars must be non-null, because chars.Length is read below.
		if (this.cells == null)
		{
			return this.Text();
		}
		if (repeatCount < 0)
		{
			repeatCount = 0;
		}
		int flaggedCount = 0;
		for (int index = 0; index < this.cells.Length; index++)
		{
			if (this.IsCellFlagged(index))
			{
				flaggedCount++;
			}
		}
		int textLength = this.chars.Length;
		int cellLength;
		// The flagged cells together take repeatCount slots, each unflagged cell takes one, and
		// the whole text is added on top.
		if (flaggedCount > 0)
		{
			cellLength = this.cells.Length - flaggedCount + repeatCount;
		}
		else
		{
			cellLength = this.cells.Length;
		}
		char[] result = new char[textLength + cellLength];
		int position = result.Length;
		int textEnd = this.chars.Length;
		if (repeatCount < 1)
		{
			flaggedCount = 0;
		}
		// Fills from the right: each cell's char goes just before the text that runs from its
		// position to textEnd. Only the rightmost flagged cell is expanded, and only when
		// repeatCount is at least 1. Other flagged cells are dropped and their text is carried to
		// the next cell. Example: text "ab" with one unflagged cell at position 1 holding '-'
		// renders "a-b".
		for (int i = this.cells.Length - 1; i > -1; i--)
		{
			bool repeat = false;
			if (this.IsCellFlagged(i))
			{
				if (flaggedCount < 1)
				{
					continue;
				}
				flaggedCount = 0;
				repeat = true;
			}
			int runStart = this.GetRunLength(i);
			int runLength = textEnd - runStart;
			if (runLength > 0)
			{
				System.Array.Copy(this.chars, runStart, result, position - runLength, runLength);
			}
			textEnd = runStart;
			position -= runLength;
			if (repeat)
			{
				char cellChar = this.GetCellChar(i);
				for (int count = 0; count < repeatCount; count++)
				{
					position--;
					result[position] = cellChar;
				}
			}
			else
			{
				position--;
				// When blank is set, each unflagged cell's char is replaced with a space, so the
				// output width stays the same.
				result[position] = blank ? ' ' : this.GetCellChar(i);
			}
		}
		// The text before the last cell processed is copied in at the start.
		if (textEnd > 0)
		{
			System.Array.Copy(this.chars, 0, result, 0, textEnd);
		}
		return new string(result);
	}

	internal void SetColor(System.Drawing.Color color)
	{
		this.tint = color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color Tint()
	{
		return this.tint;
	}

	internal void SetFlags(int[] value)
	{
		this.cells = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int[] Flags()
	{
		return this.cells;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasAnyFlag()
	{
		bool result = false;
		// True when any cell has bit 31 set; false for a null or empty array.
		if (this.cells != null && this.cells.Length >= 1)
		{
			int[] array = this.cells;
			int num = 0;
			while (num < array.Length)
			{
				int num2 = array[num];
				if ((num2 & -2147483648) != 0)
				{
					result = true;
				}
				num++;
			}
			return result;
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CellCount()
	{
		if (this.cells != null)
		{
			return this.cells.Length;
		}
		return 0;
	}

	public bool IsCellFlagged(int index)
	{
		return (this.cells[index] & -2147483648) != 0;
	}

	public void SetCellFlag(int index, bool value)
	{
		if (value)
		{
			this.cells[index] |= int.MinValue;
			return;
		}
		this.cells[index] &= 2147483647;
	}

	public int GetRunLength(int index)
	{
		return (this.cells[index] & 2147418112) >> 16;
	}

	internal void SetRunLength(int index, int value)
	{
		// value must lie in 0..32767, because the shift is not masked and larger values reach the
		// flag bit.
		this.cells[index] &= -2147418113;
		this.cells[index] |= value << 16;
	}

	public char GetCellChar(int index)
	{
		return (char)(this.cells[index] & 65535);
	}

	internal void SetCellChar(int index, char value)
	{
		// Clears the low 16 bits before storing the char, so the flag and position stay intact.
		this.cells[index] &= -65536;
		this.cells[index] |= (int)value;
	}

	static StyledText()
	{
		StyledText.EmptyChars = new char[0];
		StyledText.DefaultCells = new int[]
		{
			StyledText.PackCell(true, 0, '#')
		};
	}

	internal static int PackCell(bool isFlagged, int runLength, char value)
	{
		int num;
		if (!isFlagged)
		{
			num = 0;
		}
		else
		{
			num = int.MinValue;
		}
		int num2 = num;
		// runLength is shifted without a mask, so it has the same 0..32767 range as SetRunLength.
		num2 |= runLength << 16;
		return num2 | (int)value;
	}
}
