/*
 * Turns textual style values into typed settings on a text box's format and into lengths in twips.
 * ParseLengthToTwips picks a branch by the text's unit suffix and scales the number by 20.
 * ApplyTextBoxProperty looks a property name up in a lazily built table kept in LookupTables.pbt,
 * and the matching switch case parses the value and sets one Format member. Names the table does
 * not match are appended, with their value, to Format.DocxStyleProps. SplitPair, ParseWrapMode and
 * ParseVerticalAlignment2 are small string parsers.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Globalization;
using Spire.Layouting;
using WelriTec.Collections;

namespace WelriTec
{
		internal
	partial class DocxReader
	: IDisposable
	{
		#region Method
		/// <summary>
		/// Each suffix branch tests the text's ending against a string from ColumnCollection.b,
		/// removes that string, parses the rest as an invariant-culture float, and returns it times
		/// 20, truncated toward zero by the int cast. Null text throws at EndsWith, and text that
		/// is not a number throws FormatException from float.Parse.
		/// </summary>
		int ParseLengthToTwips ( string text)
		{
			// Holds the parsed number before unit conversion; the suffix-1 and fallback branches
			// return without storing it.
			float
				value
				;
			if ( text.EndsWith ( Spire .Doc .Collections .ColumnCollection .b ( "" ,
				4
			)))
			{
				#region Statement
				// Replace removes every occurrence of the suffix string, not only the trailing
				// one, so the number must not contain that string elsewhere.
				text	=	text	.
					Replace ( Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						4
					) ,
					string	.
						Empty
					);
				value	=	float	.
					Parse ( text ,
					NumberStyles	.
						Float ,
					CultureInfo	.
						InvariantCulture
					);
				// The number is passed to UnitConverter with PrintUnits.Inch as the source and
				// PrintUnits.Point as the target, and the result is multiplied by 20; the other
				// converting branches follow the same pattern with a different source unit.
				return
					( int )
					(	( float )
						UnitConverter	.
							ᜁ ( )	.
							ᜀ ( ( double )
							value ,
							PrintUnits	.
								Inch ,
							PrintUnits	.
								Point
							) *
						20.0f
					)
					;
				#endregion
			}
			else if ( text.EndsWith ( Spire .Doc .Collections .ColumnCollection .b ( "" ,
				7
			)))
			{
				#region Statement
				text	=	text	.
					Replace ( Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						7
					) ,
					string	.
						Empty
					);
				value	=	float	.
					Parse ( text ,
					NumberStyles	.
						Float ,
					CultureInfo	.
						InvariantCulture
					);
				return
					( int )
					(	( float )
						UnitConverter	.
							ᜁ ( )	.
							ᜀ ( ( double )
							value ,
							PrintUnits	.
								Pixel ,
							PrintUnits	.
								Point
							) *
						20f
					)
					;
				#endregion
			}
			else if ( text.EndsWith ( Spire .Doc .Collections .ColumnCollection .b ( "" ,
				1
			)))
			{
				#region Statement
				text	=	text	.
					Replace ( Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						1
					) ,
					string	.
						Empty
					);
				// This branch does no UnitConverter step, so the number is treated as points
				// already: "12.34" gives 12.34 × 20 = 246.8, which truncates to 246.
				return
					( int )
					( float	.
						Parse ( text ,
							NumberStyles	.
								Float ,
							CultureInfo	.
								InvariantCulture
						) *
						20f
					)
					;
				#endregion
			}
			else if ( text.EndsWith ( Spire .Doc .Collections .ColumnCollection .b ( "" ,
				2
			)))
			{
				#region Statement
				text	=	text	.
					Replace ( Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						2
					) ,
					string	.
						Empty
					);
				value	=	float	.
					Parse ( text ,
					NumberStyles	.
						Float ,
					CultureInfo	.
						InvariantCulture
					);
				return
					( int )
					(	( float )
						UnitConverter	.
							ᜁ ( )	.
							ᜀ ( ( double )
							value ,
							PrintUnits	.
								Centimeter ,
							PrintUnits	.
								Point
							) *
						20f
					)
					;
				#endregion
			}
			else if ( text.EndsWith ( Spire .Doc .Collections .ColumnCollection .b ( "" ,
				9
			)))
			{
				#region Statement
				text	=	text	.
					Replace ( Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						9
					) ,
					string	.
						Empty
					);
				value	=	float	.
					Parse ( text ,
					NumberStyles	.
						Float ,
					CultureInfo	.
						InvariantCulture
					);
				return
					( int )
					(	( float )
						UnitConverter	.
							ᜁ ( )	.
							ᜀ ( ( double )
							value ,
							PrintUnits	.
								Millimeter ,
							PrintUnits	.
								Point
							) *
						20f
					)
					;
				#endregion
			}
			else
			{
				#region Statement
				// With no recognised suffix the number is returned unscaled, as if it were already
				// twips: "300.7" becomes 300.
				return
					( int )
					( float	.
						Parse ( text ,
							NumberStyles	.
								Float ,
							CultureInfo	.
								InvariantCulture
						)
					)
					;
				#endregion
			}
		}
		/// <summary>
		/// Each matched case sets exactly one Format member and returns at once. A null name, or a
		/// name missing from the table, falls through to the DocxStyleProps append at the end, so
		/// unrecognised properties are kept rather than dropped.
		/// </summary>
		void ApplyTextBoxProperty (  Spire .Doc .
			Fields .
			TextBox textBox ,
			string name ,
			string value)
		{
			int
				orderIndex
				, rotation , index;
			string
				key
				;
			TextBoxFormat
				format
				;
			if ( ( key	=	name )	!=	null)
			{
				// The table is built on the first call only and stored in LookupTables.pbt, so
				// later calls and other instances reuse it. Its 22 entries carry indices 0 to 21,
				// one for each switch case below.
				if (
				LookupTables	.
				pbt	==	null)
				{
					#region Statement
					Dictionary<string,
						int>
						id
						;
					// The capacity of 22 matches the number of entries added, so the dictionary
					// does not need to grow.
					id	=
						new	Dictionary<string,
							int>	(
							22
						);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						0
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						1
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						2
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						3
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						4
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						5
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						6
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						7
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						8
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						9
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						10
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						11
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						12
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						13
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						14
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						15
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						16
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						17
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						18
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						19
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						20
					);
					id	.
						Add ( Spire	.
							Doc .
							Collections .
							ColumnCollection .
							b ( "" ,
							0
						) ,
						21
					);
					// The table is published only after every entry has been added.
					LookupTables	.
						pbt	=
						id
						;
					#endregion
				}
				// TryGetValue leaves index unset and returns false for an unknown name, which then
				// reaches the fallback append instead of throwing.
				if (
				LookupTables	.
				pbt	.
				TryGetValue ( key ,
				out index))
				{
					#region Statement
					switch ( index )
					{
						case 0	:
						#region Statement
							textBox	.
								Format	.
								HorizontalPosition	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 1	:
						#region Statement
							textBox	.
								Format	.
								VerticalPosition	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 2	:
						#region Statement
							textBox	.
								Format	.
								Width	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 3	:
						#region Statement
							textBox	.
								Format	.
								Height	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 4	:
						#region Statement
							// The value must be a plain integer under NumberStyles.Integer; text
							// such as "1.5" throws FormatException.
							orderIndex	=
								int	.
								Parse ( value ,
								NumberStyles	.
									Integer ,
								CultureInfo	.
									InvariantCulture
								);
							#endregion
							#region Statement
							textBox	.
								Format	.
								OrderIndex	=
								( long )
								orderIndex
								;
							#endregion
							#region Statement
							format	=
								textBox	.
								Format
								;
							// A zero or negative order index places the box below the text with
							// Behind wrapping, and a positive one uses InFrontOfText: -251 gives
							// Behind, and 3 gives InFrontOfText.
							format	.
								IsBelowText	=
								orderIndex	<=	0;
							#endregion
							if ( textBox	.
								Format	.
								IsBelowText)
							{
								textBox	.
									Format	.
									TextWrappingStyle	=
									TextWrappingStyle	.
									Behind
									;
								return;
							}
							textBox	.
								Format	.
								TextWrappingStyle	=
								TextWrappingStyle	.
								InFrontOfText
								;
							return;
						case 5	:
						#region Statement
							textBox	.
								Format	.
								HorizontalAlignment	=
								ParseHorizontalAlignment ( value)
								;
							#endregion
							return;
						case 6	:
						#region Statement
							textBox	.
								Format	.
								VerticalAlignment	=
								ParseVerticalAlignment ( value)
								;
							#endregion
							return;
						case 7	:
						#region Statement
							textBox	.
								Format	.
								VerticalOrigin	=
								ParseVerticalOrigin ( value)
								;
							#endregion
							return;
						case 8	:
						#region Statement
							textBox	.
								Format	.
								HorizontalOrigin	=
								ParseHorizontalOrigin ( value)
								;
							#endregion
							return;
						case 9	:
						#region Statement
							// The percent cases divide the ParseLength2 result by 10, so a parsed
							// 500 stores 50.
							textBox	.
								Format	.
								LeftPercent	=
								ParseLength2 ( value)	/
								10f
								;
							#endregion
							return;
						case 10	:
						#region Statement
							textBox	.
								Format	.
								TopPercent	=
								ParseLength2 ( value)	/
								10f
								;
							#endregion
							return;
						case 11	:
						#region Statement
							textBox	.
								Format	.
								WidthPercent	=
								ParseLength2 ( value)	/
								10f
								;
							#endregion
							return;
						case 12	:
						#region Statement
							textBox	.
								Format	.
								HeightPercent	=
								ParseLength2 ( value)	/
								10f
								;
							#endregion
							return;
						case 13	:
						#region Statement
							// The relative width is parsed with the horizontal-origin parser, and
							// the relative height in the next case with the vertical-origin
							// parser.
							textBox	.
								Format	.
								RelationWidth	=
								ParseHorizontalOrigin ( value)
								;
							#endregion
							return;
						case 14	:
						#region Statement
							textBox	.
								Format	.
								RelationHeight	=
								ParseVerticalOrigin ( value)
								;
							#endregion
							return;
						case 15	:
						#region Statement
							// The anchor uses ParseVerticalAlignment2, which yields None for null
							// or unmatched text.
							textBox	.
								Format	.
								TextAnchor	=
								ParseVerticalAlignment2 ( value)
								;
							#endregion
							return;
						case 16	:
						#region Statement
							// Math.Round uses round-half-to-even by default, so 44.5 becomes 44
							// and 45.5 becomes 46 before the sign check.
							rotation	=
								( int )
								Math	.
								Round (
								ParseLength2 ( value)
								)
								;
							#endregion
							#region Statement
							if ( rotation	>=
								0)
							{
								#region Statement
								textBox	.
									Format	.
									Rotation	=
									( float )
									rotation
									;
								#endregion
								return;
							}
							#endregion
							#region Statement
							// A negative angle is shifted by one turn: -90 is stored as 270. Only
							// one 360 is added, so -450 stays at -90.
							textBox	.
								Format	.
								Rotation	=
								( float )
								(
								360	+
								rotation
								)
								;
							#endregion
							return;
						case 17	:
						#region Statement
							// The four wrap distances, in this case and the next three, store
							// ParseLength2 results unchanged.
							textBox	.
								Format	.
								WrapDistanceLeft	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 18	:
						#region Statement
							textBox	.
								Format	.
								WrapDistanceRight	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 19	:
						#region Statement
							textBox	.
								Format	.
								WrapDistanceTop	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 20	:
						#region Statement
							textBox	.
								Format	.
								WrapDistanceBottom	=
								ParseLength2 ( value)
								;
							#endregion
							return;
						case 21	:
						#region Statement
							textBox	.
								Format	.
								TextBoxWrapMode	=
								ParseWrapMode ( value)
								;
							#endregion
							return;
					}
					#endregion
				}
			}
			#region Statement
			// The fallback stores name, a separator string from ColumnCollection.b and value as a
			// single string. A null name concatenates as empty, leaving only the separator and
			// value.
			textBox	.
				Format	.
				DocxStyleProps	.
				Add ( name	+
					Spire	.
						Doc .
						Collections .
						ColumnCollection .
						b ( "" ,
						0
					) +
					value
				);
			#endregion
		}
		/// <summary>
		/// A null input returns None. Otherwise the comparisons run in order with case-sensitive
		/// ordinal ==, the first equal string decides the result, and text matching none of them
		/// returns None.
		/// </summary>
		ShapeVerticalAlignment ParseVerticalAlignment2 ( string text)
		{
			string
				key
				;
			if ( ( key	=	text )	==	null)
			{
				return
					ShapeVerticalAlignment	.
					None
					;
			}
			if (
			key	==	Spire	.
				Doc .
				Collections .
				ColumnCollection .
				b ( "" ,
				14
			))
			{
				#region Statement
				return
					ShapeVerticalAlignment	.
					Center
					;
				#endregion
			}
			else if (
			key	==	Spire	.
				Doc .
				Collections .
				ColumnCollection .
				b ( "" ,
				14
			))
			{
				#region Statement
				return
					ShapeVerticalAlignment	.
					Top
					;
				#endregion
			}
			else if (
			key	==	Spire	.
				Doc .
				Collections .
				ColumnCollection .
				b ( "" ,
				14
			))
			{
				#region Statement
				return
					ShapeVerticalAlignment	.
					Bottom
					;
				#endregion
			}
			return
				ShapeVerticalAlignment	.
				None
				;
		}
		string[] SplitPair ( string text)
		{
			char[]
				separators
				;
			string[]
				parts
				;
			// Every occurrence of the string from ColumnCollection.b with argument 6 is removed
			// before splitting, and a null text throws NullReferenceException here.
			text	=	text	.
				Replace ( Spire	.
					Doc .
					Collections .
					ColumnCollection .
					b ( "" ,
					6
				) ,
				string	.
					Empty
				);
			separators	=
				new	char[
					1
				];
			separators	[
				0
			]	=
				':'
				;
			parts	=	text	.
				Split ( separators
				);
			// The pair is returned only when the text holds exactly one colon: "a:b" gives ["a",
			// "b"], ":b" gives ["", "b"], and both "a:b:c" and "ab" give null, so callers must
			// check for null.
			if ( parts	.
				Length	==
				2)
			{
				#region Statement
				return
					parts
					;
				#endregion
			}
			return
				null
				;
		}
		/// <summary>
		/// Only an exact match with the string from ColumnCollection.b with argument 9 yields None;
		/// every other value, null included, yields Square.
		/// </summary>
		TextBoxWrapMode ParseWrapMode ( string text)
		{
			string
				key
				;
			if ( ( key	=	text )	!=	null	&&
			key	==	Spire	.
				Doc .
				Collections .
				ColumnCollection .
				b ( "" ,
				9
			))
			{
				#region Statement
				return
					TextBoxWrapMode	.
					None
					;
				#endregion
			}
			return
				TextBoxWrapMode	.
				Square
				;
		}
		#endregion
	}
}
