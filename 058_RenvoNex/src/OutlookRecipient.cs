using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal partial class OutlookRecipient : CodePageStore, IOutlookRecipient
{
	#region DisplayName Property
	string IOutlookRecipient.DisplayName
	{
		get { return ReadTextByKey( ConstantTable.DisplayName ); }
		set
		{
			PropertyValue prop = null;
			if ( value == null )
				value = string.Empty;
			// An empty display name falls back to the email address, so the name is never stored
			// empty while an address exists.
			if ( value == string.Empty )
				value = ( (IOutlookRecipient) this ).EmailAddress;
			// When attached to a message, the message's Unicode flag decides which tag is written.
			// The recipient name lists are then rebuilt so they reflect the change. When not
			// attached, only a tag that already exists is updated, and nothing new is added.
			if ( m_Message != null )
			{
				if ( m_Message.HasUnicodeFlag( ) )
					prop = new PropertyValue( ConstantTable.DisplayNameUnicode, System.Text.Encoding.Unicode.GetBytes( value ) );
				else
					prop = new PropertyValue( ConstantTable.DisplayName, System.Text.Encoding.ASCII.GetBytes( value ) );
				SaveEntry( prop );
				m_Message.BuildRecipientNames( ( (IOutlookRecipient) this ).RecipientType );
				return;
			}
			if ( m_Attributes.ContainsKey( ConstantTable.DisplayNameUnicode ) )
			{
				SaveEntry( new PropertyValue( ConstantTable.DisplayNameUnicode, System.Text.Encoding.Unicode.GetBytes( value ) ) );
				return;
			}
			if ( m_Attributes.ContainsKey( ConstantTable.DisplayName ) )
				SaveEntry( new PropertyValue( ConstantTable.DisplayName, System.Text.Encoding.ASCII.GetBytes( value ) ) );
		}
	}
	#endregion

	#region AddressType Property
	string IOutlookRecipient.AddressType
	{
		get { return ReadTextByKey( ConstantTable.AddressType ); }
	}
	#endregion

	#region EmailAddress Property
	string IOutlookRecipient.EmailAddress
	{
		get
		{
			string address = ReadTextByKey( ConstantTable.EmailAddress );
			// For "EX" addresses the stored address is an internal one, so the alternate property
			// is read first. If that is empty, the plain address is used instead.
			if ( ReadTextByKey( ConstantTable.AddressType ) == "EX" )
				address = ReadTextByKey( 0x39FE001EL );
			if ( string.IsNullOrEmpty( address ) )
				return ReadTextByKey( ConstantTable.EmailAddress );
			return address;
		}
		set
		{
			if ( string.IsNullOrEmpty( value ) )
				throw new ArgumentNullException( "value", "The recipient address can't be null or empty." );
			if ( RtfCompression.IsEmailAddress( value ) == false )
				throw new ArgumentException( "The recipient address is not in a recognized format.", "value" );

			// The search key is the upper-cased "SMTP:" address with a terminating NUL byte. It is
			// kept in step with the entry id whenever the address changes.
			byte[] eAddress = System.Text.Encoding.ASCII.GetBytes( string.Format( "SMTP:{0}\0", value.ToUpper( ) ) );
			SaveEntry( new PropertyValue( ConstantTable.SearchKey, eAddress ) );

			byte[] recipient = RtfCompression.BuildPropertyBlock( value, "SMTP" );
			SaveEntry( new PropertyValue( ConstantTable.EntryId, recipient ) );

			PropertyValue prop = null;
			if ( m_Message != null )
			{
				if ( m_Message.HasUnicodeFlag( ) )
					prop = new PropertyValue( ConstantTable.EmailAddressUnicode, System.Text.Encoding.Unicode.GetBytes( value ) );
				else
					prop = new PropertyValue( ConstantTable.EmailAddress, System.Text.Encoding.ASCII.GetBytes( value ) );
				SaveEntry( prop );
				return;
			}
			if ( m_Attributes.ContainsKey( ConstantTable.EmailAddressUnicode ) )
				SaveEntry( new PropertyValue( ConstantTable.EmailAddressUnicode, System.Text.Encoding.Unicode.GetBytes( value ) ) );
			else if ( m_Attributes.ContainsKey( ConstantTable.EmailAddress ) )
				SaveEntry( new PropertyValue( ConstantTable.EmailAddress, System.Text.Encoding.ASCII.GetBytes( value ) ) );
		}
	}
	#endregion

	#region OrganizationEmailAddress Property
	string IOutlookRecipient.OrganizationEmailAddress
	{
#if RENVONEX_UNKNOWN_TAGS
		get { return ReadTextByKey( ConstantTable.OrganizationEmailAddress ); }
#else
		// ConstantTable.OrganizationEmailAddress: no copy gives its tag number and no published property
		// of that name is certain; until it is known the getter answers as ReadTextByKey does for a
		// property the recipient does not hold.
		get { return null; }
#endif
	}
	#endregion

	#region RecipientType Property
	OutlookRecipientType IOutlookRecipient.RecipientType
	{
		get
		{
			PropertyValue recipientType = Entries.GetEntry( ConstantTable.RecipientType );
			// Only a value of the default kind is read as a recipient type. Anything else reads as
			// None.
			if ( recipientType == null || recipientType.IsDefaultKind( ) == false )
				return OutlookRecipientType.None;
			return (OutlookRecipientType) recipientType.ReadInt64( );
		}
	}
	#endregion

	#region RecipientClass Property
	OutlookObjectType IOutlookRecipient.RecipientClass
	{
		get
		{
			PropertyValue recipientClass = Entries.GetEntry( ConstantTable.ObjectType );
			if ( recipientClass == null )
				return OutlookObjectType.None;
			return (OutlookObjectType) recipientClass.ReadInt64( );
		}
	}
	#endregion

	#region Internal Methods

	internal OutlookRecipient( )
	{
		m_Attributes = new LongKeyDictionary( );
		m_Properties = new LongSetSerializer( );
	}

	internal OutlookRecipient( string address, string displayName, OutlookRecipientType type, int order, ResultOrder encoding, int cpid )
		: this( )
	{
		if ( string.IsNullOrEmpty( displayName ) )
			displayName = address;
		Encoding mEncoding;
		int mFlag = 0;
		CodePageValue = cpid;
		mEncoding = Encoding.GetEncoding( cpid );
		// An 8-bit string property can't hold multibyte code page text, so such code pages fall
		// back to ASCII unless Unicode output is requested.
		if ( !mEncoding.IsSingleByte )
			mEncoding = Encoding.ASCII;
		if ( encoding == ResultOrder.Unicode )
		{
			mEncoding = System.Text.Encoding.Unicode;
			mFlag = 1;
		}
		CreateProperties( address, displayName, type, order, mFlag, mEncoding );
	}

	public VersionedPropertyStore GetNestedProperties( )
	{
		return m_Properties;
	}

	public LongKeyDictionary GetPropertyTable( )
	{
		return m_Attributes;
	}

	public object GetPropertyCollection( )
	{
		return CreateRecord( );
	}

	internal CalendarProperty CreateRecipient( bool supportUnicode )
	{
		IOutlookRecipient recipient = this;
		string link = null;
		if ( !string.IsNullOrEmpty( recipient.EmailAddress ) )
			link = string.Format( "mailto:{0}", recipient.EmailAddress );
		else
			link = "invalid:nomail";
		NamedNodeList prop = new NamedNodeList( );
		if ( !string.IsNullOrEmpty( recipient.DisplayName ) )
			prop.Add( new CommonNameProperty( recipient.DisplayName ) );

		int type = 0;
		int flags = 0;
		// The organizer is detected only when Unicode support is requested and the flags property
		// exists. Flag bit 0x2 without bit 0x20 marks the organizer, as does a recipient type
		// property of 0.
		if ( supportUnicode && TryGetInt( 0x5FFD0003L, ref flags ) )
		{
			if ( ( flags & 0x00000020 ) == 0 && ( flags & 0x00000002 ) == 0x00000002 )
				return new OrganizerProperty( prop, link );
			if ( TryGetInt( 0x0C150003L, ref type ) && type == 0 )
				return new OrganizerProperty( prop, link );
		}
		// The variable type stays 0 unless it was read above, so this test applies only after the
		// flags check has run.
		if ( type == 3 )
			prop.Add( new CalendarUserType( "resource" ) );

		// A missing status property leaves status at 0, so no participation status is added.
		int status = 0;
		TryGetInt( 0x5FFF0003L, ref status );
		if ( status == 2 )
			prop.Add( ParticipationStatusProperty.Tentative );
		else if ( status == 3 )
			prop.Add( ParticipationStatusProperty.Accepted );
		else if ( status == 4 )
			prop.Add( ParticipationStatusProperty.Declined );

		OutlookRecipientType recipientType = recipient.RecipientType;
		// Cc maps to optional participant and Bcc to non-participant. Other types get no role.
		if ( recipientType == OutlookRecipientType.Cc )
			prop.Add( ReplyRole.OptionalParticipant );
		else if ( recipientType == OutlookRecipientType.Bcc )
			prop.Add( ReplyRole.NonParticipant );
		return new AttendeeProperty( prop, link );
	}

	private CompoundStorage CreateRecord( )
	{
		CompoundStorage attachment = new CompoundStorage( );

		foreach ( long item in m_Attributes.GetKeys( ) )
		{
			// Each attribute becomes its own stream, named from its tag as eight upper-case hex
			// digits.
			string substg = string.Format( "__substg1.0_{0:X8}", item );
			attachment.AddStream( substg, new MemoryStream( m_Attributes.GetEntry( item ).Data( ) ) );
		}

		attachment.Add( m_Properties.FormatVersion( ), m_Properties.GetState( ) );

		return attachment;
	}

	private void CreateProperties( string address, string displayName, OutlookRecipientType type, int order, int flag, Encoding encoding )
	{
		// The record key is built from the order. For example, order 2 gives 0x8F000006, written
		// little-endian, so each recipient in a message gets a different key.
		byte[] codepage = RtfCompression.ToLittleEndianBytes( ( order * 3 ) + 0x8F000000L );
		SaveEntry( PropertyValue.CreateWithBytes( ConstantTable.RecipientKey, codepage ) );
		byte[] recipient = RtfCompression.BuildPropertyBlock( address, "SMTP" );
		SaveEntry( PropertyValue.CreateWithBytes( ConstantTable.EntryId, recipient ) );
		// Adding the flag to a string tag turns its low type word from 0x001E (8-bit) into 0x001F
		// (UTF-16). The flag must be 1 only when the encoding is Unicode, or the tag and the bytes
		// would disagree.
		long ui = ConstantTable.DisplayName + flag;
		byte[] unicodeDisplayName = encoding.GetBytes( displayName );
		SaveEntry( PropertyValue.CreateWithBytes( ui, unicodeDisplayName ) );
		long ui2 = ConstantTable.AddressType + flag;
		byte[] unicodeAddressType = encoding.GetBytes( "SMTP" );
		SaveEntry( PropertyValue.CreateWithBytes( ui2, unicodeAddressType ) );
		long ui3 = ConstantTable.EmailAddress + flag;
		byte[] unicodeEmailAddress = encoding.GetBytes( address );
		SaveEntry( PropertyValue.CreateWithBytes( ui3, unicodeEmailAddress ) );
		byte[] eAddress = System.Text.Encoding.ASCII.GetBytes( string.Format( "SMTP:{0}\0", address.ToUpper( ) ) );
		SaveEntry( PropertyValue.CreateWithBytes( ConstantTable.SearchKey, eAddress ) );
		SaveEntry( PropertyValue.CreateWithTag( ConstantTable.RecipientType, (long) type ) );
		// The row id keeps the recipient's position in the message's recipient table.
		SaveEntry( PropertyValue.CreateWithDataPair( ConstantTable.RowId, order, 0L ) );
	}

	#endregion

	#region Overrided Methods

	internal override IRemoteEntity FindEntry( string s )
	{
		return PropertyFactory.GetInstance3( ).Lookup( s );
	}

	public override void SaveEntry( PropertyValue property )
	{
		if ( property == null )
			throw new ArgumentNullException( "property", "The OutlookProperty could not be null." );
		if ( property.Data( ) == null )
			throw new ArgumentException( "The property data could not be null.", "property" );
		// Property types 13 and 0x102 hold binary data and are written as byte streams. Type 30
		// holds 8-bit text, decoded with the code page. Type 31 holds UTF-16 text. Any other type
		// is rejected, so new property kinds must be given a case here.
		switch ( property.Id( ) )
		{
			case 2:
			case 3:
			case 10:
			case 11:
			case 20:
			case 64:
			case 72:
			case 253:
			case 254:
				// Fixed-size values go into the property stream rather than their own substorage
				// stream. An entry already present in Entries gets the new bytes copied in place,
				// so references to it stay valid.
				m_Properties.Entries.Add( property.Tag( ), property );
				if ( Entries.ContainsKey( property.Tag( ) ) )
					Entries.GetEntry( property.Tag( ) ).CopyDataFrom( property.Data( ) );
				break;

			case 13:
			case 0x102:
				WriteBytes( m_Attributes, m_Properties, property.Tag( ), property.Data( ), 50391559L );
				break;

			case 30:
				Encoding encoding;
				try
				{
					// If the stored code page has no matching .NET encoding, fall back to the
					// message's internet code page, or to ASCII. The chosen value is written back
					// to CodePageValue, so later text properties do not take the failing path
					// again.
					encoding = System.Text.Encoding.GetEncoding( CodePageValue );
				}
				catch ( NotSupportedException )
				{
					if ( m_Message == null )
						encoding = System.Text.Encoding.ASCII;
					else
					{
						if ( m_Message.GetEntries( ).ContainsKey( ConstantTable.InternetCodePage ) )
							CodePageValue = m_Message.GetEntries( ).GetEntry( ConstantTable.InternetCodePage ).ReadInt32( );
						else
							CodePageValue = System.Text.Encoding.ASCII.CodePage;
						encoding = System.Text.Encoding.GetEncoding( CodePageValue );
					}
				}
				WriteText( m_Attributes, m_Properties, property.Tag( ), encoding.GetString( property.Data( ) ), encoding );
				break;

			case 31:
				WriteText( m_Attributes, m_Properties, property.Tag( ), System.Text.Encoding.Unicode.GetString( property.Data( ) ), System.Text.Encoding.Unicode );
				break;

			default:
				throw new InvalidOperationException( "Non supported data type is specified in property tag." );
		}
		// Only the first value for a tag is added to Entries. For fixed-size types, later values
		// reach the existing entry through CopyDataFrom above.
		if ( Entries.ContainsKey( property.Tag( ) ) == false )
			Entries.Add( property.Tag( ), property );
	}

	internal override void WriteFolder( OutlookAttachment value, long cacheStart, long cacheSize )
	{
		throw new System.NotSupportedException( );
	}

	internal override void WritePage( OutlookRecipient value, long cacheStart, long cacheSize )
	{
		throw new System.NotSupportedException( );
	}

	/// <summary>
	/// Records read back are registered in both the attribute table and the entry list, under the
	/// key cacheSize.
	/// </summary>
	internal override void WriteRecord( PropertyValue value, long cacheStart, long cacheSize )
	{
		m_Attributes.Add( cacheSize, value );
		Entries.Add( cacheSize, value );
	}

	internal override void WriteRecordAt( PropertyValue value, long cacheStart, long cacheSize )
	{
		m_Properties.Entries.Add( cacheSize, value );
		if ( Entries.ContainsKey( cacheSize ) == false )
			Entries.Add( cacheSize, value );
	}

	internal override void WriteNote( VersionedPropertyStore value, long cacheStart, long cacheSize )
	{
		m_Properties = (LongSetSerializer) value;
	}

	#endregion

	internal void SetMessage( OutlookMessage2 message )
	{
		m_Message = message;
	}

	#region Instance Data
	private LongKeyDictionary m_Attributes;
	private OutlookMessage2 m_Message;
	private LongSetSerializer m_Properties;
	#endregion
}
