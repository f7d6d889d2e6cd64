/*
 * Holds a form field's settings in the key-value attribute store inherited from FormatBase,
 * mapping each property to a fixed integer key between 21000 and 21170. Each string setter rejects
 * null and clips the value to a set length before storing it. GetDefValue supplies a fallback per
 * key, and the static constructor builds a shared default instance seeded with the same values.
 * Only the field kind is kept outside the attribute store, in a plain field.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;


internal class FormFieldProperties : FormatBase
{
	internal const int DefaultMaxLength = 20;
	internal const int MaxTextLength = 255;
	internal const int MaxCodeLength = 64;
	internal const int MaxMacroLength = 138;
	internal const int MaxNameLength = 255;
	internal const int MaxHelpLength = 32;
	protected FormFieldType FieldType;
	private static readonly FormFieldProperties DefaultInstance;
	/// <summary>
	/// Each listed key maps to a fixed fallback, and any key not listed returns null. Keys 21111
	/// and 21131 have entries here but no property in this class reads them, and the static
	/// constructor does not seed them.
	/// </summary>
	protected override object GetDefValue( int key)
	{
		switch ( key )
		{
			case 21000:
			{
				return false;

			}
			case 21010:
			{
				return false;

			}
			case 21020:
			{
				return false;

			}
			case 21030:
			{
				return 20;

			}
			case 21040:
			{
				return true;

			}
			case 21050:
			{
				return 0;

			}
			case 21060:
			{
				return null;

			}
			case 21070:
			{
				return 0;

			}
			case 21080:
			{
				return true;

			}
			case 21090:
			{
				return "";

			}
			case 21100:
			{
				return "";

			}
			case 21110:
			{
				return "";

			}
			case 21111:
			{
				return null;

			}
			case 21112:
			{
				return false;

			}
			case 21120:
			{
				return "";

			}
			case 21130:
			{
				return "";

			}
			case 21131:
			{
				return null;

			}
			case 21132:
			{
				return false;

			}
			case 21140:
			{
				return "";

			}
			case 21150:
			{
				return "";

			}
			case 21160:
			{
				return 0;

			}
			case 21170:
			{
				return TextFormFieldType.RegularText;

			}
		}
		return null;
	}

	internal string Label
	{
		get
		{
			return ( string )bou( 21120 );
		}
		// Null throws before anything is stored, and a longer label is cut to its first 20
		// characters, so a 25-character label loses its last 5.
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 14 ) );
			SetAttr( 21120, Truncate( value, 20 ) );
		}
	}
	internal bool Editable
	{
		get
		{
			return ( bool )bou( 21080 );
		}
		set
		{
			SetAttr( 21080, value );
		}
	}
	internal bool Enabled
	{
		get
		{
			return ( bool )bou( 21000 );
		}
		set
		{
			SetAttr( 21000, value );
		}
	}
	internal string HelpText
	{
		get
		{
			return ( string )bou( 21090 );
		}
		// Help text is clipped to 32 characters, the same limit as MaxHelpLength and StatusText.
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 16 ) );
			SetAttr( 21090, Truncate( value, 32 ) );
		}
	}
	internal string StatusText
	{
		get
		{
			return ( string )bou( 21100 );
		}
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 16 ) );
			SetAttr( 21100, Truncate( value, 32 ) );
		}
	}
	internal bool ClearOnExit
	{
		get
		{
			return ( bool )bou( 21112 );
		}
		set
		{
			SetAttr( 21112, value );
		}
	}
	internal string DefaultText
	{
		get
		{
			return ( string )bou( 21110 );
		}
		// DefaultText keeps up to 255 characters, matching MaxTextLength.
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 16 ) );
			SetAttr( 21110, Truncate( value, 255 ) );
		}
	}
	internal bool ProtectedFromEdit
	{
		get
		{
			return ( bool )bou( 21132 );
		}
		set
		{
			SetAttr( 21132, value );
		}
	}
	internal string EntryMacro
	{
		get
		{
			return ( string )bou( 21130 );
		}
		// The entry macro is clipped to 138 characters, while ExitMacro below allows 255.
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 12 ) );
			SetAttr( 21130, Truncate( value, 138 ) );
		}
	}
	internal int Width
	{
		get
		{
			return ( int )bou( 21160 );
		}
		set
		{
			SetAttr( 21160, value );
		}
	}
	internal TextFormFieldType TextType
	{
		get
		{
			return ( TextFormFieldType )bou( 21170 );
		}
		set
		{
			SetAttr( 21170, value );
		}
	}
	internal string ExitMacro
	{
		get
		{
			return ( string )bou( 21140 );
		}
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 1 ) );
			SetAttr( 21140, Truncate( value, 255 ) );
		}
	}
	internal string FormatText
	{
		get
		{
			return ( string )bou( 21150 );
		}
		// The format string is clipped to 64 characters, the value of MaxCodeLength.
		set
		{
			CommonHelper.ThrowIfNull( value, BookmarkStart.b( "", 19 ) );
			SetAttr( 21150, Truncate( value, 64 ) );
		}
	}
	internal bool Checked
	{
		get
		{
			return ( bool )bou( 21040 );
		}
		set
		{
			SetAttr( 21040, value );
		}
	}
	internal int MaxLength
	{
		get
		{
			return ( int )bou( 21030 );
		}
		set
		{
			SetAttr( 21030, value );
		}
	}
	internal bool Required
	{
		get
		{
			return ( bool )bou( 21020 );
		}
		set
		{
			SetAttr( 21020, value );
		}
	}
	internal bool Locked
	{
		get
		{
			return ( bool )bou( 21010 );
		}
		set
		{
			SetAttr( 21010, value );
		}
	}
	/// <summary>
	/// Tests key 21010 through dwh rather than reading the stored Locked value; HasResultIndex does
	/// the same for key 21070.
	/// </summary>
	internal bool IsLockedSet
	{
		get
		{
			return dwh( 21010 );
		}
	}
	internal int SelectedIndex
	{
		get
		{
			return ( int )bou( 21050 );
		}
		set
		{
			SetAttr( 21050, value );
		}
	}
	internal int ResultIndex
	{
		get
		{
			return ( int )bou( 21070 );
		}
		set
		{
			SetAttr( 21070, value );
		}
	}
	internal bool HasResultIndex
	{
		get
		{
			return dwh( 21070 );
		}
	}
	internal DropDownCollection DropDownItems
	{
		get
		{
			// The collection is created lazily and stored under 21060, so later reads return that
			// same instance instead of a fresh one.
			DropDownCollection collection = ( DropDownCollection )bou( 21060 );
			if ( collection == null )
			{
				collection = new DropDownCollection( new Document() );
				SetAttr( 21060, collection );
			}
			return collection;
		}
	}
	/// <summary>
	/// Unlike the other properties, this value lives in the FieldType field and has no attribute
	/// key or default in GetDefValue.
	/// </summary>
	internal FormFieldType FieldKind
	{
		get
		{
			return FieldType;
		}
		set
		{
			FieldType = value;
		}
	}
	/// <summary>
	/// Method cut string length
	/// </summary>
	/// <param name="str">string will be cut length</param>
	/// <param name="length">length cutted</param>
	private static string Truncate( string str, int length )
	{
		// Strings at or under the limit come back unchanged; "abcdef" with length 4 gives "abcd".
		// A null string is not checked here, so callers do the null check first.
		if ( str.Length > length )
			return str.Substring( 0, length );
		return str;
	}
	/// <summary>
	/// Seeds the shared instance with the same values GetDefValue returns, for every key except
	/// 21111 and 21131.
	/// </summary>
	static FormFieldProperties()
	{
		DefaultInstance = new FormFieldProperties();
		DefaultInstance.SetAttr( 21000, false );
		DefaultInstance.SetAttr( 21010, false );
		DefaultInstance.SetAttr( 21020, false );
		DefaultInstance.SetAttr( 21030, 20 );
		DefaultInstance.SetAttr( 21040, true );
		DefaultInstance.SetAttr( 21050, 0 );
		// Storing null here means a DropDownItems read on this instance creates a collection at
		// that point.
		DefaultInstance.SetAttr( 21060, null );
		DefaultInstance.SetAttr( 21070, 0 );
		DefaultInstance.SetAttr( 21080, true );
		DefaultInstance.SetAttr( 21090, "" );
		DefaultInstance.SetAttr( 21100, "" );
		DefaultInstance.SetAttr( 21110, "" );
		DefaultInstance.SetAttr( 21112, false );
		DefaultInstance.SetAttr( 21120, "" );
		DefaultInstance.SetAttr( 21130, "" );
		DefaultInstance.SetAttr( 21132, false );
		DefaultInstance.SetAttr( 21140, "" );
		DefaultInstance.SetAttr( 21150, "" );
		DefaultInstance.SetAttr( 21160, 0 );
		DefaultInstance.SetAttr( 21170, TextFormFieldType.RegularText );
	}
}
