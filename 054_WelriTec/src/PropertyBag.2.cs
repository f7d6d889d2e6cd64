/*
 * Holds named ConfigValue entries in a sorted ValueTable keyed by lower-cased names, so lookups
 * ignore case. Entries come from typed setters, from another bag, or from a text of "key:value"
 * pairs split on ';'. Serialize writes a filtered copy of the map: a group of four part keys is
 * merged with, or folded into, a combined key before each entry is written through
 * ConfigValue.WriteTo. The stored map itself is never changed by serializing.
 */
using System;
using System.Text;
using System.Collections;

internal class PropertyBag
{
	private const Int32	sprPTInt16      = 0;
	private const Int32	sprPTInt32      = 1;
	private const Int32	sprPTString     = 2;
	private const Int32	sprPTPoint      = 3;
	
	/// <summary>
	/// Every access lower-cases the key first, so "Width" and "width" name the same entry.
	/// </summary>
	private readonly ValueTable uttSORTED_PROPERTY_MAP	= new ValueTable();

	private static readonly char[] uttSplitChars			= new Char[] { ' ', '\r', '\n', '\t', '\f' };

	internal PropertyBag() { }
	internal PropertyBag( String value ) { LoadEntries( value ); }

	internal void LoadEntries( String arguments )
	{
		String[]	propertiesString;

		// For example "Width : 10 ;Name:x" gives the pieces "Width : 10 " and "Name:x", stored as
		// "width" and "name" once trimmed.
		propertiesString = arguments.Split( ';' );
		foreach( String propString in propertiesString )
		{
			mttSetSerializedValue( propString );
		}
	}

	internal void CopyFrom( PropertyBag bag )
	{
		Int32	size;

		size = bag.GetCount();
		// Entries are copied from the last index to the first; SetValue replaces any entry with
		// the same lower-cased key.
		for( Int32 i = size - 1; i >= 0; i-- )
		{
			this.SetValue( bag.GetKeyAt( i ), bag.GetValueAt( i ) );
		}
	}

	internal void SetEncoded( String key, String value )
	{
		// Values that StringUtil.HasValue rejects are skipped, so an existing entry for the key
		// stays unchanged.
		if( StringUtil.HasValue( value ) )
		{
			this.SetValue( key, ConfigValue.FromEncoded( value ) );
		}
	}

	internal void SetText( String key, String value )
	{
		if( StringUtil.HasValue( value ) )
		{
			this.SetValue( key, ConfigValue.FromText( value ) );
		}
	}

	internal void SetNumber( String key, Double value )
	{
		this.SetValue( key, ConfigValue.FromNumber( value ) );
	}

	internal void SetNumeric( String key, Double value )
	{
		this.SetValue( key, ConfigValue.Create( value ) );
	}

	internal String GetText( String key )
	{
		ConfigValue	property;

		property = this.GetValue( key );
		// A missing key yields String.Empty rather than null.
		return (property == null) ? String.Empty : property.ToText();
	}

	internal String Serialize( Boolean includeName )
	{
		// An empty map returns early, before the filtered copy is built.
		if( uttSORTED_PROPERTY_MAP.Count == 0 )
		{
			return "";
		}

		StringBuilder	sb;

		sb = new StringBuilder();
		Serialize( sb, includeName );
		return sb.ToString();
	}

	private void Serialize( StringBuilder sb, Boolean includeName )
	{
		IEnumerator	enumerator;
		IDisposable	disposable;
		Boolean		firstProperty;
		SortedList	sortedList;

		if( uttSORTED_PROPERTY_MAP.Count == 0 )
		{
			return;
		}

		// With includeName true the entries are enumerated in KeyComparer order; otherwise in the
		// copied table's own order.
		sortedList    = mttFilterOutNotSerializable( includeName );
		firstProperty = true;
		enumerator    = sortedList.GetEnumerator();
		try
		{
			while( enumerator.MoveNext() )
			{
				DictionaryEntry	entry;

				entry = (DictionaryEntry)enumerator.Current;
				if( firstProperty )
				{
					firstProperty = false;
				}
				else
				{
					sb.Append( "" );
				}
				uttSerializeProperty( (String)entry.Key, (ConfigValue)entry.Value, sb );
			}
		}
		finally
		{
			disposable = enumerator as IDisposable;
			if( disposable != null )
			{
				disposable.Dispose();
			}
		}
	}

	internal String GetKeyAt( Int32 index )
	{
		return (String)uttSORTED_PROPERTY_MAP.GetKey( index );
	}

	internal void Remove2( String key )
	{
		uttSORTED_PROPERTY_MAP.Remove( key.ToLower() );
	}

	/// <summary>
	/// Only the first colon splits the text, so "a:b:c" stores key "a" with value "b:c". Text with
	/// no colon, or an empty key or value after trimming, is ignored.
	/// </summary>
	private void mttSetSerializedValue( String propertyString )
	{
		Int32	colonIndex;
		Int32	start;
		Int32	length;
		String	key;
		String	value;

		colonIndex = propertyString.IndexOf( ':' );
		if( colonIndex < 0 )
		{
			return;
		}
		start  = colonIndex;
		key    = uttTrim( propertyString.Substring( 0, start ) );
		start += 1;
		length = propertyString.Length - start;
		value  = uttTrim( propertyString.Substring( start, length ) );
		if( StringUtil.HasValue( key ) && StringUtil.HasValue( value ) )
		{
			this.SetValue( key, ConfigValue.Create( key, value ) );
		}
	}

