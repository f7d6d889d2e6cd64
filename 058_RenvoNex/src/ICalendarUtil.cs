using System;

#region ICalendarUtil
class ICalendarUtil
{

	/// <summary>
	/// Unfold the lines
	/// </summary>
	internal static string UnfoldLines(string text)
	{
		// Folded continuation lines start with a space, so line break plus space is removed; spaces
		// inside values are kept.
		text = text.Replace("\r\n ", string.Empty);
		text = text.Replace("\n ", string.Empty);
		text = text.Replace("\r\n", "\n");
		return text;
	}

	/// <summary>
	/// Turn each line break into CR LF
	/// </summary>
	internal static string ToCrLf(string str)
	{
		return str.Replace("\n", "\r\n");
	}

	/// <summary>
	/// Search the value by key
	/// </summary>
	internal static string GetParameterValue(string[] parameters, string key)
	{
		// Throws when a parameter has no "="; for "A=B=C" only "B" is returned.
		foreach( string parameter in parameters )
		{
			string[] pair = parameter.Split('=');
			if (string.Compare(pair[0], key, true) == 0)
				return pair[1];
		}
		return null;
	}

	/// <summary>
	/// Parse DateTime
	/// </summary>
	internal static DateTime ParseDateTime(string text)
	{
		// Accepts "yyyyMMdd" or "yyyyMMddTHHmmss", optionally ending in Z. For "20240315T093000"
		// the parsed text is "03-15-2024 09:30:00"; a date alone gets midnight. A trailing Z is
		// noted before it is dropped, so the result is marked as UTC.
		bool isUtc = text.EndsWith( "Z" );
		text = text.Replace( "Z", string.Empty );

		if( text.IndexOf( "T" ) == -1 )
		{
			text = String.Format( "{0}{1}", text, "T000000" );
		}

		string digits = text.Replace( "T", string.Empty );

		DateTime result;
		try
		{
			// Input shorter than 14 digits throws ArgumentOutOfRangeException, which is not caught
			// here.
			result = DateTime.Parse( String.Format( "{0}{1}{2}{3}{4}",
				digits.Substring( 4, 4 ).Insert( 2, "-" ), "-", digits.Substring( 0, 4 ), " ", digits.Substring( 8, 6 ).Insert( 4, ":" ).Insert( 2, ":" ) ), System.Globalization.CultureInfo.InvariantCulture,
				isUtc ? System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal : System.Globalization.DateTimeStyles.None );
		}
		catch( FormatException )
		{
			throw new System.Exception( string.Format( "The string of date does not correspond to iCalendar standard: '{0}'.", text ) );
		}

		return result;
	}
	
	/// <summary>
	/// Get the start date
	/// </summary>
	internal static string GetStartValue(string text)
	{
		// Takes the part after the first colon; a value that contains a further colon, or no colon
		// at all, gives an empty string.
		string[] arr = GetEventPropertyValue(text, "DTSTART").Split(':');

		if (arr.Length == 2)
        {
            return arr[1];
        }
        else
        {
			return string.Empty;
        }
	}

	/// <summary>
	/// Get the end date
	/// </summary>
	internal static string GetEndValue(string text)
	{
		string[] arr = GetEventPropertyValue(text, "DTEND").Split(':');

		if (arr.Length == 2)
        {
            return arr[1];
        }
        else
        {
            return string.Empty;
        }
	}

	/// <summary>
	/// Return the line that starts with the key
	/// </summary>
	internal static string GetPropertyValue(string text, string key)
	{
		int start, end;
		// Matches the key anywhere, not only at a line start, and returns that line without its
		// line break.
		start = text.IndexOf(key);

		if (start == -1)
        {
            return string.Empty;
        }

		// When the line is the last one, end becomes Length-1. A "\r" before the "\n" stays in the
		// result unless the text was unfolded first.
		end = text.IndexOf("\n", start) - 1;
		if (end < 0)
        {
            end = text.Length - 1;
        }

		return text.Substring(start, end - start + 1);
	}


	/// <summary>
	/// Return the line of the event that starts with the key
	/// </summary>
	internal static string GetEventPropertyValue(string text, string key)
	{
		int eventStart, start, end;
		eventStart = text.IndexOf("BEGIN:VEVENT");
		if (eventStart == -1)
        {
            return GetPropertyValue(text, key);
        }

		// The search starts at the first VEVENT only and is not bounded by its END line.
		start = text.IndexOf(key, eventStart);
		if (start == -1)
        {
            return string.Empty;
        }

		end = text.IndexOf("\n", start) - 1;
		if (end < 0)
			end = text.Length - 1;

		return text.Substring(start, end - start + 1);
	}


	public ICalendarUtil()
	{
	}
}
#endregion
