/*
 * Converts between enum values and text tokens in both directions, with each token produced by
 * RecordTableEnumerator.b. The Describe methods and ParseToken turn an enum into a token. The
 * Parse and Lookup methods turn a token back into an enum and throw CriteriaException with
 * StatusCode.InvalidArgument for input they do not recognise, except ParseFlag. LookupTokenKind
 * and ParseStyle2 share lookup dictionaries held in static fields of LookupTables. Each dictionary
 * is built on the first call and reused by every later call.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
	/// <summary>
	/// Returns a token only when both the shape category of id and kind match a listed pair, and
	/// null for every other pair.
	/// </summary>
	internal static string ParseToken(RecordKind3 kind, FunctionId id)
	{
		// The categories are tested in order, and each branch returns on all paths. An id that is
		// text based therefore never reaches the connector branch, so it gets null for Second even
		// if IsConnector would also be true.
		if (ShapeCollection2.IsTextBased(id))
		{
			switch (kind)
			{
			case RecordKind3.First:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Third:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Fourth:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Ninth:
				return RecordTableEnumerator.b("", 11);
			default:
				return null;
			}
		}
		// Connector and text box ids share one set of kinds: First to Fourth.
		if (ShapeCollection2.IsConnector(id) || ShapeCollection2.IsTextBox(id))
		{
			switch (kind)
			{
			case RecordKind3.First:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Second:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Third:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Fourth:
				return RecordTableEnumerator.b("", 11);
			default:
				return null;
			}
		}
		// Legacy drawings, form controls and auto shape types accept First and Fifth through
		// Eighth.
		if (ShapeCollection2.IsLegacyDrawing(id) || ShapeCollection2.IsFormControl(id) || ShapeCollection2.IsAutoShapeType(id))
		{
			switch (kind)
			{
			case RecordKind3.First:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Fifth:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Sixth:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Seventh:
				return RecordTableEnumerator.b("", 11);
			case RecordKind3.Eighth:
				return RecordTableEnumerator.b("", 11);
			default:
				return null;
			}
		}
		// An id outside all three categories always yields null, so callers must handle a null
		// result.
		return null;
	}

	/// <summary>
	/// Maps a token to a RecordKind3 in two steps: the token finds an integer index in the table,
	/// and the switch turns that index into the enum.
	/// </summary>
	internal static RecordKind3 LookupTokenKind(string text)
	{
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
		}
		// The table is filled only when the static field is still null, so it is built once and
		// then shared by every later call.
		if (LookupTables.LookupTable153 == null)
		{
			// The capacity of 10 matches the ten entries added below, with indices 0 to 9.
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(10);
			dictionary.Add(RecordTableEnumerator.b("", 9), 0);
			dictionary.Add(RecordTableEnumerator.b("", 9), 1);
			dictionary.Add(RecordTableEnumerator.b("", 9), 2);
			dictionary.Add(RecordTableEnumerator.b("", 9), 3);
			dictionary.Add(RecordTableEnumerator.b("", 9), 4);
			dictionary.Add(RecordTableEnumerator.b("", 9), 5);
			dictionary.Add(RecordTableEnumerator.b("", 9), 6);
			dictionary.Add(RecordTableEnumerator.b("", 9), 7);
			dictionary.Add(RecordTableEnumerator.b("", 9), 8);
			dictionary.Add(RecordTableEnumerator.b("", 9), 9);
			LookupTables.LookupTable153 = dictionary;
		}
		int value;
		// The indices do not follow enum order. For example, the token stored with index 3 returns
		// Ninth, and the one stored with index 4 returns First.
		if (LookupTables.LookupTable153.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return RecordKind3.Fourth;
			case 1:
				return RecordKind3.Fifth;
			case 2:
				return RecordKind3.Sixth;
			case 3:
				return RecordKind3.Ninth;
			case 4:
				return RecordKind3.First;
			case 5:
				return RecordKind3.Second;
			case 6:
				return RecordKind3.Third;
			case 7:
				return RecordKind3.Seventh;
			case 8:
				return RecordKind3.Eighth;
			case 9:
				return RecordKind3.Tenth;
			default:
				throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
			}
		}
		// A token missing from the table throws the same exception as a null argument.
		throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
	}

	/// <summary>
	/// Every mode outside Start, Center and End throws instead of returning a token.
	/// </summary>
	internal static string DescribeMode(AlignmentMode3 mode)
	{
		switch (mode)
		{
		case AlignmentMode3.Start:
			return RecordTableEnumerator.b("", 12);
		case AlignmentMode3.Center:
			return RecordTableEnumerator.b("", 12);
		case AlignmentMode3.End:
			return RecordTableEnumerator.b("", 12);
		default:
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 12));
		}
	}

	/// <summary>
	/// The comparisons are ordinal and case sensitive, and the first match wins.
	/// </summary>
	internal static AlignmentMode3 ParseMode2(string text)
	{
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 10));
		}
		if (text == RecordTableEnumerator.b("", 10))
		{
			return AlignmentMode3.Center;
		}
		if (text == RecordTableEnumerator.b("", 10))
		{
			return AlignmentMode3.End;
		}
		if (text == RecordTableEnumerator.b("", 10))
		{
			return AlignmentMode3.Start;
		}
		throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 10));
	}

	internal static string DescribeStyle(DataType2 type)
	{
		switch (type)
		{
		case DataType2.Text:
			return RecordTableEnumerator.b("", 9);
		case DataType2.Number:
			return RecordTableEnumerator.b("", 9);
		case DataType2.Boolean:
			return RecordTableEnumerator.b("", 9);
		case DataType2.Date:
			return RecordTableEnumerator.b("", 9);
		case DataType2.Error:
			return RecordTableEnumerator.b("", 9);
		case DataType2.Blank:
			return RecordTableEnumerator.b("", 9);
		default:
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
		}
	}

	/// <summary>
	/// A null argument skips the lookup and falls through to the final throw, so it is reported in
	/// the same way as an unknown token.
	/// </summary>
	internal static DataType2 ParseStyle2(string text)
	{
		if (text != null)
		{
			// The table is built once on first use and stored in LookupTables for every later
			// call.
			if (LookupTables.LookupTable154 == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
				dictionary.Add(RecordTableEnumerator.b("", 2), 0);
				dictionary.Add(RecordTableEnumerator.b("", 2), 1);
				dictionary.Add(RecordTableEnumerator.b("", 2), 2);
				dictionary.Add(RecordTableEnumerator.b("", 2), 3);
				dictionary.Add(RecordTableEnumerator.b("", 2), 4);
				dictionary.Add(RecordTableEnumerator.b("", 2), 5);
				LookupTables.LookupTable154 = dictionary;
			}
			int value;
			if (LookupTables.LookupTable154.TryGetValue(text, out value))
			{
				switch (value)
				{
				// Index 0 maps to Number and index 1 maps to Text, so the index order differs from
				// the order used in DescribeStyle.
				case 0:
					return DataType2.Number;
				case 1:
					return DataType2.Text;
				case 2:
					return DataType2.Boolean;
				case 3:
					return DataType2.Date;
				case 4:
					return DataType2.Error;
				case 5:
					return DataType2.Blank;
				}
			}
		}
		throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 2));
	}

	internal static string DescribeUnit(ValueKind9 kind)
	{
		switch (kind)
		{
		case ValueKind9.Auto:
			return RecordTableEnumerator.b("", 0);
		case ValueKind9.Fixed:
			return RecordTableEnumerator.b("", 0);
		case ValueKind9.Relative:
			return RecordTableEnumerator.b("", 0);
		default:
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 0));
		}
	}

	/// <summary>
	/// Null input and unmatched input both reach the single throw at the end.
	/// </summary>
	internal static ValueKind9 ParseUnit(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", 5))
			{
				return ValueKind9.Auto;
			}
			if (text == RecordTableEnumerator.b("", 5))
			{
				return ValueKind9.Fixed;
			}
			if (text == RecordTableEnumerator.b("", 5))
			{
				return ValueKind9.Relative;
			}
		}
		throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 5));
	}

	internal static string DescribeFormat(EdgeCode edge)
	{
		switch (edge)
		{
		case EdgeCode.Left:
			return RecordTableEnumerator.b("", 4);
		case EdgeCode.Top:
			return RecordTableEnumerator.b("", 4);
		case EdgeCode.Right:
			return RecordTableEnumerator.b("", 4);
		case EdgeCode.Bottom:
			return RecordTableEnumerator.b("", 4);
		case EdgeCode.All:
			return RecordTableEnumerator.b("", 4);
		default:
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 4));
		}
	}

	/// <summary>
	/// The text must equal a token exactly. Left is tested last, after Top, Right, Bottom and All.
	/// </summary>
	internal static EdgeCode ParseFormat(string text)
	{
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 17));
		}
		if (text == RecordTableEnumerator.b("", 17))
		{
			return EdgeCode.Top;
		}
		if (text == RecordTableEnumerator.b("", 17))
		{
			return EdgeCode.Right;
		}
		if (text == RecordTableEnumerator.b("", 17))
		{
			return EdgeCode.Bottom;
		}
		if (text == RecordTableEnumerator.b("", 17))
		{
			return EdgeCode.All;
		}
		if (text == RecordTableEnumerator.b("", 17))
		{
			return EdgeCode.Left;
		}
		throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 17));
	}

	internal static string DescribeFlag(HorizontalAlignment2 alignment)
	{
		switch (alignment)
		{
		case HorizontalAlignment2.General:
			return RecordTableEnumerator.b("", 7);
		case HorizontalAlignment2.Left:
			return RecordTableEnumerator.b("", 7);
		case HorizontalAlignment2.Center:
			return RecordTableEnumerator.b("", 7);
		case HorizontalAlignment2.Right:
			return RecordTableEnumerator.b("", 7);
		case HorizontalAlignment2.Fill:
			return RecordTableEnumerator.b("", 7);
		case HorizontalAlignment2.Justify:
			return RecordTableEnumerator.b("", 7);
		default:
			throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 7));
		}
	}

	/// <summary>
	/// Each test is a substring search, so the first token found anywhere in text decides the
	/// result. The checks run in a fixed order: Center, Fill, Right, Left, then Justify. This
	/// method returns only those five values.
	/// </summary>
	internal static HorizontalAlignment2 ParseFlag(string text)
	{
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			return HorizontalAlignment2.Center;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			return HorizontalAlignment2.Fill;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			return HorizontalAlignment2.Right;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			return HorizontalAlignment2.Left;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 7)) != -1)
		{
			return HorizontalAlignment2.Justify;
		}
		// When no token is found, Center is returned instead of throwing, unlike the other
		// parsers.
		return HorizontalAlignment2.Center;
	}
}
