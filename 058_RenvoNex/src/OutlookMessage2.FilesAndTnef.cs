using System;
using System.ComponentModel;
using System.IO;
using System.Text;

/// <summary>
/// Outlook message implementation backed by MAPI properties.
/// </summary>
internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{
	/// <summary>
	/// Rewrites the text properties of the specified message as Unicode and saves the result beside it.
	/// </summary>
	/// <param name="fileName">The full path name of the message file.</param>
	internal static void ConvertToUnicodeMsg( string fileName )
	{
		// Message, recipient and attachment properties are each rewritten before the support mask
		// is changed and the file is saved.
		using( OutlookMessage2 message = OpenMessage( fileName ) )
		{
			WriteObjectProperties( message.GetPropertySet(), message.GetPropertyStore() );

			foreach( OutlookRecipient recipient in message.GetRecipients() )
			{
				WriteObjectProperties( recipient.GetPropertyTable(), recipient.GetNestedProperties() );
			}

			foreach( OutlookAttachment attachment in message.GetAttachments() )
			{
				WriteObjectProperties( attachment.GetNamedProperties(), attachment.GetRootStorage() );
			}

			// The written mask includes the Unicode bit, so after this HasUnicodeFlag returns true and
			// later string writes go out as 0x1f.
			PropertyValue supportMask = PropertyValue.CreateWithTag( ConstantTable.StoreSupportMask, 265849 );
			message.GetPropertyStore().GetEntries().Set( ConstantTable.StoreSupportMask, supportMask );
			// The result goes beside the source file; for "a.msg" it is "a.msg.unicode.msg", and an
			// existing file of that name is overwritten.
			message.SaveToStream( fileName + ".unicode.msg" );
		}
	}

	/// <summary>
	/// Reads message from stream.
	/// </summary>
	/// <param name="stream">The stream pointing to the beginning of the message.</param>
	/// <returns></returns>
	/// <exception cref="ArgumentNullException">Thrown if specified stream is null.</exception>
	/// <exception cref="NotSupportedException">Thrown if specified stream is not readable.</exception>
	public static OutlookMessage2 ReadFromStream( Stream stream )
	{			
		if( stream == null )
			throw new ArgumentNullException( "stream" );
		
		if( !stream.CanRead )
			throw new NotSupportedException( "stream does not support reading" );
		
		// Reading always goes through TnefMessage, regardless of what IsTnefStream reports for the
		// stream.
		TnefMessage reader = new TnefMessage( stream );
		return reader.ToMailItem();
	}

	/// <summary>
	/// Reads a saved message from msg file.
	/// </summary>
	/// <param name="fileName">The full path name of the file to be read.</param>
	/// <returns></returns>
	/// <exception cref="ArgumentException">Thrown if the file name is not specified.</exception>
	public static OutlookMessage2 LoadFromFile( string fileName )
	{
		if( string.IsNullOrEmpty( fileName ) )
			throw new ArgumentException( "The file name is not specified" );

		// The file is always closed after reading, including when reading throws.
		FileStream stream = File.OpenRead( fileName );

		try
		{
			return ReadFromStream(stream);
		}
		finally
		{
			stream.Close();
		}
	}

	/// <summary>
	/// Check the specified file to make sure the msg file is in tnef or OXMSG format.
	/// </summary>
	/// <param name="fileName">Specified msg file to be checked.</param>
	/// <returns></returns>
	public static bool IsTnefFile( string fileName )
	{
		if( string.IsNullOrEmpty( fileName ) )
			throw new ArgumentNullException( "fileName", "The file name can't be null or empty" );

		FileStream stream = File.OpenRead( fileName );

		try
		{
			return IsTnefStream( stream );
		}
		finally
		{
			stream.Close();
		}
	}

	/// <summary>
	/// Check the specified file's file type based on the stream header. 
	/// </summary>
	/// <param name="stream">The file stream to be checked.</param>
	/// <returns>If the function returns true, then the file is in msg format. Otherwise the file is supposed to be saved in tnef format.</returns>
	public static bool IsTnefStream( Stream stream )
	{
		if( stream == null )
			throw new ArgumentNullException( "stream", "The stream can't be null" );

		// Anything shorter than 1536 bytes is reported as not compound-file without reading its
		// header.
		if( stream.Length < 1536 )
			return false;

		// The caller's position is saved and restored, so the probe leaves the stream where it
		// found it; the stream must therefore be seekable.
		long pos = stream.Position;
		byte[] buffer = new byte[28];
		stream.Seek( 0, SeekOrigin.Begin );
		stream.Read( buffer, 0, buffer.Length );
		stream.Seek( pos, SeekOrigin.Begin );

		// The first eight bytes are read as a little-endian 64-bit value and compared against a
		// fixed signature constant.
		UInt64 signature = BitConverter.ToUInt64( buffer, 0 );

		if( signature != 16220472316735377360 )
			return false;

		// The 16-bit value at offset 26 must be 3 or 4; any other value with a matching signature
		// still returns false.
		UInt16 version = BitConverter.ToUInt16( buffer, 26 );

		if( version == 4 )
			return true;

		return version == 3;
	}


	#region Helper functions
	#region Message type initialize

	/// <summary>
	/// Checks if the store support mask marks this message as Unicode.
	/// </summary>
	/// <returns>True if the Unicode flag is set.</returns>
	public bool HasUnicodeFlag()
	{
		this.ThrowIfDisposed();

		long rty = 0;
		if ( TryGetLong( ConstantTable.StoreSupportMask, ref rty ) )
			return (rty & 0x00040000) == 0x00040000;

		return false;
	}

	/// <summary>
	/// Stores specified value for property in this record.
	/// </summary>
	/// <param name="tag">property tag.</param>
	/// <param name="value">new value</param>
	/// <exception cref="ArgumentNullException">value is null.</exception>
	/// <exception cref="ArgumentException">Tag tye is not string.</exception>
	public void SetStringProperty( long tag, string value )
	{
		this.ThrowIfDisposed();

		if( value == null )
			throw new ArgumentNullException( "value" );

		// The low byte of the tag carries the property type; only the two string types, 0x1e and
		// 0x1f, are accepted.
		long type = tag & 0xFF;

		Encoding enc;

		if( type == 0x1f || type == 0x1e )
		{
			// The stored type follows the message's Unicode flag, not the caller's tag, so a 0x1e
			// tag on a Unicode message is written as 0x1f and the reverse.
			if( HasUnicodeFlag() )
			{
				enc = Encoding.Unicode;
				tag = (tag & 0xFFFF0000) | 0x1f;
			}
			else
			{
				// PropertyValue.ReadString reads 8-bit text of a UTF-8 message as code page 1252, so
				// it is written the same way.
				enc = Encoding.GetEncoding( CodePage );
				if( enc == Encoding.UTF8 )
					enc = Encoding.GetEncoding( 1252 );
				tag = (tag & 0xFFFF0000) | 0x1e;
			}
		}
		else
			throw new ArgumentException( "Tag tye is not a string." );

		WriteText( pendingProperties, (VersionedPropertyStore)cachedData, tag, value, enc );
	}
	#endregion
	#endregion

	#region OutlookMessageBase implementor
	/// <summary>
	/// Stores specified data into this record (replaces existing).
	/// </summary>
	/// <param name="property">data to store</param>
	/// <exception cref="ArgumentNullException">property is null.</exception>
	/// <exception cref="ArgumentException">property data is null.</exception>
	/// <exception cref="InvalidOperationException">If records with specified type is not supported by current implementation.</exception>
	public override void SaveEntry( PropertyValue property )
	{
		this.ThrowIfDisposed();
		if ( property == null )
			throw new ArgumentNullException( "property",
				"The OutlookProperty could not be null." );

		if( property.Data() == null )
			throw new ArgumentException("The property data could not be null.", "property");

		switch ( property.Id() )
		{
			case 0x02:
			case 0x03:
			case 0x05:
			case 0x0a:
			case 0x0b:
			case 0x14:
			case 0x40:
			case 0x48:
			case 0xfd:
			case 0xfe:
				// Fixed-size types go into both the cached store and Entries; an existing entry
				// keeps its object and only has its data copied, so references held elsewhere see
				// the new value.
				cachedData.Entries.Set( property.Tag(), property );
				if( Entries.Contains( property.Tag() ) )
					Entries.Get( property.Tag() ).CopyDataFrom( property.Data() );
				else
					Entries.Set( property.Tag(), property );
				break;

			case 0x0d:
			case 0x102:
				// Binary and object values are written through WriteBytes; an existing entry in
				// Entries is left unchanged here.
				WriteBytes( pendingProperties, (VersionedPropertyStore)cachedData, property.Tag(), property.Data(), 50391559L );
				if( !Entries.Contains( property.Tag() ) )
					Entries.Set( property.Tag(), property );
				break;

			case 0x1e:
			case 0x1f:
			{
				long id = property.Tag();

				// Incoming bytes are decoded with the message code page unless the Unicode flag is
				// set, in which case they are read as UTF-16.
				Encoding enc = Encoding.GetEncoding( CodePage );
				if( HasUnicodeFlag() )
				{
					enc = Encoding.Unicode;
					// The tag type is forced to match the flag, so the entry stored in Entries may
					// differ in type from the caller's tag.
					if( ( id & 0xFFFF ) != 0x1f )
						id = ( id & 0xFFFF0000) | 0x1f;
				}
				else if( ( id & 0xFFFF ) != 0x1e )
					id = ( id & 0xFFFF0000) | 0x1e;

				WriteText( pendingProperties, (VersionedPropertyStore)cachedData, id, enc.GetString( property.Data() ), enc );
				if( !Entries.Contains( id ) )
					Entries.Set( id, new PropertyValue( id, property.Data() ) );
				break;
			}

			// Properties of type 0x1003 are accepted and silently ignored.
			case 0x1003:
				break;

			case 0x101e:
			case 0x101f:
				WriteValueTree( pendingProperties, property );
				WriteRecipientValueTree( cachedData, property );
				// For multi-valued strings an existing entry is refilled in place: its data is
				// copied and its value list is cleared before the new values are appended.
				if( Entries.Contains( property.Tag() ) )
				{
					PropertyValue new_value = Entries.Get( property.Tag() );
					new_value.CopyDataFrom( property.Data() );
					new_value.Values().Clear();
					foreach( object obj in property.Values() )
					{
						new_value.Values().Add( obj );
					}
				}
				else
					Entries.Set( property.Tag(), property );
				break;

			default:
				// Every type not listed above is rejected, so callers must only pass the types
				// handled by this switch.
				throw new InvalidOperationException("Non supported data type is specified in property tag.");
		}
	}
	#endregion
	#region Abstract methods implementation
	/// <summary>
	/// Create <code>MAPIMessage</code> derived class object according to
	/// <code>MessageClass</code> property value.
	/// </summary>
	/// <returns>Outlook message object.</returns>
	public IMailAddressInfo CreateMessageImpl()
	{
		this.ThrowIfDisposed();
		// The "IPM.Appointment." prefix and the exact "IPM.Appointment" are tested separately, so
		// a class like "IPM.AppointmentX" does not map to an appointment.
		if ( GetMessageClass().StartsWith( "IPM.Appointment." , StringComparison.OrdinalIgnoreCase ) )
			return new AppointmentAdapter( this );
		else if ( GetMessageClass().Equals( "IPM.Appointment", StringComparison.OrdinalIgnoreCase ) )
			return new AppointmentAdapter( this );
		else if ( GetMessageClass().StartsWith( "IPM.Contact" , StringComparison.OrdinalIgnoreCase ))
			return new ContactAdapter( this );				
		else if ( GetMessageClass().StartsWith( "IPM.StickyNote" , StringComparison.OrdinalIgnoreCase ))
			return new OutlookNote( this );
		else if ( GetMessageClass().StartsWith( "IPM.Activity" , StringComparison.OrdinalIgnoreCase ))
			return new ActivityItem( this );
		else if ( GetMessageClass().StartsWith( "IPM.Task" , StringComparison.OrdinalIgnoreCase ) )
			return new TaskItem( this );
		else if ( GetMessageClass().StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase ) )
			return Clone() as OutlookMessage2;
		else if ( GetMessageClass().StartsWith("IPM.Schedule.meeting." , StringComparison.OrdinalIgnoreCase ) )
			return new AppointmentAdapter( this );
		// Unlike CreateOutlookItem, an unknown message class throws here instead of falling back
		// to a generic item.
		throw new NotSupportedException(string.Format("The {0} messageImpl class is not supported by now", GetMessageClass()));
	}

	public RenvoNex.Outlook.OutlookItem CreateOutlookItem()
	{
		this.ThrowIfDisposed();
		if (GetMessageClass().StartsWith("IPM.Appointment.", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookAppointment(this);
		else if (GetMessageClass().Equals("IPM.Appointment", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookAppointment(this);
		else if (GetMessageClass().StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookContact(this);
		else if (GetMessageClass().StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookNote(this);
		else if (GetMessageClass().StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookJournal(this);
		else if (GetMessageClass().StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookTask(this);
		else if (GetMessageClass().StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookMessage(this);
		else if (GetMessageClass().StartsWith("IPM.Schedule.meeting.", StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookAppointment(this);
		// Any class not matched above, including an empty one, yields a plain OutlookItem.
		return new RenvoNex.Outlook.OutlookItem(this);
	}
	#endregion

	public void SetMessageFlags( RenvoNex.Outlook.OutlookMessageFlags flags)
	{
		this.ThrowIfDisposed();
		SaveEntry(PropertyValue.CreateWithTag(ConstantTable.MessageFlags, (long)flags));
	}

	public void SaveAsTnef( Stream stream )
	{
		this.ThrowIfDisposed();
		// The evaluation warning is added before the argument check, so it is added even when the
		// call then throws for a null stream.
		this.AddEvaluationWarning();

		if( stream == null )
			throw new ArgumentNullException( "stream" );

		TnefMessage writer = new TnefMessage( this );
		writer.WriteAttributes( stream );
	}


	void RenvoNex.Outlook.IOutlookMessageImpl.SaveAsTnef( string fileName )
	{
		this.ThrowIfDisposed();
		if( fileName == null )
			throw new ArgumentNullException( "fileName" );

		// Reached only for an empty string, since null was rejected above.
		if( string.IsNullOrEmpty( fileName ) )
			throw new ArgumentException( "filelName should not be empty." );

		// FileMode.Create truncates an existing file.
		using( FileStream fs = new FileStream( fileName , FileMode.Create ) )
		{
			SaveAsTnef( fs );
		}
	}

	public void SaveToStream( string fileName )
	{
		this.ThrowIfDisposed();
		if( fileName == null )
			throw new ArgumentNullException( "fileName" );

		if( string.IsNullOrEmpty( fileName ) )
			throw new ArgumentException( "filelName should not be empty." );

		// FileMode.Create truncates an existing file; the stream is closed even if writing fails.
		using( FileStream fs = new FileStream( fileName , FileMode.Create ) )
		{
			(this as RenvoNex.Outlook.IOutlookMessageImpl).SaveToStream( fs );
		}
	}
}
