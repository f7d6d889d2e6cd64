/*
 * Applies a text-style cell format. ParseFormat splits the format at each '@' into literal pieces
 * and records fill markers, and FormatValueCore later inserts the value's text between those
 * pieces. Results the base writer already finished are returned unchanged; numbers, dates and
 * integers take the double path, and booleans and other types take the string path. Parsing fills
 * the piece and marker arrays, and string formatting reuses them along with two cursor fields that
 * it resets on each call.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

#region NumberFormatter4
internal class NumberFormatter4 : CellValueWriter
{
	#region Members
	/// <summary>
	/// Literal text between '@' placeholders, one entry more than the number of '@' signs; empty
	/// pieces stay null.
	/// </summary>
	private char[][] Pieces;
	/// <summary>
	/// Sum of the literal piece lengths, used to size the output buffer.
	/// </summary>
	private int LengthForParamsCount;
	/// <summary>
	/// Parallel arrays per fill marker: the piece it falls in, its offset inside that piece, and
	/// the packed value from StyledText.PackCell.
	/// </summary>
	private int[] Positions;
	private int[] Lengths;
	private int[] Indexes;
	private int CurPieceLength;
	private int curIndex;
	#endregion

	#region Ctors
	internal NumberFormatter4(ColorTagParser parser, string format) :
		base(parser, format)
	{
	}
	#endregion

	#region Properties
	internal override int[] GetColumnIndexes()
	{
		return Indexes;
	}

	internal int GetTotalLength()
	{
		return LengthForParamsCount;
	}

	/// <summary>
	/// Pieces always has at least one entry, so fewer than two means the format had no '@'.
	/// </summary>
	internal bool IsLiteralOnly()
	{
		return Pieces.Length < 2;
	}

	public override ValueKind4 GetValueKind()
	{
		return ValueKind4.Text;
	}
	#endregion

	#region Methods
	protected override void ParseFormat(char[] text, int startPos, int endPos)
	{
		// Split text
		ArrayList pieces = new ArrayList(3);
		ArrayList fieldIndexes = null;
		ArrayList indexes = null;
		ArrayList lengths = null;
		StringBuilder builder = new StringBuilder(endPos - startPos);
		int i = startPos;
		while (i < endPos)
		{
			char ch = text[i];
			switch (ch)
			{
				case '@':
					pieces.Add(builder.Length > 0 ? builder.ToString() : null);
					builder.Length = 0;
					break;
				case '"':
					++i;
					while (i < endPos && text[i] != '"')
					{
						builder.Append(text[i]);
						++i;
					}
					break;
				// ParseColorTag returns the index after the tag, so the shared ++i below is
				// skipped.
				case '[':
					i = Context.ParseColorTag(text, i, endPos, null, true);
					continue;
				case '\\':
					++i;
					if (i < endPos)
						builder.Append(text[i]);
					break;
				case '*':
				case '_':
					// A '*' or '_' must be followed by one more character, which is stored with
					// the marker and then skipped; a trailing one is dropped.
					if (i + 1 < endPos)
					{
						if (indexes == null)
						{
							indexes = new ArrayList(3);
							lengths = new ArrayList(3);
							fieldIndexes = new ArrayList(3);
						}
						indexes.Add(pieces.Count);
						lengths.Add(builder.Length);
						// builder.Length is the marker's offset inside the current piece and
						// pieces.Count is that piece's index, so Positions come out in ascending
						// order.
						fieldIndexes.Add(StyledText.PackCell(ch == '*', builder.Length, text[i + 1]));
						++i;
					}
					break;
				default:
					builder.Append(ch);
					break;
			}
			++i;
		}
		pieces.Add(builder.Length > 0 ? builder.ToString() : null);

		// Build text pieces
		Pieces = new char[pieces.Count][];
		LengthForParamsCount = 0;
		for (int j = 0; j < pieces.Count; j++)
		{
			string s = (string)pieces[j];
			if (s == null)
				continue;
			Pieces[j] = s.ToCharArray();
			LengthForParamsCount += Pieces[j].Length;
		}

		// Create indexes
		if (fieldIndexes != null)
		{
			Indexes = new int[fieldIndexes.Count];
			Positions = new int[Indexes.Length];
			Lengths = new int[Indexes.Length];
			for (int j = 0; j < Indexes.Length; j++)
			{
				Positions[j] = (int)indexes[j];
				Lengths[j] = (int)lengths[j];
				Indexes[j] = (int)fieldIndexes[j];
			}
		}
	}

	public override StyledText FormatValue(ParseSettings context, TypeCode targetType, object data)
	{
		return FormatValueCore(context, targetType, data, false);
	}

	internal StyledText FormatValueCore(ParseSettings context, TypeCode targetType, object data, bool isTextField)
	{
		StyledText res = base.FormatValue(context, targetType, data);
		// A result that is no longer Pending was already finished by the base writer.
		if (res.Kind() != ValueKind4.Pending)
			return res;

		switch (targetType)
		{
			case TypeCode.Boolean:
				SetCellColorAndFormat(context, data.ToString().ToUpper(), res, isTextField);
				break;
			case TypeCode.Double:
				SetCellColorAndFormat(context, (double)data, res, isTextField);
				break;
			case TypeCode.DateTime:
				double dataForFormat = DateToOADate((DateTime)data);
				SetCellColorAndFormat(context, dataForFormat, res, isTextField);
				break;
			case TypeCode.Int32:
				SetCellColorAndFormat(context, (double)(int)data, res, isTextField);
				break;
			default:
				SetCellColorAndFormat(context, data.ToString(), res, isTextField);
				break;
		}

		return res;
	}

	private void SetCellColorAndFormat(ParseSettings context, double data, StyledText result, bool isTextField)
	{
		if (IsLiteralOnly())
		{
			StorePieces(result, data < 0);
			return;
		}

		// With placeholders, the number is not spliced into the pieces: the default evaluator's
		// text is used instead, or an empty string for a text field.
		SetPlainText(result, isTextField ? "" : ((CellValueWriter)Context.wop().GetDefaultEvaluator()).FormatValue(context, TypeCode.Double, data).Text());
	}

	private void SetCellColorAndFormat(ParseSettings context, string data, StyledText result, bool isTextField)
	{
		if (IsLiteralOnly())
		{
			if (isTextField)
				StorePieces(result, false);
			else
				SetPlainText(result, data);
			return;
		}

		if (Indexes != null)
			result.SetFlags(Indexes);

		char[] buffer = data.ToCharArray();
		// Each '@' receives the whole value. For example, pieces "Total: " and " units" (13 chars)
		// with value "5" give 13 + 1 × 1 = 14 chars, producing "Total: 5 units".
		char[] buffer2 = new char[LengthForParamsCount + buffer.Length * (Pieces.Length - 1)];
		// The cursor fields must be reset here because Format advances them from one call to the
		// next.
		CurPieceLength = 0;
		curIndex = 0;
		Format(buffer2, 0, result);

		for (int i = 1; i < Pieces.Length; i++)
		{
			Array.Copy(buffer, 0, buffer2, CurPieceLength, buffer.Length);
			CurPieceLength += buffer.Length;
			Format(buffer2, i, result);
		}

		result.SetKindAndChars(ValueKind4.Text, buffer2);
	}

	private void SetPlainText(StyledText result, string text)
	{
		result.SetFlags(null);
		result.SetColor(Color.Empty);
		result.SetKindAndText(ValueKind4.Text, text);
	}

	private void StorePieces(StyledText result, bool negative)
	{
		if (Indexes != null)
		{
			result.SetFlags(Indexes);
			for (int i = 0; i < Indexes.Length; i++)
			{
				// A leading minus sign shifts every marker one character to the right.
				result.SetRunLength(i, negative ? 1 + Lengths[i] : Lengths[i]);
			}
		}

		char[] buffer;
		if (negative)
		{
			if (Pieces[0] != null)
			{
				buffer = new char[Pieces[0].Length + 1];
				Array.Copy(Pieces[0], 0, buffer, 1, Pieces[0].Length);
				buffer[0] = '-';
			}
			else
			{
				buffer = new char[1] { '-' };
			}
		}
		else
		{
			if (Pieces[0] != null)
				buffer = Pieces[0];
			else
				buffer = new char[0];
		}
		result.SetKindAndChars(ValueKind4.Text, buffer);
	}

	private void Format(char[] buffer, int pieceIndex, StyledText result)
	{
		if (Indexes != null)
		{
			while (curIndex < Positions.Length && Positions[curIndex] == pieceIndex)
			{
				// Markers recorded in this piece get their absolute output offset, which is the
				// text already written plus their offset inside the piece.
				result.SetRunLength(curIndex, CurPieceLength + Lengths[curIndex]);
				curIndex++;
			}
		}

		char[] str = Pieces[pieceIndex];
		if (str == null)
			return;
		Array.Copy(str, 0, buffer, CurPieceLength, str.Length);
		CurPieceLength += str.Length;
	}

	public override void WriteCell(LocaleFormatter formatter)
	{
	}
	#endregion
}
#endregion