	private static String uttTrim( String s )
	{
		return s.Trim( uttSplitChars );
	}

	private static void uttSerializeProperty( String key, ConfigValue property, StringBuilder sb )
	{
		sb.Append( key );
		sb.Append( "" );
		property.WriteTo( sb );
	}

	/// <summary>
	/// Works on a copy, so removing or merging part keys here never alters the stored map. If none
	/// of the part keys are present, the copy is returned as is.
	/// </summary>
	private SortedList mttFilterOutNotSerializable( Boolean includeName )
	{
		String[]		propertiesToRemove;
		Int32			propertiesSize;
		ValueTable		tempSortedPropertyMap;
		PropertyList	parts;
		ConfigValue		combined;
		IDisposable		disposable;
		System.Collections.DictionaryEntry enumItem;

		propertiesToRemove = new String[]
		{
			"",
			"",
			"",
			""
		};

		tempSortedPropertyMap = new ValueTable( true );
		IDictionaryEnumerator iter = uttSORTED_PROPERTY_MAP.GetEnumerator();
		try
		{
			while( iter.MoveNext() )
			{
				enumItem = (DictionaryEntry)iter.Current;
				tempSortedPropertyMap.Add( enumItem.Key, enumItem.Value );
			}
		}
		finally
		{
			disposable = iter as IDisposable;
			if( disposable != null )
			{
				disposable.Dispose();
			}
		}

		parts          = new PropertyList();
		// parts gets one slot per entry in propertiesToRemove, null where that key is absent, so
		// slot i lines up with propertiesToRemove[i].
		propertiesSize = mttCollectParts( propertiesToRemove, tempSortedPropertyMap, parts );

		if( propertiesSize != 0 )
		{
			combined = tempSortedPropertyMap[ "" ] as ConfigValue;
			if( combined == null )
			{
				// Without a combined entry, the parts are merged only when all four are present; a
				// partial set is left as separate entries.
				if( propertiesSize == propertiesToRemove.Length )
				{
					tempSortedPropertyMap.Add( "", ConfigValue.Create( parts ) );
					for( Int32 i = 0; i < propertiesToRemove.Length; i++ )
					{
						tempSortedPropertyMap.Remove( propertiesToRemove[ i ] );
					}
				}
			}
			else
			{
				// With a combined entry, each present part replaces its own key, and each missing
				// slot is filled from the combined value, which is then rebuilt from all four
				// slots.
				for( Int32 i = 0; i < parts.Count; i++ )
				{
					if( parts.GetAt( i ) != null )
					{
						tempSortedPropertyMap.Remove( propertiesToRemove[ i ] );
					}
					else
					{
						parts.SetAt( i, mttSelectPart( combined, i ) );
					}
				}
				tempSortedPropertyMap[ "" ] = ConfigValue.Create( parts );
			}
		}

		if( includeName )
		{
			// This branch relies on ValueTable being a SortedList, since the copy is returned
			// directly otherwise.
			return new SortedList( tempSortedPropertyMap, new KeyComparer() );
		}
		return tempSortedPropertyMap;
	}

	/// <summary>
	/// Returns how many of the keys were found, from 0 to the length of propertiesToRemove.
	/// </summary>
	private static Int32 mttCollectParts( String[] propertiesToRemove, ValueTable unsortedPropertyMap, PropertyList parts )
	{
		int size = 0;
		ConfigValue tempMeta;
		foreach( String key in propertiesToRemove )
		{
			tempMeta = unsortedPropertyMap[ key ] as ConfigValue;
			parts.Add( tempMeta );
			if( tempMeta != null )
			{
				size++;
			}
		}
		return size;
	}

	/// <summary>
	/// A non-list value fills every slot, and a one-element list repeats its only element. With
	/// three elements slot 3 reuses element 1; with two, slot 2 reuses element 0; four elements map
	/// one to one.
	/// </summary>
	private static ConfigValue mttSelectPart( ConfigValue boo, Int32 page )
	{
		PropertyList tempList;

		tempList = boo.GetList();
		if( tempList == null )
		{
			return boo;
		}

		if( tempList.Count == 1 )
		{
			return tempList.GetAt( 0 );
		}

		switch( page )
		{
		case 0:
			return tempList.GetAt( 0 );

		case 1:
			return tempList.GetAt( 1 );

		case 2:
			return ( tempList.Count == 2 ) ? tempList.GetAt( 0 ) : tempList.GetAt( 2 );

		case 3:
			return ( tempList.Count == 3 ) ? tempList.GetAt( 1 ) : tempList.GetAt( 3 );

		default:
			return null;
		}
	}

	#region ND
	internal ConfigValue GetValue( String key )
	{
		// A missing key yields null through the cast, which GetText turns into an empty string.
		return (ConfigValue)uttSORTED_PROPERTY_MAP[ key.ToLower() ];
	}

	internal void SetValue( String key, ConfigValue value )
	{
		uttSORTED_PROPERTY_MAP[ key.ToLower() ] = value;
	}

	internal ConfigValue GetValueAt( Int32 index )
	{
		return (ConfigValue)uttSORTED_PROPERTY_MAP.GetByIndex( index );
	}

	internal Int32 GetCount()
	{
		return uttSORTED_PROPERTY_MAP.Count;
	}
	#endregion
}
