using System;

/// <summary>
///		Base class for date-time values with a format string.
/// </summary>
internal abstract class FormattedDateTime
{
	/// <summary>
	/// Equality, ordering and hashing all use this alone; the format is ignored.
	/// </summary>
	private DateTime dateTime;
	private string format;

	public DateTime GetDateTime()
	{
		return dateTime;
	}

	public void SetDateTime( DateTime value )
	{
		dateTime = value;
	}

	public FormattedDateTime( DateTime value, string format )
	{
		dateTime = value;
		this.format = format;
	}

	/// <summary>
	/// An empty format makes DateTime.ToString use the general pattern of the current culture.
	/// </summary>
	public FormattedDateTime( DateTime value )
		: this( value, "" )
	{
	}

	/// <summary>
	/// Evaluates whether the left value differs from the right value.
	/// </summary>
	/// <param name="left"></param>
	/// <param name="right"></param>
	/// <returns></returns>
	public static bool operator !=( FormattedDateTime left, FormattedDateTime right )
	{
		return !( left == right );
	}

	/// <summary>
	/// Evaluates whether the left value is 
	/// less than the right value.
	/// </summary>
	/// <param name="left"></param>
	/// <param name="right"></param>
	/// <returns></returns>
	public static bool operator <( FormattedDateTime left, FormattedDateTime right )
	{
		// Any null operand makes the comparison false, so null neither precedes nor follows
		// anything.
		if ( left == null || right == null )
		{
			return false;
		}
		return left.dateTime < right.dateTime;
	}

	/// <summary>
	/// Evaluates whether the left value equals the right value.
	/// </summary>
	/// <param name="left"></param>
	/// <param name="right"></param>
	/// <returns></returns>
	public static bool operator ==( FormattedDateTime left, FormattedDateTime right )
	{
		// ReferenceEquals is used because == would call this operator again and recurse.
		if ( ReferenceEquals( left, null ) && ReferenceEquals( right, null ) )
		{
			return true;
		}
		if ( ReferenceEquals( left, null ) || ReferenceEquals( right, null ) )
		{
			return false;
		}
		return left.dateTime == right.dateTime;
	}

	/// <summary>
	/// Evaluates whether the left value is 
	/// greater than the right value.
	/// </summary>
	/// <param name="left"></param>
	/// <param name="right"></param>
	/// <returns></returns>
	public static bool operator >( FormattedDateTime left, FormattedDateTime right )
	{
		if ( left == null || right == null )
		{
			return false;
		}
		return left.dateTime > right.dateTime;
	}

	/// <summary>
	///		Evaluates whether the current value equals another value.
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public override bool Equals( object obj )
	{
		if ( obj == null )
		{
			return false;
		}
		FormattedDateTime other = obj as FormattedDateTime;
		if ( other != null )
		{
			// Equal instants compare equal whatever their format or subclass.
			return other.dateTime == dateTime;
		}
		return false;
	}

	/// <summary>
	/// Returns the hash code for this value.
	/// </summary>
	/// <returns></returns>
	public override int GetHashCode()
	{
		return this.dateTime.GetHashCode();
	}

	/// <summary>
	/// Converts the value of this object to its equivalent string 
	/// representation.
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		// With "yyyyMMdd", for example, 5 March 2024 prints as "20240305".
		return dateTime.ToString( format );
	}
}
