using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
///     Represents a collection of Calendar properties.
/// </summary>
internal class PropertyList : ArrayList
{
	#region Constructors

	/// <summary>
	///     Initializes a new instance of the <see cref="PropertyList" />
	///     class.
	/// </summary>
	public PropertyList()
	{
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="PropertyList" />
	///     class.
	/// </summary>
	/// <param name="capacity">The initial capacity of this list.</param>
	public PropertyList( int capacity )
		: base( capacity )
	{
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="PropertyList" />
	///     class.
	/// </summary>
	/// <param name="propertyList">A list of properties to copy into this collection.</param>
	public PropertyList( PropertyList propertyList )
	{
		// Each property is copied, so edits to this list never reach the source list.
		IEnumerator a = propertyList.GetEnumerator();
		while ( true )
		{
			if ( !a.MoveNext() )
			{
				break;
			}
			CalendarProperty b = ( CalendarProperty ) a.Current;
			AddProperty( b.Copy() );
		}
	}

	#endregion

	#region Overrides
	/// <summary>
	///     Converts this <see cref="PropertyList" /> to its .ics
	///     representation.
	/// </summary>
	/// <returns>A string containing the .ics representation of this object.</returns>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		IEnumerator enumerator = this.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			builder.Append( enumerator.Current.ToString() );
		}
		return builder.ToString();
	}

	#endregion

	#region Methods

	/// <summary>
	///     Searches for a property with the specified name, ignoring case.
	/// </summary>
	/// <param name="name">The name of the property to locate.</param>
	/// <returns>The first matching property, or null.</returns>
	public CalendarProperty FindByName( string name )
	{
		IEnumerator enumerator = this.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			CalendarProperty property = ( CalendarProperty ) enumerator.Current;
			// Case-insensitive match; the first property in list order wins.
			if ( string.Compare( property.GetName(), name, true ) == 0 )
			{
				return property;
			}
		}
		return null;
	}

	/// <summary>
	///     Returns all properties with the specified name, ignoring case.
	/// </summary>
	/// <param name="name">The name of the properties to locate.</param>
	/// <returns>A new list with the matching properties.</returns>
	public PropertyList FilterByName( string name )
	{
		PropertyList result = new PropertyList();
		IEnumerator enumerator = this.GetEnumerator();
		while ( enumerator.MoveNext() )
		{
			CalendarProperty property = ( CalendarProperty ) enumerator.Current;
			if ( string.Compare( property.GetName(), name, true ) == 0 )
			{
				// The same instances are added, not copies, so changes show in both lists.
				result.AddProperty( property );
			}
		}
		return result;
	}

	/// <summary>
	///     Adds a Calendar Property to this collection.
	/// </summary>
	/// <param name="item">The item to add to this collection.</param>
	public bool AddProperty( CalendarProperty item )
	{
		// ArrayList.Add returns the new index, which is never negative, so this is always true.
		return base.Add(item) >= 0;
	}

	/// <summary>
	///     Adds a Calendar Property to this collection.
	/// </summary>
	/// <param name="value">The item to add to this collection.</param>
	public override int Add( object value )
	{
		// Casting rejects anything that is not a CalendarProperty with an InvalidCastException.
		return base.Add( ( CalendarProperty ) value );
	}

	/// <summary>
	///     Removes the first property with the specified name from this list.
	/// </summary>
	/// <param name="name">The name of the property to remove.</param>
	/// <returns>The removed property, or null.</returns>
	public CalendarProperty RemoveByName( string name )
	{
		int index = -1;
		CalendarProperty found = null;
		for ( int i = 0; i < Count; i ++ )
		{
			CalendarProperty property = ( CalendarProperty ) this [ i ];
			// Unlike the finders this match is case-sensitive, so "uid" will not remove a "UID"
			// property.
			if ( property.GetName() == name )
			{
				found = property;
				index = i;
				break;
			}
		}
		if ( index > -1 )
		{
			RemoveAt( index );
		}
		return found;
	}

	#endregion

	#region Static Methods
	/// <summary>
	///     Creates a new <see cref="PropertyList" /> from
	///     the specified <see langword="string" /> array.
	/// </summary>
	/// <param name="lines">The array to parse.</param>
	/// <returns>A property list of all the property items in the given list of strings.</returns>
	internal static PropertyList Parse( string[] lines )
	{
		PropertyList list = new PropertyList();
		CalendarPropertyFactory factory = CalendarPropertyFactory.GetInstance();
		foreach ( string line in lines )
		{
			// Blank lines are skipped instead of creating empty properties.
			if ( string.IsNullOrEmpty( line ) )
			{
				continue;
			}
			int mailtoIndex = 0;
			// Only ORGANIZER lines with parameters can have a "mailto:" inside a parameter, such
			// as a SENT-BY value, before the real separator.
			if ( line.StartsWith( "ORGANIZER;" ) )
			{
				mailtoIndex = line.IndexOf( "mailto:", StringComparison.OrdinalIgnoreCase );
			}
			int separator = line.IndexOf( ':' );
			// When the first colon belongs to that "mailto:", the value separator is the next
			// colon.
			if ( mailtoIndex > 0 && mailtoIndex + "mailto:".IndexOf( ':' ) == separator )
			{
				separator = line.IndexOf( ':', separator + 1 );
			}
			// A line with no colon, or one that starts with a colon, has no name and is dropped.
			if ( separator <= 0 )
			{
				continue;
			}
			// Splits on semicolons not preceded by a backslash, so "ATTENDEE;ROLE=X" gives a name
			// and one parameter.
			ArrayList parts = new ArrayList( Regex.Split( line.Substring( 0, separator ), "(?<!\\\\);" ) );
			string name = ( string ) parts [ 0 ];
			parts.RemoveAt( 0 );
			NamedNodeList parameters = NamedNodeList.Parse( ( string[] ) parts.ToArray( typeof( string ) ) );
			separator ++;
			// A colon at the end of a line gives an empty value, not an out-of-range error.
			string value = separator < line.Length ? line.Substring( separator ) : string.Empty;
			list.AddProperty( factory.CreateProperty( name, parameters, value ) );
		}
		return list;
	}

	#endregion
}
