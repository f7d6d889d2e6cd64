/*
 * Turns a compact format string into a BitSource descriptor and caches the result under that exact
 * string. A one-character string becomes a ModeCode. Longer strings are split on dashes into:
 * first row, last row, a kind letter, first-column kind letters and last-column kind letters, with
 * an optional sixth numeric field. CreateFormat picks the concrete type from the row numbers and
 * array lengths. EncodeBits and DecodeBits pack and unpack one kind as a two-bit code at a given
 * bit offset.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class FormatParser2
{
	public const int CacheCapacity = 7;

	/// <summary>
	/// Keyed by the exact format string; the code here only adds entries and never removes them.
	/// </summary>
	private static Hashtable cache = new Hashtable();

	public static BitSource ParseFormat( string formula )
	{
		BitSource result;

		// Hashtable returns null for a missing key, so null here means the string is not cached
		// yet.
		object tmp = cache[ formula ];

		if( tmp != null )
			return (BitSource)tmp;

		if( formula.Length == 1 )
			result = new ModeCode( DecodeKind( formula[ 0 ] ) );
		else
		{
			string[] p = formula.Split( '-' );

			// The kind field must be exactly one letter.
			if( p[ 2 ].Length != 1 )
				throw new CriteriaException( StatusCode.InvalidFormat, RecordTableEnumerator.b( "[", 3 ) + formula );

			// A sixth field selects PackedCode, whose last argument is parsed from that field.
			if( p.Length > 5 )
				result = new PackedCode( DecodeKind( p[ 2 ][ 0 ] ), DecodeKinds( p[ 3 ] ), DecodeKinds( p[ 4 ] ), (byte) int.Parse( p[ 0 ] ), (byte) int.Parse( p[ 1 ] ), int.Parse( p[ 5 ] ) );
			else if( ( p[ 3 ].Length == 1 ) && ( p[ 4 ].Length == 1 ) )
			{
				if( p[ 0 ] == p[ 1 ] )
					return new NumericToken( DecodeKind( p[ 2 ][ 0 ] ), DecodeKind( p[ 3 ][ 0 ] ), DecodeKind( p[ 4 ][ 0 ] ), (byte) int.Parse( p[ 0 ] ) );

				return new RangeReference( DecodeKind( p[ 2 ][ 0 ] ), DecodeKind( p[ 3 ][ 0 ] ), DecodeKind( p[ 4 ][ 0 ] ), (byte) int.Parse( p[ 0 ] ), (byte) int.Parse( p[ 1 ] ) );
			}
			else
				result = CreateFormat( int.Parse( p[ 0 ] ), int.Parse( p[ 1 ] ), DecodeKind( p[ 2 ][ 0 ] ), DecodeKinds( p[ 3 ] ), DecodeKinds( p[ 4 ] ) );
		}

		cache.Add( formula, result );

		return result;
	}

	/// <summary>
	/// Any letter other than A, R or V throws InvalidFormat.
	/// </summary>
	private static OperandKind DecodeKind( char code )
	{
		switch( code )
		{
			case 'A':
				return OperandKind.Array;
			case 'R':
				return OperandKind.Reference;
			case 'V':
				return OperandKind.Value;
		}

		throw new CriteriaException( StatusCode.InvalidFormat, RecordTableEnumerator.b( "", 1 ) );
	}

	private static OperandKind[] DecodeKinds( string codes )
	{
		char[] chars = codes.ToCharArray();

		OperandKind[] kinds = new OperandKind[ chars.Length ];

		for( int i = 0; i < kinds.Length; i++ )
			kinds[ i ] = DecodeKind( chars[ i ] );

		return kinds;
	}

	public static BitSource CreateFormat( int firstRow, int lastRow, OperandKind kind, OperandKind[] firstColTypesValues, OperandKind[] lastColTypesValues )
	{
		if( ( firstRow == 0 ) && ( lastRow == 0 ) )
			return new ModeCode( kind );

		if( ( firstColTypesValues.Length == 1 ) && ( lastColTypesValues.Length == 1 ) )
		{
			if( firstRow == lastRow )
				return new NumericToken( kind, firstColTypesValues[ 0 ], lastColTypesValues[ 0 ], (byte) firstRow );

			return new RangeReference( kind, firstColTypesValues[ 0 ], lastColTypesValues[ 0 ], (byte) firstRow, (byte) lastRow );
		}

		// A trailing run of one repeated kind is cut down so that one copy remains. With nine
		// entries where indices 3 to 8 match, the loop stops at 2 and lastCol becomes 4, keeping
		// indices 0 to 3. If more than seven entries would remain, a LevelTable wrapped with the
		// rows is returned instead.
		if( firstColTypesValues.Length > 7 )
		{
			OperandKind tmp = firstColTypesValues[ firstColTypesValues.Length - 1 ];

			int lastCol = firstColTypesValues.Length - 2;

			while( ( lastCol > 0 ) && ( firstColTypesValues[ lastCol ] == tmp ) )
				lastCol--;

			lastCol += 2;

			if( lastCol > 7 )
				return new BytePairWrapper( new LevelTable( kind, firstColTypesValues, lastColTypesValues ), (byte) firstRow, (byte) lastRow );

			OperandKind[] newFirstColTypesValues = new OperandKind[ lastCol ];

			Array.Copy( firstColTypesValues, 0, newFirstColTypesValues, 0, lastCol );

			firstColTypesValues = newFirstColTypesValues;
		}

		if( lastColTypesValues.Length > 7 )
		{
			OperandKind tmp = lastColTypesValues[ lastColTypesValues.Length - 1 ];

			int lastCol = lastColTypesValues.Length - 2;

			while( ( lastCol > 0 ) && ( lastColTypesValues[ lastCol ] == tmp ) )
				lastCol--;

			lastCol += 2;

			if( lastCol > 7 )
				return new BytePairWrapper( new LevelTable( kind, firstColTypesValues, lastColTypesValues ), (byte) firstRow, (byte) lastRow );

			OperandKind[] newLastColTypesValues = new OperandKind[ lastCol ];

			Array.Copy( lastColTypesValues, 0, newLastColTypesValues, 0, lastCol );

			lastColTypesValues = newLastColTypesValues;
		}

		if( firstRow == lastRow )
			return new NumericToken( kind, firstColTypesValues, lastColTypesValues, (byte) firstRow );
		else
			return new RangeReference( kind, firstColTypesValues, lastColTypesValues, (byte) firstRow, (byte) lastRow );
	}

	/// <summary>
	/// Value leaves the bits at zero, Reference sets 01 and Array sets 10 at offset i. For example,
	/// Array at i=2 ORs in 8.
	/// </summary>
	internal static int EncodeBits( OperandKind value, int i, int p )
	{
		switch( value )
		{
			case OperandKind.Reference:
				p |= 0x1 << i;
				break;

			case OperandKind.Array:
				p |= 0x2 << i;
				break;
		}

		return p;
	}

	internal static OperandKind DecodeBits( int codeChar, int i )
	{
		switch( ( codeChar & ( 0x3 << i ) ) >> i )
		{
			case 0x0:
				return OperandKind.Value;
			case 0x1:
				return OperandKind.Reference;
			case 0x2:
				return OperandKind.Array;
		}

		// The pattern 11 has no case of its own and decodes as Reference.
		return OperandKind.Reference;
	}
}
