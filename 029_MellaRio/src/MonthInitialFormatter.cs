/*
 * Writes the one-letter initial of a date's month into formatted output. It first asks a locale
 * date formatter, built with an empty format, for text and keeps only its first character. Only
 * when that gives nothing does it fall back to fixed English month initials.
 */
using System;
using System.Text;

internal partial class MonthInitialFormatter : ISegment
{
	private LocaleDateFormatter m_dateConvertor;

	internal MonthInitialFormatter( ColorTagParser fontParser, string format, string formatText )
		: base( fontParser, format, formatText )
	{
		m_dateConvertor = new LocaleDateFormatter( fontParser, "", false );
	}

	protected override void  AppendValue(FormatContext2 context, DateTime dateTime, double doubleValue, StringBuilder stringBuilder)
	{
		StyledText text = m_dateConvertor.FormatValue( context, dateTime, doubleValue, false );
		char[] symbol = text.Chars();
		// A null or empty result falls through to the switch, so a letter is written even when the
		// formatter produces no text.
		if ( symbol != null && symbol.Length > 0 )
		{
			stringBuilder.Append( symbol[0] );
			return;
		}
		// Month is 1 to 12 for any DateTime, so each date appends exactly one letter. For example,
		// 15 March gives 'M', the same letter as May.
		switch ( dateTime.Month )
		{
			case 1:
				{
					stringBuilder.Append( 'J' );
					break;
				}
			case 2:
				{
					stringBuilder.Append( 'F' );
					break;
				}
			case 3:
				{
					stringBuilder.Append( 'M' );
					break;
				}
			case 4:
				{
					stringBuilder.Append( 'A' );
					break;
				}
			case 5:
				{
					stringBuilder.Append( 'M' );
					break;
				}
			case 6:
				{
					stringBuilder.Append( 'J' );
					break;
				}
			case 7:
				{
					stringBuilder.Append( 'J' );
					break;
				}
			case 8:
				{
					stringBuilder.Append( 'A' );
					break;
				}
			case 9:
				{
					stringBuilder.Append( 'S' );
					break;
				}
			case 10:
				{
					stringBuilder.Append( 'O' );
					break;
				}
			case 11:
				{
					stringBuilder.Append( 'N' );
					break;
				}
			case 12:
				{
					stringBuilder.Append( 'D' );
					break;
				}
		}
	}
}
