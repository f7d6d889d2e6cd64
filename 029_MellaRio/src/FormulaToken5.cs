/*
 * Holds one formula step: an operation code and up to three long operands, either given directly
 * or parsed from a line of space-separated text. Parse takes the first word, finds its position in
 * the static Names table, and uses that position for both Kind and the operand count in
 * ArgumentCounts. It then reads only that many operands through ReadOperand, and any it does not
 * read stay zero. ToFormulaString uses the same count to turn the step back into text.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class FormulaToken5
{
	internal enum TokenKind : long
	{
		Unknown1 = 1L,
		Unknown2 = 2L,
		Unknown3 = 3L,
		Unknown4 = 4L,
		Unknown5 = 5L,
		Unknown6 = 6L,
		Unknown7 = 7L,
		Unknown8 = 8L,
		Unknown9 = 9L,
		Unknown10 = 10L,
		Unknown11 = 11L
	}

	internal const long MinOffset = -27273042329600L;

	internal const long MaxOffset = 27273042316900L;

	internal SegmentKind Kind;

	internal long FirstValue;

	internal long SecondValue;

	internal long ThirdValue;

	internal string Text;

	internal bool IsFlagged;

	private static readonly NameIndex Names;

	private static readonly int[] ArgumentCounts;

	/// <summary>
	/// Text keeps the first argument as the label. The second argument is the line that Parse
	/// decodes, and the operand count it returns is discarded.
	/// </summary>
	internal FormulaToken5(string A_0, string A_1, IDictionary A_2, ArrayList A_3)
	{
		this.Text = A_0;
		Parse(A_1, A_2, A_3, out this.Kind, out int _, out this.FirstValue, out this.SecondValue, out this.ThirdValue);
	}

	internal FormulaToken5(string A_0, SegmentKind A_1, long A_2, long A_3, long A_4)
	{
		this.Text = A_0;
		this.Kind = A_1;
		this.FirstValue = A_2;
		this.SecondValue = A_3;
		this.ThirdValue = A_4;
	}

	internal FormulaToken5(string A_0, SegmentKind A_1, long A_2, long A_3, long A_4, bool A_5) : this(A_0, A_1, A_2, A_3, A_4)
	{
		this.IsFlagged = A_5;
	}

	internal static void Parse(string A_0, IDictionary A_1, ArrayList A_2, out SegmentKind A_3, out int A_4, out long A_5, out long A_6, out long A_7)
	{
		// i stops at the first space or at the end of the line, so a line with no space is read as
		// a name with no operands.
		int i = 0;
		int j = A_0.Length;
		while (i < j && A_0[i] != ' ')
		{
			i++;
		}
		int value = FormulaToken5.Names.IndexOf(A_0.Substring(0, i));
		unchecked
		{
			A_3 = (SegmentKind)((byte)value);
		}
		// The count is read at the same table position. For example, position 4 has a count of 1,
		// so only the first operand is read and the other two are set to zero.
		A_4 = FormulaToken5.ArgumentCounts[value];
		A_5 = FormulaToken5.ReadOperand(A_0, A_1, A_2, ref i);
		if (A_4 <= 1)
		{
			A_7 = A_6 = 0L;
			return;
		}
		// Each ReadOperand call starts where the previous one stopped, so operands are read from
		// left to right.
		int num = i;
		A_6 = FormulaToken5.ReadOperand(A_0, A_1, A_2, ref num);
		if (A_4 <= 2)
		{
			A_7 = 0L;
			return;
		}
		int num2 = num;
		A_7 = FormulaToken5.ReadOperand(A_0, A_1, A_2, ref num2);
	}

	private static long ReadOperand(string A_0, IDictionary A_1, ArrayList A_2, ref int A_3)
	{
		int length = A_0.Length;
		// Leading spaces are skipped, so several spaces between operands work. If the line has
		// ended, the text passed to ParseValue is empty.
		while (A_3 < length && A_0[A_3] == ' ')
		{
			A_3++;
		}
		int start = A_3;
		while (A_3 < length && A_0[A_3] != ' ')
		{
			A_3++;
		}
		return PresetGeometry.ParseValue(A_0.Substring(start, A_3 - start), A_1, A_2);
	}

	[SpecialName]
	public string Label()
	{
		return this.Text;
	}

	internal string ToFormulaString(FormulaToken5[] A_0, NamedValue[] A_1)
	{
		StringBuilder stringBuilder = new StringBuilder(32);
		stringBuilder.Append(FormulaToken5.Names.NameAt(((byte)this.Kind)));
		// The count for this Kind decides how many operands are written out, matching the number
		// Parse reads.
		int num = FormulaToken5.ArgumentCounts[((byte)this.Kind)];
		stringBuilder.AppendFormat("", PresetGeometry.FormatValue(this.FirstValue, A_0, A_1));
		if (num > 1)
		{
			stringBuilder.AppendFormat("", PresetGeometry.FormatValue(this.SecondValue, A_0, A_1));
			if (num > 2)
			{
				stringBuilder.AppendFormat("", PresetGeometry.FormatValue(this.ThirdValue, A_0, A_1));
			}
		}
		return stringBuilder.ToString();
	}

	static FormulaToken5()
	{
		FormulaToken5.Names = new NameIndex(new string[]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		});
		FormulaToken5.ArgumentCounts = new int[]
		{
			3,
			3,
			3,
			3,
			1,
			2,
			3,
			2,
			2,
			2,
			3,
			3,
			3,
			2,
			1,
			2,
			1
		};
	}
}
